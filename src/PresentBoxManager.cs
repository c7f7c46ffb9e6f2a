/*
 * Drives the present box screen as a per-frame state machine. execFunc holds the current step,
 * Update calls it, and the delegate it returns becomes the next step; null means idle. Button and
 * popup callbacks arrive by SendMessage and only swap execFunc, so the requests for the list, one
 * present or all presents run inside the steps, which poll their request objects until done. An
 * open result popup pauses the machine until it closes. In the tutorial, the tutorial status is
 * fetched before the list is loaded.
 */
using UnityEngine;
using Sugoroku.Api.PresentBox;

[System.Serializable]
public class PresentBoxManager : SingletonMonoBehaviour<PresentBoxManager>
{
	//-----------------------------------------------------------------
	// 型
	//-----------------------------------------------------------------
	//NULLを返せば処理終了。処理を継続するには新たにexecを登録する
	delegate PresentBoxExecFunction PresentBoxExecFunction();
	//-----------------------------------------------------------------
	// private
	//-----------------------------------------------------------------
	private PresentBoxExecFunction execFunc = null;

	[SerializeField] private PresentBoxHeader pbHeader = null;
	[SerializeField] private PopupGetPresent popupGetPresent = null;
	private PresentList		select = null;				// 現在選択しているプレゼントリストビュー
	private PopupMenu popupMenu = null;					// 処理メニューポップアップ
	/// <summary>
	/// Once set, Update does nothing more for the rest of the screen's life.
	/// </summary>
	private bool fExecEnd = false;
	/// <summary>
	/// Mark a receive-all or single-receive flow in progress, so that OnSelect and OnGetAll refuse
	/// to start the other; cancelOffButton clears both.
	/// </summary>
	private bool fAllReceiveConnect = false;//一部を受け取った直後に全て受け取る等した
	private bool fOneReceiveConnect = false;

	[SerializeField] private PresentBoxApiBroker apiBroker = null;
	private TutoApiBroker tutoapi = null;
	private bool fTutorial = false;//チュートリアル中か
	private FooterConfig footConfig;

	[SerializeField] private UIPanel tutorialPanel = null;
	private GameObject commonYubi = null;
	private MapAdvManager advMgr = null;
	private HeaderConfig headerConfig;		// ヘッダータイトル操作用
	/**
	 * プロパティ情報の取得初期化
	 * @return	なし.
	 */
	private void Awake()
	{
		// Singleton機能を有効化
		if(SingletonMonoBehaviour<PresentBoxManager>.Instance != this)
		{
			GameObject.Destroy(gameObject);
			return;
		}
		
		select = null;
		popupMenu = null;
		execFunc = null;
		fExecEnd = false;
		fAllReceiveConnect = false;
		fOneReceiveConnect = false;
	}

	private void Start()
	{
		if(GlobalTutorial.IsTutorial)
		{
			//戻るボタンロック
			var back = GameObject.Find("Back Button").GetComponent<SubHeaderBackButton>();
			back.IsLocked = true;
			//チュートリアル状態確認
			tutoapi = GameObject.Find("TutoApiBroker").GetComponent<TutoApiBroker>();
			tutoapi.RequestStatus();
			// The tutorial step must finish its status request before the list request starts.
			execFunc = execConnectTutorial;
		}
		else execFunc = execConnectGetPresentListInit;
	}
	private void Update()
	{
		if(fExecEnd)
		{
			return;
		}
		//ポップアップが残っている間は後続処理を回さない
		if(execPopupMenu())
		{
			return;
		}
		//	処理
		if(execFunc != null)
		{
			// A step that returns itself keeps polling next frame. Null idles until a callback
			// assigns a new step.
			execFunc = execFunc();
		}
	}
	
