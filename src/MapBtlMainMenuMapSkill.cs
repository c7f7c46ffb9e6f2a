/*
 * Builds and refreshes the map-skill rows in the battle main menu. createList creates one row per
 * skill type, stacks it under the ScrollView/Grid child through addList and sets fInitList.
 * updateInfo builds the list on its first call and afterwards only rewrites the existing rows in
 * order. clearList empties both the tracked list and the grid's children, and fadeList passes the
 * menu's alpha to every row.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// MapBtlメインメニュー > Mapスキルクラス
/// </summary>
public class MapBtlMainMenuMapSkill : SingletonMonoBehaviour<MapBtlMainMenuMapSkill>
{
	private Transform				gObjTrans;
	private Transform				listGridTrans;
	private List<MapBtlMainMenuSkillList>	skillList = new List<MapBtlMainMenuSkillList>();
	private int						listCount;
	private bool					fInitList;
	/// <summary>
	/// Display labels indexed by the same loop index i that is passed to getPossessionSkillInfo: 0
	/// for the leader skill, 1 for the friend leader skill.
	/// </summary>
	private readonly string[]		skillTypes = new string[] { "リーダースキル", "フレンドリーダースキル" };


	/** 初期化 */
	private void Awake()
	{
		// Only the registered singleton instance keeps this component; any other copy removes
		// itself before touching any fields.
		if(this != SingletonMonoBehaviour<MapBtlMainMenuMapSkill>.Instance) {
			Destroy(this);
			return;
		}

		gObjTrans = gameObject.transform;
		listGridTrans = gObjTrans.FindChild("ScrollView/Grid");
		listCount = 0;
	}
	/** 初期化 */
	private void Start()
	{
		clearList();
	}


	/** Mapスキルのリストを生成 */
	private void createList()
	{
		clearList();

		SaveManager.SugorokuData.UnitParameter[] paramPlayer = SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.PlayerParam;
		// Maps the loop index to a PlayerParam slot: i = 0 uses the last slot and i = 1 uses slot
		// 0. For example, with 7 entries that is slots 6 and 0.
		int[] skillTypeIndexs = { paramPlayer.Length-1, 0 };	// Length-1 = LeaderIndex

		for(int i = 0, max_i = skillTypeIndexs.Length; i < max_i; i++) {
			string[] skillNames, effectTexts;
			int[] skillRefCnts;
			if(!MapSkillManager.Instance.getPossessionSkillInfo(i, out skillNames, out effectTexts, out skillRefCnts)) {
				continue;
			}

			int max = skillNames.Length;
			if(max <= 0) {
				continue;
			}

			int cardId = 0;
			if(paramPlayer != null) {
				cardId = paramPlayer[skillTypeIndexs[i]].CardId;
			}
			Sprite cardIcon = ItemIcon.getIconSprite(ItemIcon.Category.Card, cardId);

			GameObject prefab = MyUtils.loadResourcePrefab("MapBtlCommon/MapBtlMainMenuSkillList", "Prefab");
			if(prefab == null) {
				continue;
			}

			MapBtlMainMenuSkillList prefabSkillList = prefab.GetComponent<MapBtlMainMenuSkillList>();
			if(addList(prefabSkillList)) {
				// Only the first skill of each type is placed when the list is created, so at most
				// two rows exist.
				prefabSkillList.set(i, 0, cardIcon, skillTypes[i], skillNames[0], effectTexts[0], skillRefCnts[0]);
			}
		}

		fInitList = true;
	}

	/** リストに項目を追加する */
	public bool addList(MapBtlMainMenuSkillList comList)
	{
		if(listGridTrans != null && comList != null) {
			GameObject gObj = comList.gameObject;
			Vector3 oldLocalPos = gObj.transform.localPosition;
			float comHeight = comList.getSize().y;				// 行の高さ
			// Rows stack downward by their collider height: with a height of 80, the third row
			// (listCount 2) sits at y = -160.
			gObj.transform.localPosition = new Vector3(oldLocalPos.x, listCount * -comHeight, oldLocalPos.z);
			MyUtils.setRelationShip(listGridTrans, gObj.transform);
			skillList.Add(comList);
			listCount++;
			return true;
		}
		return false;
	}

	/** 小リストを全て削除する */
	private void clearList()
	{
		if(listGridTrans != null) {
			skillList.Clear();
			int max = listGridTrans.childCount;
			for(int i = max-1; i >= 0; --i) {
				Transform obj = listGridTrans.GetChild(i);
				if(obj != null) {
					Destroy(obj.gameObject);
					obj = null;
				}
			}
			listCount = 0;
		}
		fInitList = false;
	}

	/** 画面のフェードイン・フェードアウト時 */
	public void fadeList(float alpha)
	{
		foreach(MapBtlMainMenuSkillList item in skillList) {
			if(item == null) {
				continue;
			}
			item.fade(alpha);
		}
	}

	/** 情報の更新 */
	public void updateInfo()
	{
		if(skillList == null) {
			return;
		}
		if(!fInitList) {
			createList();
			return;
		}

		// 更新の場合
		MapBtlMainMenuSkillList item = null;
		int itemIdx = 0;

		SaveManager.SugorokuData.UnitParameter[] paramPlayer = SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.PlayerParam;
		int[] skillTypeIndexs = { paramPlayer.Length-1, 0 };	// Length-1 = LeaderIndex

		for(int i = 0, max_i = skillTypeIndexs.Length; i < max_i; i++) {
			string[] skillNames, effectTexts;
			int[] skillRefCnts;
			if(!MapSkillManager.Instance.getPossessionSkillInfo(i, out skillNames, out effectTexts, out skillRefCnts)) {
				continue;
			}

			int max = skillNames.Length;
			if(max <= 0) {
				continue;
			}

			for(int j = 0; j < max; j++) {
				// Rewrites rows in creation order and stops when the rows run out. No rows are
				// added here, and the null sprite leaves each row's icon unchanged.
				if(itemIdx >= skillList.Count) {
					break;
				}
				item = skillList[itemIdx];
				if(item == null) {
					break;
				}
				item.set(i, j, null, skillTypes[i], skillNames[j], effectTexts[j], skillRefCnts[j]);
				itemIdx++;
			}
		}
	}
}
