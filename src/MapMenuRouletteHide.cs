/*
 * A menu button that stretches its child widget to the UI screen size in Awake and then calls
 * slideOut, and whose status flips between UnActive and Active through slideIn and slideOut. While
 * the linked roulette reports rotation, Update turns the collider off.
 */
using System;
using UnityEngine;

[Serializable]
public class MapMenuRouletteHide : MapMenuButton {

	Vector3 defaultPosition;

	[SerializeField]
	RouletteAction rAction = null;
    
    /// <summary>
    /// ビュー表示
    /// </summary>
	protected override void Awake() {
		base.Awake();

		// ビューサイズを画面サイズに合わせる
		UIWidget uiWidget = gameObject.transform.GetComponentInChildren<UIWidget>();
		if(uiWidget != null) {

			Vector3 ipos = gObjTrans.localPosition;

			// レイアウトサイズを記録
			Vector2 viewSize = MapUIViewPoint.getUIScreenSize();
			// CeilToInt rounds fractional sizes up, so 1136.4 becomes 1137 and the widget is never
			// smaller than the screen size.
			uiWidget.width    = Mathf.CeilToInt(viewSize.x);
			uiWidget.height   = Mathf.CeilToInt(viewSize.y);

			// 消してるのでステータス変更
			slideOut();
		}
	}

	// 移動メソッド

	//移動の開始
	public override void slideIn()
	{
		if(nowStatus != Status.UnActive) {
			return;
		}

		// メニューを表示する
		setVisible(true);

		//ステータスを移動
		changeStatus(Status.Active,	Status.None);
	}

	//移動終了
	public override void slideOut()
	{

		if(nowStatus != Status.Active) {
			return;
		}

		//ステータスを消えてる状態へ
		changeStatus(Status.UnActive, Status.None);
	}

	// ルーレットが回っている時はこのオブジェクトのタッチを禁止する(ハイライト表示時にタッチされるのを防止するため)
	void Update() {
		if(rAction == null) {
			return;
		}

		if(fEnableCollider && rAction.isRotation()) {
			setEnableCollider(false);
		}
	}
}