	private PresentBoxExecFunction execConnectGetPresentListInit()
	{
		if (apiBroker == null)
		{
			return null;
		}
		PresentListStrategy.instance.Initialize();				// プレゼントリスト API 初期化
		// The request is asynchronous; execConnectGetPresentList polls isConnection every frame
		// until it completes.
		apiBroker.RequestPresentList( PresentListStrategy.instance, false );		// プレゼントリスト API (一覧取得)
		return execConnectGetPresentList;
	}
	private PresentBoxExecFunction execConnectGetPresentList()
	{
		//通信中
		if(PresentListStrategy.instance.isConnection())
		{
			return execConnectGetPresentList;
		}
		//取得したデータを受け取り、保持データはクリア
		PresentData[] pDatas = PresentListStrategy.instance.getDataList();
		PresentListStrategy.instance.clearData();
		//リスト群生成
		var i_pbListMgr = PresentBoxListManager.Instance;
		i_pbListMgr.createList(pDatas, gameObject, "OnSelect");
		//リストが空ならポップアップを表示
		checkEmptyList();

		//チュートリアル時：リストを作成後場所を指す
		if(fTutorial)
		{
			return execTips;
		}

		return null;
	}

	private PresentBoxExecFunction execGetOneInit()
	{
		// Tutorial, a running receive-all or an unassigned popup ends the step without showing the
		// confirmation and re-enables the header button.
		if(fTutorial)
		{
			cancelOffButton(false);
			return null;
		}
		if(fAllReceiveConnect)
		{
			cancelOffButton(true);
			fAllReceiveConnect = true;
			return null;
		}
		if(popupGetPresent == null)
		{
			cancelOffButton(false);
			return null;
		}

		// Footer touch and the back button are hidden while the confirmation is open. OnGetPresent
		// is its yes message, and both the no button and the close button send OnCancelGet.
		setOffButton();
		popupGetPresent.setData(select.presentData);
		popupGetPresent.callBackCloseButton.set(gameObject, "OnCancelGet");
		popupGetPresent.setCallBack("OnGetPresent", "OnCancelGet", gameObject);
		popupGetPresent.open();
		return null;
	}

	private PresentBoxExecFunction execConnectGetPresentInit()
	{
		popupGetPresent.close();

		// Relies on select still being set, which OnGetPresent checks before scheduling this step.
		PresentOneReceive.getInstance().Connection(apiBroker, select.presentData.presentId);
		return execConnectGetPresent;
	}
	private PresentBoxExecFunction execConnectGetPresent()
	{
		var oneRcv = PresentOneReceive.getInstance();
		if(oneRcv.isConnection())
		{
			return execConnectGetPresent;
		}

		bool result = oneRcv.isSuccess();
		if(result)
		{
			// On success the row is removed and the main header refreshed; any failure shows the
			// holding-limit message.
			openPopupMenu(PopupMenu.MenuType.Ok,  select.presentData.getReceiveMessage(), null);
			if(popupMenu != null)
			{
				popupMenu.setFrameSize(PopupMenuFrame.SizeType.Middle);
			}
			PresentBoxListManager.Instance.clearList(select);
			updateHeader();
		}
		else
		{
			openPopupMenu(PopupMenu.MenuType.Ok, "受所持上限数をオーバーした為\n\n受け取れませんでした。", null);
		}

		select = null;

		// The request object is discarded and the buttons restored whatever the result.
		PresentOneReceive.deleteInstance();
		cancelOffButton(false);
		return null;
	}

