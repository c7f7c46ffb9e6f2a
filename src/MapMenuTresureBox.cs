/*
 * Shows a treasure box count from save data, polled each frame. The UiNo.TresureBox instance reads
 * the reward box value, and any other instance reads the character quest box value.
 */
using UnityEngine;

///
///	宝箱メニュー
///
public class MapMenuTresureBox : MapMenuObject {

	[SerializeField] private MapMenuNumBase	labelCommon = null;

	private SaveManager.SugorokuData saveData = null;

	// 初期化
	override protected void Awake() {
		base.Awake();
	}

	void Start () {
		saveData = SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata;
	}

	// Update is called once per frame
	void Update () {
		if (saveData == null) return;

		if (labelCommon != null) {
			if (mNo == UiNo.TresureBox) {
				labelCommon.updateValue(saveData.data.Bonus.GetBoxValue());	// 報酬で入手した宝箱
			} else {
				labelCommon.updateValue(saveData.data.GetCharaBoxValue());	// キャラクエストの宝箱
			}
		}
	}
}
