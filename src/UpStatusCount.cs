/*
 * Shows how many HP or attack boosts were collected, read by type from the save data's
 * CountStatusUp. Update polls the count each frame and redraws only when it differs from oldValue.
 * Up to ICON_MAX_NUM, the count appears as lit icons; above it, the count appears in a
 * NumberLabel.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// マップイベントで取得するステータスの取得済み数表示を管理する
/// </summary>
public class UpStatusCount : MonoBehaviour
{
	/// <summary>
	/// 種類
	/// </summary>
	public enum StatusType : byte {
		Hp,
		Atk,
	}

	/** アイコン表示の最大数 */
	private const byte ICON_MAX_NUM = 5;


	/** アイコン表示をまとめるオブジェクト */
	[SerializeField]
	private GameObject			iconObj;
	/** 数値表示をまとめるオブジェクト */
	[SerializeField]
	private GameObject			valueObj;


	/** アイコン表示用スプライト */
	private UISprite[]			icons;
	/** 数値表示用ラベル */
	private NumberLabel			lblValue;


	/** 種類 */
	[SerializeField]
	private StatusType			statusType;


	/** 前に表示していた数値 */
	private byte				oldValue;


	/// <summary>
	/// 現在の数値を取得する。
	/// </summary>
	/// <returns>ステータス増加の取得済み数</returns>
	public static byte getStatusUpCount(StatusType sType)
	{
		return SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.CountStatusUp[(int)sType];
	}

	/// <summary>
	/// 増加させる。
	/// </summary>
	public static void addStatusUpCount(StatusType sType, int addValue)
	{
		// In an unchecked context byte arithmetic wraps, so 250 plus 10 stores 4.
		SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.CountStatusUp[(int)sType] += (byte)addValue;
	}


	/** 初期化 */
	private void Awake()
	{
		// アイコン
		if(iconObj != null) {
			List<UISprite> uiSpriteList = new List<UISprite>(iconObj.GetComponentsInChildren<UISprite>());
			if(uiSpriteList != null && uiSpriteList.Count > 0) {
				// Name order gives the icon order, so icon i lights once the count exceeds i.
				uiSpriteList.Sort(new Comparison<UISprite>(sortIcon));	// 名前の昇順に並べ替える
				icons = uiSpriteList.ToArray();
				uiSpriteList.Clear();
			}
			uiSpriteList = null;
		}
		// 数値
		if(valueObj != null) {
			lblValue = valueObj.GetComponentInChildren<NumberLabel>();
		}
	}

	/** 初期化 */
	private void Start()
	{
		// Start draws once unconditionally, since oldValue begins at 0 and Update would skip a
		// count of 0.
		updateValue(getStatusUpCount(statusType));
	}


	/** 常時 */
	private void Update()
	{
		byte newValue = getStatusUpCount(statusType);
		if(newValue != oldValue) {
			updateValue(newValue);
		}
	}


	/// <summary>
	/// アイコンを並び替え（昇順）
	/// </summary>
	private int sortIcon(UISprite s1, UISprite s2)
	{
		if(s1 == null || s2 == null) {
			return 0;
		}
		return s1.name.CompareTo(s2.name);
	}


	/** 数字を更新する */
	public void updateValue(byte value)
	{
		bool fIcon = (value <= ICON_MAX_NUM);	// アイコンを表示するかどうか

		if(iconObj != null) {
			iconObj.SetActive(fIcon);
		}
		if(valueObj != null) {
			valueObj.SetActive(!fIcon);
		}

		if(fIcon) {
			if(icons != null) {
				uint max_i = (uint)icons.Length;
				for(uint i = 0; i < max_i; i++) {
					if(icons[i] == null) {
						continue;
					}
					// For example, a value of 3 shows icons 0 to 2 and hides the rest.
					icons[i].gameObject.SetActive(i < value);
				}
			}
		} else {
			if(lblValue != null) {
				// For example, 6 hides the icons and shows 6 in the label.
				lblValue.updateValue(value);
			}
		}

		// 前の値を更新
		oldValue = value;
	}
}