	private PresentBoxExecFunction execConnectGetAllPresentsInit()
	{
		//全て受け取る
		if(commonYubi != null)
		{
			GameObject.Destroy(commonYubi.gameObject);
			commonYubi = null;
		}

		if(fOneReceiveConnect)
		{
			cancelOffButton(true);
			fOneReceiveConnect = true;
			return null;
		}

		setOffButton();

		PresentAllReceive.getInstance().Connection(apiBroker, fTutorial);
		return execConnectGetAllPresents;
	}
	private PresentBoxExecFunction execConnectGetAllPresents()
	{
		var allRcv = PresentAllReceive.getInstance();
		if(allRcv.isConnection())
		{
			return execConnectGetAllPresents;
		}

		bool result = allRcv.isSuccess();
		var listMgr = PresentBoxListManager.Instance;
		// Row counts before and after removal pick the message. Nothing removed gives the
		// over-limit text, some removed gives the partial text, none left gives the all-received
		// text. With 5 rows and 3 returned, 2 remain and 2 ≠ 5, so the partial text is shown.
		int prevNum = listMgr.getListNum();
		//受け取りに成功したものをリストから削除 失敗したものはリストに残して待機
		if(result)
		{
			// On failure nothing is removed, so any remaining rows give rearNum == prevNum and the
			// over-limit message.
			listMgr.clearList(allRcv.getDataList());
		}

		int rearNum = listMgr.getListNum();
		//受け取れなかったものが残っている
		if(rearNum > 0)
		{
			if(rearNum == prevNum)
			{
				openPopupMenu(PopupMenu.MenuType.Ok, "受所持上限数をオーバーした為\n\n受け取れませんでした。", null);
			}
			else
			{
				openPopupMenu(PopupMenu.MenuType.Ok, "一部受け取れませんでした\n\n保有数を確認してください", null);
				updateHeader();
			}
		}
		else
		{
			openPopupMenu(PopupMenu.MenuType.Ok, "全てのプレゼントを受け取りました", null);
			updateHeader();
		}

		PresentAllReceive.deleteInstance();
		cancelOffButton(false);
		return null;
	}
	private void checkEmptyList()
	{
		//リストが空
		if(PresentBoxListManager.Instance.getListNum() <= 0)
		{
			// Closing this popup sends OnBackScene, which leaves the screen.
			openPopupMenu(PopupMenu.MenuType.Ok, "受け取れるプレゼントがありません", "OnBackScene");
		}
	}
	private void updateHeader()
	{
		// The main header config is looked up lazily and cached; if it cannot be found, the
		// refresh is skipped.
		if(headerConfig == null)
		{
			headerConfig = ObjectAccess.getMainHeaderConfig();
			if(headerConfig == null)
			{
				return;
			}
		}
		headerConfig.SetHeaderData();
	}
	//PopupMenuの呼び出し
	private void openPopupMenu(PopupMenu.MenuType mType, string text, string evYesName = null, string evNoName = null)
	{
		// Only one result popup exists at a time; a call made while one is open does nothing.
		if (popupMenu == null) {
			if (mType == PopupMenu.MenuType.YesNo) {
				var P_YN = PopupYNMenu.createInstance();
				if (P_YN != null) {
					// For yes/no the close button sends the no message; for OK it sends the same
					// message as the OK button.
					P_YN.callBackCloseButton.set (gameObject, evNoName);
					P_YN.setCallBack (evYesName, evNoName, gameObject);
					P_YN.setBodyText (text);
					popupMenu = P_YN; 
				}
			}
			else if (mType == PopupMenu.MenuType.Ok) {
				var P_ok = PopupOkMenu.createInstance ();
				if (P_ok != null) {
					P_ok.callBackCloseButton.set (gameObject, evYesName);
					P_ok.setCallBack (evYesName, gameObject);
					P_ok.setBodyText (text);
					popupMenu = P_ok;
				}
			}
			if (popupMenu != null) {
				popupMenu.SetPriority (3);
				popupMenu.open ();
				// The popup is reparented under popupGetPresent's parent, so that field must be
				// assigned.
				MyUtils.setRelationShip (popupGetPresent.gameObject.transform.parent, popupMenu.gameObject.transform);
			}
		}
	}
	private bool execPopupMenu()
	{
		if(popupMenu == null)
		{
			return false;
		}
		//選択されていれば終了
		if(popupMenu.getLastClickedButtonId() >= 0)
		{
			popupMenu.close("onSelfDestroyPopupMenu", gameObject);
		}
		return true;
	}

