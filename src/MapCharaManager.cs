/*
 * Keeps a lazily created list of map characters. createPlayerChara builds a player from a prefab
 * plus an animator image and inserts it, and deleteCharactor removes and kills one. lookAtAll
 * turns each character toward a camera, and sortAll assigns draw priorities. charaNum counts
 * players and enemyNum enemies, and deleteInstance kills every character still listed.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
///  適当にキャラ操作するクラスです
/// </summary>
public class MapCharaManager {
	#region singleton
	static MapCharaManager instance = null;
	
	public static MapCharaManager getInstance ()
	{
		if (instance == null) {
			instance = new MapCharaManager();
			instance.init();
		}
		return instance;
	}
	// dispose static instance
	public static void deleteInstance ()
	{
		if (instance != null) {
			instance.cleanUp();
			instance = null;
		}
	}
	#endregion singleton

	private Vector3 charaRotate = new Vector3(0,0,0);

	private int charaNum;
	private int enemyNum;

	private List<MapChara> charaList = new List<MapChara>();
	
	
	private void init ()
	{
		charaNum = 0;
		enemyNum = 0;
	}
	
	private void cleanUp()
	{
		if (charaList != null) {
			foreach(MapChara chara in charaList) {
				if (chara != null) {
					chara.Kill();
				}
			}
			charaList.Clear();
			charaList = null;
		}
	}
	
	
	public MapPlayer createPlayerChara(int charaId)
	{
		GameObject work = MapResPath.instance.loadPrefab("MapChara", MapResPath.PrefabKind.Chara);
		if (work == null) {
			return null;
		}
		
		// AttachするImageResourceを指定
		string file = MapResPath.instance.getImageFilePath("MapChara", MapResPath.ImageKind.CharaActor01);
		// If the animator attach fails, the loaded object is destroyed so no half-built character
		// stays in the scene.
		if (MyUtils.addAnimatorComponent(work, file) == false) {
			Object.Destroy(work);
			work = null;
			return null;
		}

		MapPlayer chara = work.GetComponent<MapPlayer>();
		chara.gameObject.transform.localEulerAngles = charaRotate;
		
		//ステータスのデフォセレクトがないのでとりあえずDefaultを使います
		MapPlayerStatusData status = new MapPlayerStatusData();
		if (status != null) {
			status.initialize();
			chara.setStatus(status);
		}
		
		//配列に登録しておきます。
		charaList.Insert(charaNum, chara);
		charaNum++;
		
		return chara;
	}
	
	public void deleteCharactor(MapChara chara)
	{
		if (chara == null) {  //null チェック
			return ;
		}
		
		if (charaList == null) {
			return ;
		}
		
		Log.i("deleteCharactor():" + chara.gameObject.name);
		
		int num = charaList.IndexOf(chara);
		if (num >= 0) {
			charaList.RemoveAt(num);
			
			chara.Kill();
			chara = null;
			// The removed slot decides the counter: indexes below charaNum are treated as players,
			// the rest as enemies.
			if (num < charaNum) {
				charaNum--;
			} else {
				enemyNum--;
			}
		}
	}
	
	public void lookAtAll(MapCamera camera)
	{
		if (charaList == null) {  //null チェック
			return ;
		}
		
		foreach(MapChara chara in charaList) {
			if (chara == null) {
				continue;
			}
			
			chara.lookAt(camera);
		}
	}
	
	/// <summary>
	/// キャラ優先度ソート   Y座標で
	/// </summary>
	private int sortByPosition(MapChara c1, MapChara c2)
	{
		// Higher y sorts first, measured in hundredths: y 2.0 against 1.5 gives (1.5 − 2.0) × 100
		// = −50, so c1 comes first. Gaps under 0.01 truncate to 0 and fall back to reverse type
		// order.
		int value = (int)((c2.getPosition().y - c1.getPosition().y) * 100);
		if (value == 0) {
			return -sortByType(c1, c2);
		}
		return value;
	}
		
	/// <summary>
	/// キャラ優先度ソート   キャラ種別で(プレイヤー>敵キャラ)
	/// </summary>
	private int sortByType(MapChara c1, MapChara c2)
	{
		// Sorts ascending by the numeric charaType value.
		return (int)c1.charaType - (int)c2.charaType;
	}
	
	/// <summary>
	/// 全キャラの描画優先度のソート
	/// </summary>
	public void sortAll()
	{
		if (charaList == null) {
			return ;
		}
		
		int num = charaList.Count;
		if (num <= 0) {
			return ;
		}
		
		//とりあえず、座標でソート
		charaList.Sort(sortByPosition);
		
		//プライオリティを更新
		for (int i = 0; i < num; i++) {
			// Priority equals the position in the y-sorted list, so the character with the highest
			// y gets 0.
			if (charaList[i] == null) {
				continue;
			}
			charaList[i].changePriority(i);
		}
		
		//プレイヤーを奥にする
		charaList.Sort(sortByType);
	}
}
