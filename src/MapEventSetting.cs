/*
 * Holds inspector-set rules that pair effect icon types with a shine color and target transforms.
 * MapEventSetting keeps the array of rules on a singleton object that switches itself off in
 * Awake. getEventShineSet returns the first rule, in array order, that lists a given icon.
 */
using UnityEngine;
using System;

/// <summary>
/// マップ演出起動条件
/// </summary>
[Serializable]
public class MapEventShineSet {
	/// <summary>条件アイコン</summary>
	[SerializeField]
	private MapAnimeDefine.EffectIconType[] item;
	/// <summary>エフェクトカラー</summary>
	[SerializeField]
	private MapEvGetBomb.BombShineColor color;
	/// <summary>演出開始ターゲット</summary>
	[SerializeField]
	private Transform[] target;

	/// <summary>
	/// 条件アイコンに存在するか
	/// </summary>
	public bool isExistItem(MapAnimeDefine.EffectIconType i)
	{
		if (item == null) {
			return false;
		}
		foreach (MapAnimeDefine.EffectIconType type in item) {
			if (i == type) {
				return true;
			}
		}
		return false;
	}
	
	public MapEvGetBomb.BombShineColor getColor()
	{
		return color;
	}
	
	public Transform getTarget(int index = 0)
	{
		if (target == null) {
			return null;
		}
		
		int num = target.Length;
		if (num <= 0) {
			return null;
		}
		
		// An index past the end falls back to the first target: with 3 targets, index 5 returns
		// target[0].
		if (num <= index) {
			index = 0;
		}
		return target[index];
	}
}

/// <summary>
/// マップイベント設定
/// </summary>
public class MapEventSetting : SingletonMonoBehaviour<MapEventSetting> {
	/// <summary>マップイベント条件定義配列</summary>
	[SerializeField]
	private MapEventShineSet[] shineSet;
	
    /// <summary>
    /// 初期化
    /// </summary>
    private void Awake() {
        // Any object other than the one Instance returns destroys itself and skips the
        // deactivation below.
        if (Instance != this) {
            Destroy(gameObject);
            return;
        }
		
		// マップイベント設定用なので、登録したらそのまま無効する
        gameObject.SetActive(false);
    }
	
	/// <summary>
	/// アイテムアイコンに対応した設定取得
	/// </summary>
	public MapEventShineSet getEventShineSet(MapAnimeDefine.EffectIconType icon)
	{
		if (shineSet == null) {
			return null;
		}
		
		// Null entries are skipped, and an icon listed in several rules matches only the first of
		// them.
		foreach (MapEventShineSet set in shineSet) {
			if (set == null) {
				continue;
			}
			if (set.isExistItem(icon)) {
				return set;
			}
		}
		return null;
	}
}