	//PopupMenuを破棄する
	private void onSelfDestroyPopupMenu()
	{
		if(popupMenu != null)
		{
			Destroy(popupMenu.gameObject);
			popupMenu = null;
		}

		// After each popup closes, the list is rechecked, so receiving the last present leads to
		// the empty-list popup and then back out.
		if(!fExecEnd)
		{
			checkEmptyList();
		}
	}
	#region チュートリアル
	//ステータスの取得
	private PresentBoxExecFunction execConnectTutorial()
	{
		if(tutoapi == null)
		{
			fTutorial = false;
			return execConnectGetPresentListInit;
		}
		if(!tutoapi.IsStatusFinish)
		{
			return execConnectTutorial;
		}
		//プレゼントボックス終了まで（status20→メイン）
		fTutorial = tutoapi.TutoTable.Status < 20;
		//チュートリアル広告を開始する
		advMgr = MapAdvManager.Instance;
		if(advMgr != null)
		{
			advMgr.gameObject.SetActive(fTutorial);
		}
		//ロック解除（ヘッダーはロックのまま）
		FooterConfig.IsEnableTouch = !fTutorial;
		SubHeader.Instance.HideBackButton(fTutorial, false);
		tutoapi = null;

		return execConnectGetPresentListInit;
	}
	private PresentBoxExecFunction execTips()
	{
		if(advMgr != null)
		{
			// Waits for the tutorial ad to stop playing, closes it, then creates the pointing
			// animation once on tutorialPanel.
			if(advMgr.isPlaying())
			{
				return execTips;
			}
			advMgr.close();
		}
		//指差しアニメ
		if(commonYubi == null && tutorialPanel != null)
		{
			commonYubi = CommonYubi.Create(tutorialPanel.transform, Vector3.zero, true, 100);
		}
		return null;
	}
	#endregion

	//プレゼント内容選択
	private void OnSelect(PresentList list)
	{
		//ジェム取得処理を実行している場合は処理をしない
		if(select != null)
		{
			return;
		}
		if(fAllReceiveConnect)
		{
			return;
		}

		if(pbHeader != null)
		{
			pbHeader.setEnable(false);
		}
		fOneReceiveConnect = true;

		select = list;
		if(list != null)
		{
			execFunc = execGetOneInit;
		}
	}

	//プレゼントを受け取る
	private void OnGetPresent()
	{
		if(select == null)
		{
			return;
		}
		execFunc = execConnectGetPresentInit;
	}

	//プレゼントボックスウィンドウ閉じる
	private void OnCancelGet()
	{
		// Ignored while a step is pending, such as between OnGetPresent and the end of its
		// request.
		if(execFunc != null)
		{
			return;
		}
		select = null;
		popupGetPresent.close();
		cancelOffButton(false);
	}

	private void OnGetAll()
	{
		// Refused while any step is running or a single receive is in progress.
		if(execFunc != null)
		{
			return;
		}
		if(fOneReceiveConnect)
		{
			return;
		}
		fAllReceiveConnect = true;
		execFunc = execConnectGetAllPresentsInit;
	}

	//プレゼントボックスのシーン破棄（back button）
	private void OnBackScene()
	{
		// Setting fExecEnd stops all further steps and popup checks after leaving.
		SubHeaderBackButton.Instance.BackScene();

		fExecEnd = true;
	}

	private void setOffButton()
	{
		//戻るボタン・タッチエリアを消す
		FooterConfig.IsEnableTouch = false;

		SubHeader.Instance.HideBackButton(true, !fTutorial);
	}

	private void cancelOffButton(bool fConnect)
	{
		if(pbHeader != null)
		{
			pbHeader.setEnable(true);
		}

		fAllReceiveConnect = false;
		fOneReceiveConnect = false;
		// cancelOffButton(true) leaves the footer and back button hidden; false restores them for
		// the current tutorial state.
		if(!fConnect)//全て受け取る通信中以外は復帰
		{
			FooterConfig.IsEnableTouch = !fTutorial;

			SubHeader.Instance.HideBackButton(fTutorial, !fTutorial);
		}
	}

}
