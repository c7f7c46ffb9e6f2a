/*
 * Shows the skill stone count from save data on a number widget. It polls each frame and pushes a
 * value only when it differs from the last one shown, and oldNum starts at -1 so the first frame
 * pushes unless the count is -1.
 */
using UnityEngine;

///
///	スキルストーン枚数表示メニュー
///
public class MapMenuSkillStoneCount : MapMenuObject {

	[SerializeField]
	private BtlNumBase	btlNumber = null;

	private SaveManager.SugorokuData saveData = null;

	// 未初期化時の値
	private sbyte oldNum = -1;

	// 初期化
	override protected void Awake() {
		base.Awake();
	}

	private void Start() {
		saveData = SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata;
		oldNum = -1;
	}

	protected override void OnDestroy() {
	}

	// Update is called once per frame
	private void Update() {
		if (saveData == null) return;

		if (btlNumber != null) {
			sbyte num = saveData.data.SkillStone0;
			if (num != oldNum) {
				// 枚数を更新
				btlNumber.SetValue(num);
				oldNum = num;
			}
		}
	}
}
