/*
 * Manages one entry in the event-selection scroll list. It holds an EventSelectData, downloads the
 * entry's banner in a coroutine, and reacts to a click by either showing a notice or storing the
 * world and loading a scene. The visible content comes from pooled EventSelectButtonInner objects
 * kept in static lists. Update attaches an inner while the entry is inside the scroll area and
 * returns it to the free list once it leaves. initializeCheckScreenOut sets the static scroll
 * bounds used by that check, and Update does nothing until set has run and the banner coroutine
 * has finished.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Sugoroku.Api.Db.Master;

public class EventSelectButton : MonoBehaviour
{
	// イベント選択ボタンが持つデータ一式
	public class EventSelectData
	{
		/// <summary>
		/// The sprite is cleared so that OnLoadBanner downloads a banner, but worldMaster is left
		/// as it was, so it still holds any earlier world until SetWorld is called.
		/// </summary>
		public void Init(EventSelectButton.EventType eType, int _id)
		{
			eventType = eType;
			bannerId	= _id;
			sprBunner = null;
		}
		public void SetWorld(WorldMasterTableEntity world)
		{
			worldMaster = world;
		}
		public void SetBannerSprite(Sprite spr)
		{
			sprBunner = spr;
		}

		public EventSelectButton.EventType eventType { get; private set; }
		
		// イベントの開始日、終了日が格納されている
		public WorldMasterTableEntity worldMaster { get; private set; }

		public Sprite sprBunner { get; private set; }

		public int bannerId { get; private set; }
	}

	/// <summary>
	/// Awake applies these sizes to the background widget, so getSize reports 502 by 120.
	/// </summary>
	public const int ListWidth	= 502;		// イベント選択ボタンの横幅
	public const int ListHeight	= 120;		// イベント選択ボタンの高さ

	public enum EventType{
		EventType_Weelky,
		EventType_Event,
		EventType_PickUp,
	};

	//
	// Functions
	//
	// EventSelectButton関連で使用しているデータを削除する(スクロールビュー削除時に呼ぶ)
	public static void deleteInners()
	{
		if (useInners != null) {
			useInners.Clear();
			useInners = null;
		}
		if (freeInners != null) {
			freeInners.Clear();
			freeInners = null;
		}
		// Destroying the hidden holder also destroys the parked inners under it; inners still
		// parented under live buttons are not destroyed here.
		if (tempInnerParent != null) {
			GameObject.Destroy(tempInnerParent.gameObject);
			tempInnerParent = null;
		}
	}

	// EventSelectButton削除、上記で使用していたものを未使用データに変更する
	public void clearView()
	{
		// Setting stActive to 0 means the next IsActive assignment, true or false, passes the
		// equality check in the setter and takes effect.
		releaseInnerObject(cInner);
		cInner = null;

		stActive = (byte)0;
	}


	// 初期化
	public bool set(EventSelectData eData)
	{
		return initialize(eData);
	}

	// リストの追加に使用
	public Vector3 getSize()
	{
		// When no background widget is held, the size is zero.
		if (widgetBg == null) {
			return new Vector3(0f, 0f, 0f);
		}
		return new Vector3((float)widgetBg.width, (float)widgetBg.height, 0f);
	}

	// 全部入りのオブジェクト(ごちゃごちゃしないように未使用入れ物を用意しておく)
	private static List<EventSelectButtonInner> useInners	= null;
	private static List<EventSelectButtonInner> freeInners	= null;
	private static Transform tempInnerParent			= null;

	public void OnClick()
	{
		SoundPlayer.playSoundSE(SoundDefine.SE.SE_Decision_Item, true);

		// Weekly and Event check for a missing world and show a notice instead of leaving the
		// screen; PickUp passes worldMaster through without that check.
		switch( esData.eventType )
		{
		case EventSelectButton.EventType.EventType_Weelky:
			if( esData.worldMaster == null )
			{	// ワールドが無いならメッセージを出して終了
				PopupOkMenu popupOk	= PopupOkMenu.createInstance();
				// The popup is named so that OnErrorNoticeClose can find it again by that name.
				popupOk.name					= "ErrorNotice";
				popupOk.transform.parent		= GameObject.Find("UI Root").transform;
				popupOk.transform.localScale	= new Vector3(1f, 1f, 1f);
				popupOk.setBodyText("開催中の曜日限定ワールドはありません。");
				popupOk.setCallBack("OnErrorNoticeClose", this.gameObject);
				popupOk.callBackClose.set(this.gameObject, "OnErrorNoticeClose");
				popupOk.SetPriority(30);
				return;
			}

			MainQuestMenu.SetSelectWorldData( esData.worldMaster );
			SingletonMonoBehaviour<FadeManager>.Instance.LoadLevel( "main_nml_stage", ConstManager.FADE_INOUT_SPD );
			break;

		case EventSelectButton.EventType.EventType_Event:
			if( esData.worldMaster == null )
			{	// ワールドが無いならメッセージを出して終了
				PopupOkMenu popupOk	= PopupOkMenu.createInstance();
				popupOk.name					= "ErrorNotice";
				popupOk.transform.parent		= GameObject.Find("UI Root").transform;
				popupOk.transform.localScale	= new Vector3(1f, 1f, 1f);
				popupOk.setBodyText("開催中のイベントはありません。");
				popupOk.setCallBack("OnErrorNoticeClose", this.gameObject);
				popupOk.callBackClose.set(this.gameObject, "OnErrorNoticeClose");
				popupOk.SetPriority(30);
				return;
			}
			MainQuestMenu.SetSelectWorldData( esData.worldMaster );
			SingletonMonoBehaviour<FadeManager>.Instance.LoadLevel( "event_menu", ConstManager.FADE_INOUT_SPD );
			break;
		case EventSelectButton.EventType.EventType_PickUp:
			MainQuestMenu.SetSelectWorldData( esData.worldMaster );
			SingletonMonoBehaviour<FadeManager>.Instance.LoadLevel( "main_nml_stage", ConstManager.FADE_INOUT_SPD );
			break;
		}
	}

	// エラー通知を閉じる
	public void OnErrorNoticeClose()
	{
		// GameObject.Find returns only one match, so each call removes at most one popup named
		// ErrorNotice.
		GameObject.Destroy(GameObject.Find("ErrorNotice"));
	}

	private UIWidget widgetBg;		// 背景画像
	private BoxCollider colliderBg;	// 背景画像のBoxCollider

	// 初期化中か(フレーム単位の処理をするようになったのでstatusではなく、bool型にした)
	private bool fInit	= false;
	public bool IsInitializeEnd()
	{
		return fInit;
	}

	// 保持してるデータ
	public EventSelectData esData { get; private set; }

	private bool IsActive
	{
		set
		{
			// 2 means active and 1 means inactive. Because the state is compared before anything
			// is done, Update can assign the same value every frame at no cost.
			byte st	= (byte)(value ? 2 : 1);
			if( stActive == st )
			{
				return;
			}
			if( colliderBg != null ) {
				colliderBg.enabled	= value;
			}
			if (value) {
				if (cInner == null) {
					// getFreeInnerObject reuses a pooled inner or creates one from the prefab.
					cInner	= getFreeInnerObject();
				}
				if (cInner != null) {
					// This reparents the inner under this button and refreshes its banner or
					// caption from esData.
					cInner.changeViewData(gObjTrans, esData);
				}
			} else {
				// Leaving the scroll area hands the inner back to the pool, so only visible
				// entries hold one.
				releaseInnerObject(cInner);
				cInner = null;
			}
			stActive = st;
		}
	}

	Transform gObjTrans;			// ベースになるオブジェクトのトランスフォーム
	EventSelectButtonInner cInner	= null;	// リストに表示するオブジェクト
	byte stActive	= 0;				// 0:未定義 1:非アクティブ 2:アクティブ(スクロールで画面内に入ったら2にして表示をセットする)

	// 初期化完了時に呼ぶ処理
	void Awake()
	{
		gObjTrans = this.gameObject.transform;
		// getRootObject returns this same object, so the UIWidget and BoxCollider must both sit on
		// the button's own GameObject.
		GameObject goRoot = getRootObject();

		widgetBg	= goRoot.GetComponent<UIWidget>();
		colliderBg	= goRoot.GetComponent<BoxCollider>();

		widgetBg.width		= ListWidth;
		widgetBg.height		= ListHeight;
		widgetBg.depth		= 20;

		stActive	= (byte)0;
		fInit		= false;
	}

	// Update is called once per frame
	void Update()
	{
		// Until the banner coroutine finishes, the entry holds no inner and its collider keeps its
		// prefab state.
		if( fInit == false ) {
			return;
		}
		IsActive	= (isScreenOut(this) == false);
	}

	void OnDestroy()
	{
		// StopCoroutine with a string stops only coroutines that were started by name, which is
		// how initialize starts OnLoadBanner.
		StopCoroutine("OnLoadBanner");
		releaseInnerObject(cInner);
		cInner	= null;
	}

	/// <summary>
	/// These statics describe one scroll view at a time and are shared by every button;
	/// initializeCheckScreenOut overwrites them.
	/// </summary>
	private static float rootAdjust	= 1f;
	private static float scrollTopY;		// スクロールビュー上端の位置
	private static float scrollBottomY;		// スクロールビュー下端の位置
	private static int count;				// 作成した数

	// スクロールビューから画面枠の位置を事前に取得しておく
	public static void initializeCheckScreenOut(UIScrollView scroll)
	{
		if (scroll == null) {
			return;
		}

		// The scale converts screen pixels into UIRoot units, so the camera position can be
		// compared with the panel's view size.
		rootAdjust	= UIRoot.GetPixelSizeAdjustment(scroll.gameObject);
		UIPanel pa	= scroll.gameObject.GetComponent<UIPanel>();
		float sh	= pa.GetViewSize().y;

	    // The scroll object's screen position is treated as its vertical centre. For example, a
	    // centre y of 400 with a view height of 600 gives top 700 and bottom 100.
	    Vector3 sclPos	= UICamera.mainCamera.WorldToScreenPoint(scroll.gameObject.transform.position) * rootAdjust;
		scrollTopY		= sclPos.y + sh * 0.5f;
		scrollBottomY	= sclPos.y - sh * 0.5f;
	}

	// 画面外なら消す処理を Update() に追加
	private static bool isScreenOut(EventSelectButton btn)
	{
		// A null button counts as off screen, while a missing root object or camera counts as
		// visible.
		if (btn == null) {
			return true;
		}
		GameObject go	= btn.getRootObject();
		if (go == null) {
			return false;
		}
		if (UICamera.mainCamera == null) {
			return false;
		}

		Vector3 pos		= UICamera.mainCamera.WorldToScreenPoint(go.transform.position) * rootAdjust;
		float y			= pos.y;
		float h			= btn.widgetBg.height * 0.5f;

		// An entry is out only when it lies wholly beyond an edge. With top 700 and half height
		// 60, a centre of 761 is out and a centre of 760 is not.
		if (((y - h) > scrollTopY) ||
			((y + h) < scrollBottomY)) {
			return true;
		}

		return false;
	}

	public static void deleteObject(EventSelectButton btn)
	{
		if (btn == null) {
			return;
		}
		GameObject.Destroy(btn.getRootObject());
	}

	// ルートオブジェクトを取得する
	public GameObject getRootObject()
	{
		return this.gameObject;
	}

	// 初期化 (ブレークポイント配置用)
	private bool initialize(EventSelectData eData)
	{
		// Clearing fInit pauses Update until the new banner is ready, and setting stActive to 0
		// forces the next visibility result to refresh the inner.
		fInit		= false;
		esData		= eData;
		stActive	= (byte)0;

		StartCoroutine("OnLoadBanner");
		return true;
	}
	/// <summary>
	/// The sprite is stored on the data object, so a button that receives data whose banner has
	/// already loaded, for example through copy, skips the download.
	/// </summary>
	IEnumerator OnLoadBanner()
	{
		if(null == esData.sprBunner)
		{
			WorldMasterTableEntity worldMaster = esData.worldMaster;
			string FilePath = EventSelectButton.getEventSelectBannerFileName(esData);

			if(null != FilePath)
			{
				DownLoadImageData downloadImageData = null;

				if(null == worldMaster)
				{
					downloadImageData = ImageDownLoader.download(FilePath, "Banner/Event");
				}
				else
				{
					downloadImageData = ImageDownLoader.download(FilePath, "Banner/Event", worldMaster.DateUpdate);
				}

				if(null != downloadImageData)
				{
					// The loop waits one frame at a time with no limit, so the entry stays
					// uninitialised for as long as the download is unfinished.
					while(false == downloadImageData.IsFinish)
					{
						yield return null;
					}
					esData.SetBannerSprite(downloadImageData.convertSprite());				
				}
			}

		}

		// fInit is also set when there is no file name or no download object, so the entry still
		// appears and falls back to a caption.
		fInit = true;
	}

	/// <summary>
	/// Returns null for null data and for Weekly or PickUp entries without a world. An Event entry
	/// without a world falls back to banner 0. For example, Weekly with bannerId 3 gives
	/// "WeeklyBtnBanner3.png".
	/// </summary>
	public static string getEventSelectBannerFileName(EventSelectData esdata)
	{
		if(null == esdata)
		{
			return null;
		}

		string root = string.Empty;
		string path	= null;
		switch (esdata.eventType) {
		case EventSelectButton.EventType.EventType_Event:
			if(null != esdata.worldMaster)
			{
				path	= root + "EventBtnBanner"+esdata.bannerId.ToString()+".png";
			}
			else
			{
				path	= root + "EventBtnBanner0.png";
			}
			break;
		case EventSelectButton.EventType.EventType_Weelky:
			if(null != esdata.worldMaster)
			{
				path	= root + "WeeklyBtnBanner"+esdata.bannerId.ToString()+".png";
			}
			break;
		case EventSelectButton.EventType.EventType_PickUp:
			if(null != esdata.worldMaster)
			{
				path	= root + "PickupBtnBanner"+esdata.bannerId.ToString()+".png";
			}
			break;
		}
		return path;
	}
	
	// オブジェクト内容のコピー
	public void copy(EventSelectButton src)
	{
		if (src == null) {
			return;
		}
		clearView();

		initialize(src.esData);
	}

	//---------------

	// 未使用のオブジェクトを取得
	private static EventSelectButtonInner getFreeInnerObject()
	{
		// The pool lists are created lazily. Inners are taken from the front of the free list, and
		// a new one is created only when the list is empty.
		if (freeInners == null) {
			freeInners	= new List<EventSelectButtonInner>();
		}

		EventSelectButtonInner res	= null;
		if (freeInners.Count <= 0) {
			res	= EventSelectButtonInner.createInstance();
		} else {
			res	= freeInners[0];
			freeInners.RemoveAt(0);
		}

		if (useInners == null) {
			useInners	= new List<EventSelectButtonInner>();
		}
		useInners.Add(res);

		return res;
	}

	// 使用していたオブジェクトを開放
	private static void releaseInnerObject(EventSelectButtonInner inner)
	{
		if (inner == null) {
			return;
		}

		// After deleteInners has nulled the lists, released inners are neither pooled nor
		// reparented.
		if (useInners == null) {
			return;
		}
		if (freeInners == null) {
			return;
		}

		if (useInners.Contains(inner)) {
			useInners.Remove(inner);
			freeInners.Add(inner);
		}

		// The holder is inactive, so inners parked under it are hidden along with it.
		if (tempInnerParent == null) {
			GameObject go	= new GameObject("TempInnerParent");
			tempInnerParent	= go.transform;
			go.SetActive(false);
		}
		inner.changeParent(tempInnerParent);
	}
}
