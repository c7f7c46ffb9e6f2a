/*
 * Builds the scrolling list of slot tickets from the save's item counts and applies the chosen
 * one. Start adds one entry for each ticket kind with a positive count, leaving out the hit ticket
 * on a super slot. Entries report clicks through OnSelect. useSelectItem decrements the local
 * count, tells MapSlotManager what to force and records the ticket in static usedTicketId. The
 * static connectUseTicket later sends the item-use request and resets usedTicketId.
 */
using System.Collections.Generic;
using UnityEngine;
using Sugoroku.Api.Item;

public class MapSlotTicketManager : SingletonMonoBehaviour<MapSlotTicketManager>
{
	private Transform gObjTrans;
	private Transform listGridTrans;
	private int listCount;
	private MapSlotTicketList select;

	public UIScrollView view;

	private SaveManager.SugorokuData saveData;
	private List<MapSlotTicketList> ticketList = new List<MapSlotTicketList>();
	/// <summary>
	/// Static, so the used ticket survives this manager being destroyed until connectUseTicket
	/// reads it.
	/// </summary>
	private static MapSlotTicketList.TicketType usedTicketId = MapSlotTicketList.TicketType.None;		// 使用したチケット


	/// <summary>
	/// 通信を行うアイテム使用通信
	/// </summary>
	public static MapSlotTicketList.TicketType connectUseTicket(GameObject target, string success, string fail = null)
	{
		// 現在選択中のチケットを使用済みチケットにセット
		var selectTicket = usedTicketId;

		// The returned value is the ticket held before the reset, which is None when nothing was
		// used. The request id is the ticket enum value plus one, with a count of 1.
		if (usedTicketId != MapSlotTicketList.TicketType.None) {
			// 所持アイテムの更新通信
			ItemApiBroker.Instance.RequestItemUse(target, success, fail, (int)usedTicketId + 1, 1, SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.Item.Orb, SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.InstanceCode);

			usedTicketId = MapSlotTicketList.TicketType.None;
		}

		return selectTicket;
	}


	public void Awake() {
		// Any copy other than the singleton instance destroys itself and skips setup.
		if (this != SingletonMonoBehaviour<MapSlotTicketManager>.Instance) {
			Destroy(gameObject);
			return;
		}
		gObjTrans = gameObject.transform;

		select = null;

		// A new manager discards any ticket left unsent by an earlier one.
		usedTicketId = MapSlotTicketList.TicketType.None;

		listGridTrans					 = gObjTrans.FindChild("ScrollView/Grid");
		listCount						= 0;

	}

	private void Start() {
		// ユーザーから持ち物情報を取得して、チケット所持数を判定してアイコンを配置
		saveData 						= SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata;
		createList();
	}

	protected override void OnDestroy() {
		clearList();
		base.OnDestroy();
	}

	public void release() {
		Destroy(gameObject);
	}

	// リストの作成
	private void createList() {
		clearList();

		if (saveData == null) {
			return;
		}

		// 夕陽・朝日判定
		bool isSuperSlot = MapSlotManager.isSuperSlot();

		// 所持数からリストを作成
		var num = 4;
		if (num > 0) {
			// The order of this array defines the TicketType each index is cast to, and index 3 is
			// the entry left out when isSuperSlot is true.
			int[] tickets = new int[] {
				saveData.data.Item.Red777Ticket,
				saveData.data.Item.Blue777Ticket,
				saveData.data.Item.OrbTicket,
				saveData.data.Item.HitTicket,
			};

			for (int i = 0; i < num; i++) {
				if (tickets[i] <= 0 || (i == 3 && isSuperSlot)) {
					continue;
				}

				var prefab					= MapResPath.instance.loadPrefab("MapSlotTicketList", MapResPath.PrefabKind.UI);
				if (prefab == null) {
					continue;
				}
				
				var comp 					= prefab.GetComponent<MapSlotTicketList>();
				// An entry is configured only if addList accepted it, which needs both the grid
				// and the component.
				if (addList(comp)) {
					comp.set((MapSlotTicketList.TicketType)i, tickets[i]);
					comp.setCallBackEvent(gameObject, "OnSelect");
				}
			}

			if (view != null) {
				view.ResetPosition();
			}
		}
	}

	// リストの追加
	public bool addList(MapSlotTicketList comList) {
		if (listGridTrans != null &&
			comList != null) {
			var obj							= comList.gameObject;
			var pos							= obj.transform.localPosition;
			var size 						= comList.getSize().y;
			// Entries stack downward by their height. With a height of 100, the third entry
			// (listCount 2) sits at y = -200.
			obj.transform.localPosition 	= new Vector3(pos.x, listCount * -size, pos.z);
			MyUtils.setRelationShip(listGridTrans, obj.transform, true);

			ticketList.Add(comList);
			listCount++;
			return true;
		}

		return false;
	}

	// リストのクリア
	private void clearList() {
		// Without a grid, nothing is cleared, not even ticketList. Children are destroyed from the
		// last one back.
		if (listGridTrans != null) {
			ticketList.Clear();

			int num = listGridTrans.childCount;
			for (int i = num - 1; i >= 0; i--) {
				var child = listGridTrans.GetChild(i);
				if (child != null) {
					Destroy(child.gameObject);
					child = null;
				}
			}
			listCount = 0;
		}
	}

	// 指定リスト項目のアルファ値変更
	public void fadeList(float alpha) {
		foreach (var item in ticketList) {
			if (item == null) {
				continue;
			}

			item.fade(alpha);
		}
	}

	// 指定されているアイテムを使用する
	public void useSelectItem() {
		if (SingletonMonoBehaviour<MapSlotManager>.Instance == null || select == null) {
			return;
		}

		var tType = select.getTicketType();
		// Recorded before the switch. An unknown type resets both select and usedTicketId. A count
		// already at 0 is left at 0, but the forced result is still applied.
		usedTicketId = tType;
		switch (tType) {
			case MapSlotTicketList.TicketType.Red7:
				if (saveData.data.Item.Red777Ticket > 0) {
					saveData.data.Item.Red777Ticket--;
				}
				SingletonMonoBehaviour<MapSlotManager>.Instance.setForcedItem(MapReelData.IconType.Red7);
				break;

			case MapSlotTicketList.TicketType.Blue7:
				if (saveData.data.Item.Blue777Ticket > 0) {
					saveData.data.Item.Blue777Ticket--;
				}
				SingletonMonoBehaviour<MapSlotManager>.Instance.setForcedItem(MapReelData.IconType.Blue7);
				break;

			case MapSlotTicketList.TicketType.Orb:
				if (saveData.data.Item.OrbTicket > 0) {
					saveData.data.Item.OrbTicket--;
				}
				SingletonMonoBehaviour<MapSlotManager>.Instance.setForcedItem(MapReelData.IconType.CommonMax);
				break;

			case MapSlotTicketList.TicketType.NoBlank:
				if (saveData.data.Item.HitTicket > 0) {
					saveData.data.Item.HitTicket--;
				}
				SingletonMonoBehaviour<MapSlotManager>.Instance.setNoBlank(true);
				break;

			default: 
				select = null;
				usedTicketId = MapSlotTicketList.TicketType.None;
				break;
		}

	}

	//======================================================
	// コールバック

	private void OnSelect(MapSlotTicketList list) {
		select = list;
	}


	//======================================================
	// 外部アクセス

	// 選択項目の取得
	public MapSlotTicketList getSelect() {
		return select;
	}

	// 選択の解除
	public void clearSelect() {
		select = null;
	}

}
