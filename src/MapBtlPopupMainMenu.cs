/*
 * Runs the map battle main menu popup. It wires the retire and help buttons, keeps the
 * acquired-item panel and the map-skill list in step with save data and with its own fades, and
 * manages one child popup at a time. Retire goes through a yes/no confirmation whose yes handler
 * sends the configured retire message and closes this menu; help opens a web view. Each child
 * popup is parented, raised above this menu and registered to call clearPopupMenu when it closes.
 */
using System;
using UnityEngine;
using Sugoroku.Api;

[Serializable]
public class MapBtlPopupMainMenu : PopupMenu
{
	//**************************************************
	// コンスト
	//**************************************************
	private const string HELP_URL = "webview/help/list/3";


	//**************************************************
	// パブリック変数
	//**************************************************
	[SerializeField]
	private MapBtlMainMenuGetItem	menuGetItem;
	[SerializeField]
	private PopupButton				btnRetire;
	[SerializeField]
	private PopupButton				btnHelp;


	/** リタイア確認時に呼ばれるメソッド名 */
	[SerializeField]
	private string					cbRetireMethod = string.Empty;

	/** リタイア確認時に呼ばれるメソッドを持つゲームオブジェクト */
	[SerializeField]
	private GameObject				cbTarget;


	/** ポップアップメニューの親として使用するゲームオブジェクト */
	[SerializeField]
	private GameObject				onPopupTarget;


	//**************************************************
	// プライベート変数
	//**************************************************
	/** 追加で生成したポップアップメニュー */
	private PopupMenu				popupMenu;


	//**************************************************
	// メソッド
	//**************************************************
	/** 初期化 */
	private void Awake()
	{
		// 解放ボタン
		if(btnRetire != null) {
			btnRetire.setButtonCallBackEvent("onClickRetire", gameObject);
		}

		// ヘルプボタン
		if(btnHelp != null) {
			btnHelp.setButtonCallBackEvent("onClickHelp", gameObject);
		}


		// 優先度を更新
		SetPriority(Priotity);
	}

	protected override void Initialize()
	{
		base.Initialize();

		if(menuGetItem != null) {
			menuGetItem.initValue(SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data,
									SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.Event.PointOn);
		}
	}

	/** メニューのフェードインを行う。モーション開始ならtrueを返す。 */
	public override bool Fadein()
	{
		// The map-skill list is a separate singleton, so each fade step copies this panel's
		// current alpha to it.
		bool flag = base.Fadein();	//flagにfade開始かどうかが保存

		// mapスキルの方も更新する
		SingletonMonoBehaviour<MapBtlMainMenuMapSkill>.Instance.fadeList(panel.alpha);

		return flag;
	}

	/** メニューのフェードアウトを行う。モーション開始ならtrueを返す。 */
	public override bool Fadeout()
	{
		bool flag = base.Fadeout();

		// mapスキルの方も更新する
		SingletonMonoBehaviour<MapBtlMainMenuMapSkill>.Instance.fadeList(panel.alpha);

		return flag;
	}

	/** 開く */
	public override void open(string cbMethod = null, GameObject cbTarget = null)
	{
		// The open parameter cbTarget shadows the retire-target field. It goes only to base.open,
		// and the field set by setRetireCallBackEvent stays untouched.
		base.open(cbMethod, cbTarget);

		// mapスキルの情報を更新する
		SingletonMonoBehaviour<MapBtlMainMenuMapSkill>.Instance.updateInfo();

		// 取得アイテムを更新
		if(menuGetItem != null) {
			menuGetItem.initValue(SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data,
									SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.Event.PointOn);
		}
	}

	/** 解放するか確認 */
	private void onClickRetire()
	{
		PopupYNMenu popup = PopupYNMenu.createInstance();
		popup.setBodyText("今まで獲得したものは破棄されます\n\n本当にリタイアしますか？");
		// The confirmation calls onClickRetireYes on this object.
		popup.setCallBack("onClickRetireYes", null, base.gameObject);
		popup.open();

		setPopupMenu(popup);
	}

	/** 解放する */
	private void onClickRetireYes()
	{
		// 親を元に戻す
		if(popupMenu != null) {
			popupMenu.close();
		}

		// With no retire method set, nothing is sent; with no target, the message goes to this
		// menu's own object.
		if(!(string.IsNullOrEmpty(cbRetireMethod))) {
			if(cbTarget == null)
				gameObject.SendMessage(cbRetireMethod);
			else {
				cbTarget.SendMessage(cbRetireMethod);
			}
		}

		close();
	}

	/** ヘルプを開く */
	private void onClickHelp()
	{
		PopupWebView.createInstance();
		PopupWebView.Instance.open(ApiBroker.getAccessURL(HELP_URL));

		setPopupMenu(PopupWebView.Instance);
	}

	/** ポップアップを設定する */
	private void setPopupMenu(PopupMenu menu)
	{
		if(menu == null) {
			return;
		}

		// popupMenuを削除（既に登録されている場合：連続して出したとき用）
		clearPopupMenu();

		// 親が未設定の場合はUIRootを使用する
		if(onPopupTarget == null) {
			// Falls back to the first UIRoot and stores it in the field, so later popups reuse
			// that parent.
			onPopupTarget = UIRoot.list[0].gameObject;
		}

		// 親の設定を行う（念のため、古い親を解除しておく）
		MyUtils.setRelationShip(onPopupTarget.transform, menu.gameObject.transform);

		// One above this menu's maxPriority, so the child popup sorts over it.
		menu.SetPriority(maxPriority+1);
		// On close, the child calls back clearPopupMenu, which destroys it and clears the
		// reference so the next setPopupMenu starts empty.
		menu.callBackClose.set(gameObject, "clearPopupMenu");
		popupMenu = menu;
	}

	/** 生成したポップアップを削除する */
	private void clearPopupMenu()
	{
		if(popupMenu == null) {
			return;
		}

		// 削除
		Destroy(popupMenu.gameObject);
		popupMenu = null;
	}

	/** メインメニュー終了のコールバック設定 */
	public void setRetireCallBackEvent(GameObject gObj, string method)
	{
		cbTarget = gObj;
		cbRetireMethod = method;
	}
}
