/*
 * Runs a three-tab gacha menu screen built with NGUI. The tabs are friend (index 0), stone (1) and
 * event (2). Start creates the tabs and three scroll pages, starts the gacha list and event status
 * requests, and picks the first page from the scene parameter. A coroutine waits for the lists,
 * downloads one banner per gacha entry and fills each page with a banner set whose GacTrigger
 * calls back into this window. A banner button click passes a one-click guard and a balance check,
 * then opens a confirm window whose Yes button sends the draw request with a count. The state
 * shared between these steps is page, execGacha, multiXNum and IsClickedExecute.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Sugoroku.Api.Db.User;

/// <summary>
/// Awake expects a TabList child holding GacMenuManager and a TabList/PlayerInfo/PointInfo subtree.
/// Start expects scene objects named UnDestroyObjects, MainHeader, MainFooter, GachaData, User Api
/// Stone and User Api Broker.
/// </summary>
public class GacMenuWindow : MonoBehaviour {
	/// <summary>
	/// Current tab index; after Start clamps it, it is 0, 1 or 2.
	/// </summary>
	public int PageGac { get { return page;	} }
	/// <summary>
	/// While true, both click handlers ignore input. Within this class only OnPopupClose and
	/// SelfDestroy set it back to false.
	/// </summary>
	public bool IsClickedExecute {
		get; set;
	}

	/// <summary>
	/// Confirm window most recently opened by a Proc method; SelfDestroy destroys it when No is
	/// pressed.
	/// </summary>
	private GameObject windowobj;
	private GameObject pointInfo;
	private GameObject iconU;
	private GameObject iconM;

	private GameObject ten_button;
	private GameObject eleven_button;
	private GameObject multi_button;

	/// <summary>
	/// The point info icon, value and unit label that OnUpdateCost rewrites for the current page.
	/// </summary>
	private UISprite cInfoIcon;
	private UILabel cInfoLabel;
	private UILabel cPtLabel;
	private UILabel multiLabel;
	
	private UISprite cIconUImage;
	private UISprite cIconMImage;

	private GacMenuManager menuManager;
	private GachaData gachaData;
	private EventRankingApiBroker eventRankingApi;
	private static SoundPlayer soundPlayer;

	/// <summary>
	/// Polled by Update; when true, the balance display is refreshed once GachaData reports its
	/// response.
	/// </summary>
	private bool waitUpdateCost = false;
	/// <summary>
	/// Stone count and gacha point are read once in Start and are not refreshed by this class; the
	/// balance checks read the brokers again instead.
	/// </summary>
	private int stoneNum=0;
	private int pointNum=0;
	private int eventNum=0;
	/// <summary>
	/// Draw count chosen for a friend multi-draw; ProcFreeGacha stores it and FreeConfirmOk_10
	/// reads it and resets it to -1.
	/// </summary>
	private int multiXNum = -1;
	/// <summary>
	/// Multi-draw count per friend gacha entry, indexed by order; LoadImageBanner sizes and fills
	/// it.
	/// </summary>
	private int[] multiXNumFriend;
	/// <summary>
	/// Gacha id held between a Proc method and its confirm callback; -1 means no draw is pending.
	/// </summary>
	private int execGacha = -1;

	/// <summary>
	/// Indexed by tab or page, so the element order must stay friend, stone, event to match indices
	/// 0, 1 and 2.
	/// </summary>
	private string[]  gachaIconName;
	private GameObject[] tab;
	public UIButton[] buttonTab;
	private int page = 1;
	/// <summary>
	/// One scroll view root per tab, built by CreatePage and indexed like tab and uiScrollBar.
	/// </summary>
	private GameObject[] _gm = new GameObject[3];
	private UIScrollView _sv;
	private UIGrid _grid;
	/// <summary>
	/// One scroll bar per page; ChangePage shows only the one for the current page.
	/// </summary>
	private GameObject[] uiScrollBar = new GameObject[3]; 
	
	// ##############################################################################
	// MonoBehaviour method
	// ##############################################################################
	void Awake() {
		// The click handlers need menuManager for the IsPageMove check, so it is resolved here,
		// before Start and before any click.
		menuManager = this.gameObject.transform.Find("TabList") .GetComponent<GacMenuManager>();
		menuManager.SetParent(this.gameObject);
		pointInfo = this.gameObject.transform.Find("TabList/PlayerInfo/PointInfo").gameObject;
		cInfoIcon = pointInfo.transform.Find("Icon").GetComponent<UISprite>();
		cInfoLabel = pointInfo.transform.Find("Value").GetComponent<UILabel>();
		cPtLabel = pointInfo.transform.Find("Unit").GetComponent<UILabel>();
		// Sprite names for the friend, stone and event currencies, in tab index order.
		gachaIconName = new string[]{"icon_fp","icon_jem","icon_ep"};	
	}


	// Use this for initialization
	void Start () {
		// Switches on the shared header, footer and background when this screen opens.
		SoundPlayer.playSoundBGM(SoundDefine.BGM.GACHA_MENU, true);
		GameObject.Find("UnDestroyObjects").transform.Find("CommonBG").gameObject.SetActive(true);
		GameObject.Find("MainHeader").transform.Find("Base").gameObject.SetActive(true);
		GameObject.Find("MainFooter").transform.Find("Base").gameObject.SetActive(true);
		FooterConfig.IsEnableTouch = true;
		// API.
		gachaData = GameObject.Find("GachaData").GetComponent<GachaData>();
		// Only starts the request. Update and LoadImageBanner poll GachaData.Instance for
		// completion instead of waiting here.
		GachaData.Instance.APIexec();
		eventRankingApi = EventApiBroker.Instance.RankingBroker;
		// The ranking broker may be null. The status request is then skipped, and OnUpdateCost
		// does not wait for event status.
		if( eventRankingApi != null ) {
			eventRankingApi.RequestMyStatusGet();
		}
		
		// If the entity is null, stoneNum keeps its initial 0; pointNum below works the same way.
		var stone = GameObject.Find("User Api Stone").GetComponent<UserStoneApiBroker>().userStoneTableEntity;
		if( stone != null ) {
			stoneNum = stone.StoneNum;
		}

		var status = GameObject.Find("User Api Broker").GetComponent<UserApiBroker>().userStatusTableEntity;
		if( status != null ) {
			pointNum = status.GachaPoint;
		}		

		eventNum = 0;
		tab = new GameObject[3];
		// Creates the three tabs. Index 0 uses the left tab prefab and 1 and 2 use the center one.
		for(int i = 0; i < 3; i++){			
			if( i == 0 ) {
				tab[i] = MyUtils.loadResourcePrefab("Gac/GacTabLeft", "Prefab");
				tab[i].name = "tabFriend";
				tab[i].transform.FindChild("Label").GetComponent<UILabel>().text = "友情ガチャ";
			}
			else if( i == 1 ) {
				tab[i] = MyUtils.loadResourcePrefab("Gac/GacTabCenter", "Prefab");
				tab[i].name = "tabStone";
				tab[i].transform.FindChild("Label").GetComponent<UILabel>().text = "異空ガチャ";
			}
			else if( i == 2 ) {
				tab[i] = MyUtils.loadResourcePrefab("Gac/GacTabCenter", "Prefab");
				tab[i].name = "tabEvent";
				tab[i].transform.FindChild("Label").GetComponent<UILabel>().text = "イベントガチャ";
			}
			// Tabs are attached by scene path, so the window instance must be named GacMenuWindow2
			// under UI Root.
			tab[i].transform.parent = GameObject.Find("UI Root/GacMenuWindow2/TabList").transform;
			// Tabs are spaced 149 units apart: x is -236, -87 and 62 for i = 0, 1 and 2.
			tab[i].transform.localPosition = new Vector3(-236+(i*149),-64,0);
			tab[i].transform.localScale = new Vector3(1,1,1);
			// NameButton stores the tab index as a string; OnButtonTab parses it back into page.
			tab[i].gameObject.GetComponent<GacMenuItem>().NameButton = i.ToString();
			tab[i].gameObject.GetComponent<GacMenuItem>().gacMenuWindow = this;
		}	

		// The page defaults to stone. A scene parameter, such as the one OnCostErrorYesClicked
		// sets before going to the shop, selects the tab to reopen.
		page = 1;
		if( SceneTransit.GetSceneParam() != string.Empty ) {
			page = Int32.Parse( SceneTransit.GetSceneParam() );
		}

		Log.i("***** GacMenuWindow Start() --- page : " + page);
		// Any index outside 0..2 falls back to 1. For example, a parameter of "3" opens the stone
		// tab.
		if( page < 0 || 3 <= page) {
			page = 1;
		}
		// Must follow tab creation, because the coroutine started here ends in ChangePage, which
		// reads tab[page].
		CreatePage();

		if (SubFooter.Instance != null) {
			SubFooter.Instance.changeMessage(DataMarqueeStrategy.SceneId.Gacha);
		}
		
		// Asks Update to refresh the balance display once the gacha response has arrived.
		waitUpdateCost = true;
	}

	// Update is called once per frame
	void Update () {
		// OnUpdateCost(false) may set waitUpdateCost again if event status is still pending, so
		// polling continues until both requests are done.
		if( waitUpdateCost == true &&
			GachaData.Instance.RespondFinish == true ) {
			waitUpdateCost = false;
			OnUpdateCost(false);
		}
	}
	// ##############################################################################
	
	public static GacMenuWindow createInstance() {
		// Returns null when the prefab cannot be loaded. Otherwise the window is parented to UI
		// Root with unit scale.
		GameObject obj = MyUtils.loadResourcePrefab("Gacha/GacMenu/GacMenuWindow2", "Prefab");
		if (obj == null) {
			return null;
		}

		obj.transform.parent = GameObject.Find("UI Root").transform;
		obj.transform.localScale = new Vector3(1,1,1);

		return obj.GetComponent<GacMenuWindow>();
	}

	/// <summary>
	/// With fForced false, drawing waits for both the gacha response and the event status. With
	/// fForced true, used by ChangePage, it redraws from whatever values are current.
	/// </summary>
	public void OnUpdateCost(bool fForced) {
		/**
		 * ガチャ情報を取得 - isRespondFinish
		 * ユーザイベント情報を取得 - isMyStatusFinish
		 * の２つがが終わってから描画する
		 */
		if( fForced == false ) {
			// Not ready: re-arms the Update poll and leaves the display unchanged.
			if( GachaData.Instance.RespondFinish == false ||
				( eventRankingApi != null && eventRankingApi.IsMyStatusFinish == false ) ) {
				waitUpdateCost = true;
				return;
			}
		}

		// イベント保有数を習得
		eventNum = 0;	// ゼロ初期化
		if( eventRankingApi != null && eventRankingApi.MyStatus != null ) {
			// Event points are cast to int; without a broker or status the count shows 0.
			eventNum = (int)eventRankingApi.MyStatus.Point;
		}

		// The page selects both the balance and the icon, since icon names are indexed by the same
		// value. With "#,0", a balance of 12345 shows as 12,345.
		switch (page) {
		case 0:
			/// 通常ガチャ
			cInfoIcon.spriteName = gachaIconName[page];
			cInfoLabel.text = pointNum.ToString("#,0");
			cPtLabel.gameObject.SetActive(true);
			break;
		case 1:
			/// 異界ガチャ
			cInfoIcon.spriteName = gachaIconName[page];
			cInfoLabel.text = stoneNum.ToString("#,0");
			// The unit label is hidden only for the stone balance.
			cPtLabel.gameObject.SetActive(false);
			break;
		case 2:
			/// イベントガチャ チケット、もしくはイベントポイント
			cInfoIcon.spriteName = gachaIconName[page];
			cInfoLabel.text = eventNum.ToString("#,0");
			cPtLabel.gameObject.SetActive(true);
			break;
		}
	}

	/// <summary>
	/// type is the tab index and order is the entry index within that tab's list, both supplied by
	/// GacTrigger.
	/// </summary>
	public void OnUnitButtonClicked( int type, int order ) {
		Log.i("********** GacMenuWindow OnUnitButtonClicked --- type : " + type + " / order : " + order);

		// Ignores taps while the menu manager reports a page move.
		if( menuManager.IsPageMove == true ) {
			return;
		}

		if( IsClickedExecute == true ) {
			return;
		}
		// The guard is set before dispatch, so a second tap arriving before the popup or confirm
		// window appears is ignored.
		IsClickedExecute = true;
		
		switch(type) {
		case 0:
			ProcFreeGacha(order);
			break;
		case 1:
			ProcStoneGacha(order);
			break;
		case 2:
			ProcEventGacha(order);
			break;
		}
	}

	/// <summary>
	/// Same flow as OnUnitButtonClicked, but each Proc method is called with isMulti true.
	/// </summary>
	public void OnMultiButtonClicked( int type, int order ) {
		Log.i("********** GacMenuWindow OnMultiButtonClicked --- type : " + type + " / order : " + order);
		if( menuManager.IsPageMove == true ) {
			return;
		}

		if( IsClickedExecute == true ) {
			return;
		}
		IsClickedExecute = true;

		switch(type) {
		case 0:
			ProcFreeGacha(order, true);
			break;
		case 1:
			ProcStoneGacha(order, true);
			break;
		case 2:
			ProcEventGacha(order, true);
			break;
		}
	}

	/// 友情ガチャ実行 //////////////////////////////////////////////
	private void ProcFreeGacha( int order, bool isMulti = false ) {
		Log.i("********** GacMenuWindow ProcFreeGacha --- order : " + order + " / isMulti : " + isMulti);

		/// ガチャIDを取得
		execGacha = GachaData.Instance.GachaListFriend[order].GachaId;
		Log.i("***** GacMenuWindow ProcFreeGacha --- GachaId : " + execGacha);

		/// コストを取得
		int cost = GachaData.Instance.GachaListFriend[order].CostNum;
		Log.i("***** GacMenuWindow ProcFreeGacha --- cost : " + cost);

		// A unit draw counts as 1. A multi-draw uses the count precomputed for this entry in
		// LoadImageBanner.
		int num = 1;
		if( GachaData.Instance.GachaListFriend.Count > 0 ) {
			if( isMulti == true ) {
				/// 連続回数を取得
				num = multiXNumFriend[order];
				Log.i("***** GacMenuWindow ProcFreeGacha --- max num that you can : " + num);
			}

			/// 必要ポイントが足りなければガチャ実行不可
			var status = GameObject.Find("User Api Broker").GetComponent<UserApiBroker>().userStatusTableEntity;
			Debug.Log("***** GacMenuWindow ProcFreeGacha --- user's Point " + status.GachaPoint + " < need point" + num + "*" + cost );
			// The required points are num times cost; for example, 10 draws at cost 200 need 2000
			// points.
			if( status.GachaPoint < num * cost ) {
				// Errpr
				PopupOkMenu popup = PopupOkMenu.createInstance();
				popup.name = "CostErrorPopup";
				popup.transform.parent = GameObject.Find("UI Root").transform;
				popup.transform.localScale = new Vector3(1,1,1);
				popup.setBodyText("友情ポイントが足りません");
				popup.SetPriority(50);
				popup.setCallBack ("OnPopupClose", this.gameObject);
				popup.callBackClose.set( this.gameObject, "OnPopupClose");
				
				// Clears the pending id so no draw request can use it.
				execGacha = -1;
				return;
			}
		}

		// Footer touch and the UI Root colliders stay off while the confirm window is open;
		// SelfDestroy turns them back on.
		FooterConfig.IsEnableTouch = false;

		GameObject uiRoot = GameObject.Find("UI Root");
		if( uiRoot != null ) {
			SceneTransit.SetAllCollider(uiRoot, false);
		}

		// Tells GachaData which kind of gacha the following request is for.
		GachaData.Instance.isFree = true;
		GachaData.Instance.TypeGacha = 0;

		GameObject obj = (GameObject)Instantiate(Resources.Load("Prefab/Gac/MuryoConfirmWindow"));
		obj.name = "MuryoConfirmWindow";
		obj.transform.parent = GameObject.Find("UI Root").transform;
		obj.transform.localScale = new Vector3(1,1,1);

		if(isMulti) {
			// The Yes button is bound by method name through SetDelegate, so renaming
			// FreeConfirmOk_10 breaks the binding without a compile error.
			obj.transform.FindChild("Window").FindChild("Yes"). GetComponent<UIButton>().onClick = SetDelegate( this, "FreeConfirmOk_10" );
			// Prefixes the draw count to the label text that the prefab already contains.
			obj.transform.FindChild("Window").FindChild("Waku").FindChild("Center").FindChild("Label").GetComponent<UILabel>().text = num.ToString() + "連続で" + obj.transform.FindChild("Window").FindChild("Waku").FindChild("Center").FindChild("Label").GetComponent<UILabel>().text;
			// Saves the count for FreeConfirmOk_10, which runs later from the Yes button.
			multiXNum = num;
		} else {
			obj.transform.FindChild("Window").FindChild("Yes"). GetComponent<UIButton>().onClick = SetDelegate( this, "FreeConfirmOk_1" );
		}
		obj.transform.FindChild("Window").FindChild("No"). GetComponent<UIButton>().onClick = SetDelegate( this, "SelfDestroy" );
		windowobj = obj;
	}

	private void FreeConfirmOk_1() {
		
		GameObject uiRoot = GameObject.Find("UI Root");
		if( uiRoot != null ) {
			SceneTransit.SetAllCollider(uiRoot, false);
		}
		SoundPlayer.playSoundSE(SoundDefine.SE.GACHA_EXECUTE, true, false, false);

		// Sends a single draw for the pending id, then clears the id.
		gachaData.API.RequestResultGet(execGacha, 1);
		execGacha = -1;
	}

	private void FreeConfirmOk_10() {
		
		GameObject uiRoot = GameObject.Find("UI Root");
		if( uiRoot != null ) {
			SceneTransit.SetAllCollider(uiRoot, false);
		}
		SoundPlayer.playSoundSE(SoundDefine.SE.GACHA_EXECUTE, true, false, false);
		
		var status = GameObject.Find("User Api Broker").GetComponent<UserApiBroker>().userStatusTableEntity;
		int cost = status.GachaPoint;
		int multiNum = multiXNum;
		multiXNum = -1;
		// Uses the count saved by ProcFreeGacha and resets it first, so a later confirm cannot
		// reuse a stale count.
		gachaData.API.RequestResultGet(execGacha, multiNum);
		execGacha = -1;
	}


	/// 異界ガチャを実行処理 ///////////////////////////////////////
	private void ProcStoneGacha( int order, bool isMulti = false ) {
		Log.i("********** GacMenuWindow ProcStoneGacha --- order : " + order + " / isMulti : " + isMulti);

		/// ガチャIDを取得
		execGacha = GachaData.Instance.GachaListStone[order].GachaId;
		Log.i("***** GacMenuWindow ProcStoneGacha --- GachaId : " + execGacha);

		if( GachaData.Instance.GachaListStone.Count > 0 ) {
			/// コストを取得
			int cost = GachaData.Instance.GachaListStone[order].CostNum;
			Log.i("***** GacMenuWindow ProcStoneGacha --- cost : " + cost);
			if( isMulti == true ) {
				// A multi stone draw costs ten times the unit cost; for example, 50 becomes 500.
				cost *= 10;
			}

			/// 必要コストが足りなければ続行不可
			var stone = GameObject.Find("User Api Stone").GetComponent<UserStoneApiBroker>().userStoneTableEntity;
			if( stone.StoneNum < cost ) {
				// Errpr
				PopupYNMenu popup = PopupYNMenu.createInstance();
				popup.name = "CostErrorPopup";
				popup.transform.parent = GameObject.Find("UI Root").transform;
				popup.transform.localScale = new Vector3(1,1,1);
				popup.SetPriority(50);
				popup.setBodyText("必要な異空石が足りません。\n異空石を購入しますか？");
				popup.setCallBack("OnCostErrorYesClicked","OnPopupClose", this.gameObject);
				popup.callBackClose.set( this.gameObject, "OnPopupClose");
				popup.open(null, null);
				
				execGacha = -1;
				return;
			}
		}
		
		FooterConfig.IsEnableTouch = false;

		GameObject uiRoot = GameObject.Find("UI Root");
		if( uiRoot != null ) {
			SceneTransit.SetAllCollider(uiRoot, false);
		}

		// Marks the request as paid gacha type 1 for GachaData.
		GachaData.Instance.isFree = false;
		GachaData.Instance.TypeGacha = 1;

		GameObject obj = (GameObject)Instantiate(Resources.Load("Prefab/Gac/YuryoConfirmWindow"));
		obj.name = "YuryoConfirmWindow";
		obj.transform.parent = GameObject.Find("UI Root").transform;
		obj.transform.localScale = new Vector3(1,1,1);
		if(isMulti) {
			obj.transform.FindChild("Window").FindChild("Yes"). GetComponent<UIButton>().onClick = SetDelegate( this, "StoneConfirmOk_10" );
			obj.transform.FindChild("Window").FindChild("Waku").FindChild("Center").FindChild("Label").GetComponent<UILabel>().text = "11連続で" + obj.transform.FindChild("Window").FindChild("Waku").FindChild("Center").FindChild("Label").GetComponent<UILabel>().text;
		} else {
			obj.transform.FindChild("Window").FindChild("Yes"). GetComponent<UIButton>().onClick = SetDelegate( this, "StoneConfirmOk_1" );
		}
		obj.transform.FindChild("Window").FindChild("No"). GetComponent<UIButton>().onClick = SetDelegate( this, "SelfDestroy" );
		windowobj = obj;
	}

	private void StoneConfirmOk_1() {
		GameObject uiRoot = GameObject.Find("UI Root");
		if( uiRoot != null ) {
			SceneTransit.SetAllCollider(uiRoot, false);
		}
		SoundPlayer.playSoundSE(SoundDefine.SE.GACHA_EXECUTE, true, false, false);
		
		gachaData.API.RequestResultGet(execGacha, 1);
		execGacha = -1;
	}

	private void StoneConfirmOk_10() {
		GameObject uiRoot = GameObject.Find("UI Root");
		if( uiRoot != null ) {
			SceneTransit.SetAllCollider(uiRoot, false);
		}
		SoundPlayer.playSoundSE(SoundDefine.SE.GACHA_EXECUTE, true, false, false);
		
		// The stone multi-draw always requests 10 draws.
		gachaData.API.RequestResultGet(execGacha, 10);
		execGacha = -1;
	}


	/// イベントガチャを実行処理 ///////////////////////////////////////
	private void ProcEventGacha( int order, bool isMulti = false ) {
		Log.i("********** GacMenuWindow ProcEventGacha --- order : " + order + " / isMulti : " + isMulti);

		/// ガチャIDを取得
		execGacha = GachaData.Instance.EventAPI.GachaList[order].GachaId;
		Log.i("***** GacMenuWindow ProcEventGacha --- GachaId : " + execGacha);

		/// リスト未受信状態ならガチャ実行不可
		if( GachaData.Instance.EventAPI.IsGachaListFinish == false ) {
			return;
		}

		/// リストを持ってなければガチャ実行不可
		if( GachaData.Instance.EventAPI.GachaList == null 
		    || GachaData.Instance.EventAPI.GachaList.Count == 0  ) {
			return;
		}

		/// コストを取得
		int cost = GachaData.Instance.EventAPI.GachaList[order].CostNum;
		Log.i("***** GacMenuWindow ProcEventGacha --- cost : " + cost);
		// A multi event draw costs ten times the unit cost.
		if( isMulti == true ) {
			cost *= 10;
		}

		/// 必要ポイントが足りなければガチャ実行不可
		int point = 0;
		if( eventRankingApi.MyStatus != null ) {
			point = (int)eventRankingApi.MyStatus.Point;
		}
		if( point < cost ) {
			// Errpr
			PopupOkMenu popup = PopupOkMenu.createInstance();
			popup.name = "CostErrorPopup";
			popup.transform.parent = GameObject.Find("UI Root").transform;
			popup.transform.localScale = new Vector3(1,1,1);
			popup.SetPriority(50);
			popup.setBodyText("イベントポイントが足りません。");
			popup.setCallBack ("OnPopupClose", this.gameObject);
			popup.callBackClose.set( this.gameObject, "OnPopupClose");
			popup.open(null, null);

			execGacha = -1;
			return;
		}
		
		FooterConfig.IsEnableTouch = false;

		GameObject uiRoot = GameObject.Find("UI Root");
		if( uiRoot != null ) {
			SceneTransit.SetAllCollider(uiRoot, false);
		}

		// Marks the request as gacha type 2.
		GachaData.Instance.TypeGacha = 2;

		GameObject obj = (GameObject)Instantiate(Resources.Load("Prefab/Gac/EventConfirmWindow"));
		obj.name = "EventConfirmWindow";
		obj.transform.parent = GameObject.Find("UI Root").transform;
		obj.transform.localScale = new Vector3(1,1,1);

		if(isMulti) {
			obj.transform.FindChild("Window").FindChild("Yes"). GetComponent<UIButton>().onClick = SetDelegate( this, "EventConfirmOk_10" );
			obj.transform.FindChild("Window").FindChild("Waku").FindChild("Center").FindChild("Label").GetComponent<UILabel>().text = "10連続で" + obj.transform.FindChild("Window").FindChild("Waku").FindChild("Center").FindChild("Label").GetComponent<UILabel>().text;
		} else {
			obj.transform.FindChild("Window").FindChild("Yes"). GetComponent<UIButton>().onClick = SetDelegate( this, "EventConfirmOk_1" );
		}
		obj.transform.FindChild("Window").FindChild("No"). GetComponent<UIButton>().onClick = SetDelegate( this, "SelfDestroy" );
		windowobj = obj;
		
	}

	private void EventConfirmOk_1() {
		GameObject uiRoot = GameObject.Find("UI Root");
		if( uiRoot != null ) {
			SceneTransit.SetAllCollider(uiRoot, false);
		}
		SoundPlayer.playSoundSE(SoundDefine.SE.GACHA_EXECUTE, true, false, false);
		
		// Event draws go through EventAPI.RequestExecGacha rather than
		// gachaData.API.RequestResultGet.
		GachaData.Instance.EventAPI.RequestExecGacha(execGacha, 1);
		execGacha = -1;
	}
	
	private void EventConfirmOk_10() {
		GameObject uiRoot = GameObject.Find("UI Root");
		if( uiRoot != null ) {
			SceneTransit.SetAllCollider(uiRoot, false);
		}
		SoundPlayer.playSoundSE(SoundDefine.SE.GACHA_EXECUTE, true, false, false);
		
		GachaData.Instance.EventAPI.RequestExecGacha(execGacha, 10);
		execGacha = -1;
	}


	/// 異空石購入画面に飛ばすためのデリゲート
	private void OnCostErrorYesClicked() {
		// 呼び出し
		SceneTransit.SetNextTransit("gacha");
		SceneTransit.SetSceneParam(page.ToString());
		SingletonMonoBehaviour<FadeManager>.Instance.LoadLevel("shop_stone",ConstManager.FADE_INOUT_SPD);
	}
	
	/// <summary>
	/// Clears the click guard and redraws the page. The popup is found by the name CostErrorPopup
	/// given in each Proc method.
	/// </summary>
	private void OnPopupClose() {
		IsClickedExecute = false;
		ChangePage(page);
		Destroy( GameObject.Find("CostErrorPopup") );
	}

	/// <summary>
	/// UIButton.onClick holds a list of EventDelegate, so assigning this one-item list replaces any
	/// handlers the prefab had. The delegate names the method as a string on the target.
	/// </summary>
	List<EventDelegate> SetDelegate( MonoBehaviour Mono, string Name ) {
		List<EventDelegate> EvenetList = new List<EventDelegate> ();
		EventDelegate eventDelegate = new EventDelegate();
		eventDelegate.target = Mono;
		eventDelegate.methodName = Name;
		EvenetList.Add(eventDelegate);
		return EvenetList;
	}
	
	/// <summary>
	/// Handler for the confirm window's No button: undoes the guard, footer and collider changes
	/// made by the Proc method, then destroys the window and redraws.
	/// </summary>
	void SelfDestroy() {
		IsClickedExecute = false;
		FooterConfig.IsEnableTouch = true;
		GameObject uiRoot = GameObject.Find("UI Root");
		if( uiRoot != null ) {
			SceneTransit.SetAllCollider(uiRoot, true);
		}
		SoundPlayer.playSoundSE(SoundDefine.SE.GACHA_EXECUTE, true, false, false);
		Destroy (windowobj);
		ChangePage(page);
	}

	/// タブタップ時の処理
	public void OnButtonTab(GameObject obj) {
		Log.i("********** GacMenuWindow OnButtonTab --- clicked tab : " + obj.gameObject.GetComponent<GacMenuItem>().NameButton);
		/// タブタップ時の処理
		page = Int32.Parse(obj.gameObject.GetComponent<GacMenuItem>().NameButton);
		ChangePage(page);
	}

	/// タブを閉じる処理
	public void ChangePage(int page) {
		Log.i("********** GacMenuWindow changePage --- page : " + page);

		// Hides every page, scroll bar and tab highlight first, so exactly one of each is visible
		// afterwards. CreatePage must have filled _gm and uiScrollBar.
		for(int i = 0; i < 3; i ++) {
			_gm[i].gameObject.SetActive( false );
			uiScrollBar[i].gameObject.SetActive( false );
			tab[i].transform.Find("Background").gameObject.SetActive(false);
		}
		_gm[page].gameObject.SetActive( true );
		uiScrollBar[page].SetActive( true );
		tab[page].transform.Find("Background").gameObject.SetActive(true);
		// A forced redraw, so the balance for the new page shows even if event status is still
		// pending.
		OnUpdateCost(true);
	}

	//ページを生成する
	public void CreatePage() {
		Log.i("********** GacMenuWindow createPage");
		for(int i = 0; i < 3; i++) {
			_gm[i] = new GameObject();
			if( i == 0 ) {
				_gm[i].name = "ScrollViewFriend";
			}
			else if ( i == 1 ) {
				_gm[i].name = "ScrollViewStone";
			}
			else if ( i == 2 ) {
				_gm[i].name = "ScrollViewEvent";
			}
			_gm[i].layer = 9;
			// GetComponent<UIPanel> below relies on the panel that NGUI adds along with a
			// UIScrollView.
			_sv = _gm[i].gameObject.AddComponent<UIScrollView>();
			_gm[i].transform.parent = GameObject.Find("UI Root").gameObject.transform.Find("GacMenuWindow2");
			_sv.transform.localPosition = new Vector3(0,10,0);
			_sv.transform.localScale = new Vector3(1,1,1);
			UIPanel p = _sv.GetComponent<UIPanel>();
			p.clipping = UIDrawCall.Clipping.SoftClip;
			// Soft-clips a 630 by 530 view centered on the page. Grid cells are 630 wide and 430
			// tall.
			p.baseClipRegion = new Vector4(0, 0, 630, 530);
			p.depth = 10;
			p.clipOffset = new Vector2(0, 0);
			_grid = _sv.gameObject.AddComponent<UIGrid>();
			_grid.cellWidth = 630;
			_grid.cellHeight = 430;
			_sv.movement = UIScrollView.Movement.Vertical;
			_grid.arrangement = UIGrid.Arrangement.Vertical;

			uiScrollBar[i] = MyUtils.loadResourcePrefab("Gac/GacScrollBar", "Prefab");
			uiScrollBar[i].transform.parent = GameObject.Find("UI Root").gameObject.transform.Find("GacMenuWindow2");
			uiScrollBar[i].transform.localScale = new Vector3(1,1,1);
			_sv.verticalScrollBar = uiScrollBar[i].GetComponent<UIScrollBar>();
			uiScrollBar[i].name = "GacScrollBar" + i;
			// Anchors the scroll bar to its page object.
			uiScrollBar[i].GetComponent<UIAnchor>().container = _gm[i];
			// Both stay hidden until ChangePage activates the selected page.
			uiScrollBar[i].gameObject.SetActive(false);
			_gm[i].gameObject.SetActive(false);
		}
		// Banners need the gacha lists, so they are filled asynchronously.
		StartCoroutine(LoadImageBanner());
	}

	/// <summary>
	/// Waits for the friend and stone lists and the event list flag. For each tab, it downloads
	/// banners one at a time and adds a banner set per entry, or a placeholder when the list is
	/// null.
	/// </summary>
	private IEnumerator LoadImageBanner() {
		Log.i("********** GacMenuWindow LoadImageBanner");

		// リストが更新されるのを待つ
		while( GachaData.Instance.GachaListFriend == null ||
		       GachaData.Instance.GachaListStone == null ||
		       GachaData.Instance.EventAPI.IsGachaListFinish  == false ) {
			yield return null;
		}
		
		
		for (int i = 0; i < 3; i++) {
			List<GacListEntity> gacList = new List<GacListEntity>();
			if( i == 0 ) {
				gacList = GachaData.Instance.GachaListFriend;
				// Sized to the friend list so that order indexes it as it does the list.
				multiXNumFriend = new int[gacList.Count];
			}
			else if( i == 1 ) {
				gacList = GachaData.Instance.GachaListStone;
			}
			else if( i == 2 ) {
				gacList = GachaData.Instance.EventAPI.GachaList;
			}

			DownLoadImageData downloadImageData = null;

			/// 引いたらnull（そのガチャが無い）
			if( gacList != null ) {
				Log.i("***** GacMenuWindow LoadImageBanner : " + i + " / count data : " + gacList.Count);
				for (int j = 0; j < gacList.Count; j++) {
					/// 取得したガチャの回数分、描画関連のメソッドを実行
					// i:タブの位置
					// j:ガチャの順番
					
					if( i==0 || i ==1 ) {
						Log.i("***** GacMenuWindow LoadImageBanner --- image file name : GacBanner" + gacList[j].GachaId + ".png");
						Log.i("***** GacMenuWindow LoadImageBanner --- DateUpdate : " + gacList[j].DateUpdate);
						// Banner files are named by gacha id, and the update date is passed to the
						// downloader with each file.
						downloadImageData = ImageDownLoader.download("GacBanner" + gacList[j].GachaId + ".png", "Gac",gacList[j].DateUpdate);
					}
					else if( i == 2 ) {
						Log.i("***** GacMenuWindow LoadImageBanner --- image file name : GacBannerEvent" + gacList[j].GachaId + ".png");
						Log.i("***** GacMenuWindow LoadImageBanner --- DateUpdate : " + gacList[j].DateUpdate);
						downloadImageData = ImageDownLoader.download("GacBannerEvent" + gacList[j].GachaId + ".png", "Gac",gacList[j].DateUpdate);
					}
					// Suspends the coroutine each frame until this download completes, so banners
					// load in list order.
					while( downloadImageData.IsFinish == false ) {
						yield return null;
					}

					Sprite sp = downloadImageData.convertSprite();
					// The downloader data is cleared once the sprite has been made from it.
					downloadImageData.clear();
					downloadImageData = null;

					GameObject prefab = MyUtils.loadResourcePrefab("Gac/GacBannerSet", "Prefab");
					BoxCollider bc = prefab.AddComponent<BoxCollider>();
					bc.size = new Vector3(630, 440, 0);
					prefab.GetComponent<UIDragScrollView>().scrollView = _gm[i].gameObject.GetComponent<UIScrollView>();
					// Renames the banner object to its entry index.
					prefab.GetComponent<UIDragScrollView>().name = j.ToString();
					prefab.transform.parent = _gm[i].gameObject.GetComponent<UIScrollView>().transform;
					prefab.transform.localScale = new Vector3(1,1,1);
					prefab.transform.localPosition = new Vector3(0,0,0);

					prefab.transform.FindChild("Banner").gameObject.GetComponent<UI2DSprite>().sprite2D = sp;
					prefab.transform.Find("UnitButton/IconPt").GetComponent<UISprite>().spriteName = gachaIconName[i];
					prefab.transform.Find("MultiButton/IconPt").GetComponent<UISprite>().spriteName = gachaIconName[i];
					// All three multi-button backgrounds start hidden; each tab case below turns
					// on one of them.
					prefab.transform.Find("MultiButton/Background_10").gameObject.SetActive(false);
					prefab.transform.Find("MultiButton/Background_11").gameObject.SetActive(false);
					prefab.transform.Find("MultiButton/Background_x").gameObject.SetActive(false);

					int unit = gacList[j].CostNum;
					string unitStr = string.Empty;
					switch(i) {
					case 0 :
						unitStr = "P";
						prefab.transform.Find("UnitButton/Cost").GetComponent<UILabel>().text = unit.ToString() + unitStr;
						// The friend multi count is pointNum divided by unit, using the points
						// read in Start. For example, 350 points at unit 100 gives 3: Background_x
						// with "3連ガチャる" and cost 300. 0 points becomes 10 with cost 1000. 2500
						// points gives 25, capped to 10 with Background_10.
						if( 0 < unit ) {
							multiXNumFriend[j] = pointNum/unit;
							if( multiXNumFriend[j] < 10 ) {
								if( multiXNumFriend[j] == 0 ) {
									multiXNumFriend[j] = 10;
								}
								prefab.transform.Find("MultiButton/Background_x").gameObject.SetActive(true);
								prefab.transform.Find("MultiButton/Background_x/Label").GetComponent<UILabel>().text = multiXNumFriend[j] + "連ガチャる";
								prefab.transform.Find("MultiButton/Cost").GetComponent<UILabel>().text = (multiXNumFriend[j] * unit).ToString();
							}
							else {
								multiXNumFriend[j] = 10;
								prefab.transform.Find("MultiButton/Background_10").gameObject.SetActive(true);
								prefab.transform.Find("MultiButton/Cost").GetComponent<UILabel>().text = (unit * 10).ToString();
							}
						}
						else {
							// With a unit cost of 0 or below, the entry's count stays 0 and only
							// the 10-draw background is shown.
							prefab.transform.Find("MultiButton/Background_10").gameObject.SetActive(true);
						}
						break;
					case 1 :
						unitStr = "個";
						prefab.transform.Find("UnitButton/Cost").GetComponent<UILabel>().text = unit.ToString() + unitStr;
						// The stone and event multi cost labels show ten times the unit cost.
						prefab.transform.Find("MultiButton/Background_11").gameObject.SetActive(true);
						prefab.transform.Find("MultiButton/Cost").GetComponent<UILabel>().text = (unit * 10).ToString();
						break;
					case 2 :
						unitStr = "P";
						prefab.transform.Find("UnitButton/Cost").GetComponent<UILabel>().text = unit.ToString() + unitStr;
						prefab.transform.Find("MultiButton/Background_11").gameObject.SetActive(true);
						prefab.transform.Find("MultiButton/Cost").GetComponent<UILabel>().text = (unit * 10).ToString();
						break;
					}

					// GacTrigger carries the tab index and entry order back to OnUnitButtonClicked
					// and OnMultiButtonClicked.
					prefab.GetComponent<GacTrigger>().Type = i;
					prefab.GetComponent<GacTrigger>().Order = j;
					prefab.GetComponent<GacTrigger>().gacMenuWindow = this;
				}
			}
			else {
				Log.i("***** GacMenuWindow LoadImageBanner : gacList null or 0");
				if( i == 0 ) {
					downloadImageData = ImageDownLoader.download("GacBannerFriend_none.png", "Gac");
				}
				else if( i == 1 ) {
					downloadImageData = ImageDownLoader.download("GacBannerStone_none.png", "Gac");
				}
				else if( i == 2 ) {
					downloadImageData = ImageDownLoader.download("GacBannerEvent_none.png", "Gac");
				}
				while( downloadImageData.IsFinish == false ) {
					yield return null;
				}
				
				Sprite sp = downloadImageData.convertSprite();
				downloadImageData.clear();
				downloadImageData = null;
				
				GameObject prefab = MyUtils.loadResourcePrefab("Gac/GacBannerSet", "Prefab");
				BoxCollider bc = prefab.AddComponent<BoxCollider>();
				bc.size = new Vector3(630, 440, 0);
				prefab.GetComponent<UIDragScrollView>().scrollView = _gm[i].gameObject.GetComponent<UIScrollView>();
				// The placeholder's unit and multi buttons are hidden, so it cannot start a draw.
				prefab.GetComponent<UIDragScrollView>().name = "none";
				prefab.transform.parent = _gm[i].gameObject.GetComponent<UIScrollView>().transform;
				prefab.transform.localScale = new Vector3(1,1,1);
				prefab.transform.localPosition = new Vector3(0,0,0);

				prefab.transform.FindChild("Banner").gameObject.GetComponent<UI2DSprite>().sprite2D = sp;
				prefab.transform.Find("UnitButton").gameObject.SetActive(false);
				prefab.transform.Find("MultiButton").gameObject.SetActive(false);
			}
		}

		// The selected page is first shown only after every tab has its banners.
		ChangePage(page);
		yield return null;
	}
}
