/*
 * Drives the main page scene: Awake hides the present button, the friend and mail badges and the
 * event button, then the Start coroutine runs a fixed chain of server requests, polling each one
 * every frame until it reports done before starting the next. Login bonus results arrive through
 * OnLoginBonusCheckReceived and OnLoginBonusListReceived, and the bonus windows then chain through
 * OnLoginBonusOKClicked until the info window and present adventure open. During the tutorial, the
 * status fetched first decides which adventure runs and which footer button gets a pointer and a
 * rewired click. The chain ends by re-enabling UI Root and deactivating Mask.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Sugoroku.Api.Login;
using Sugoroku.Api.Friend;
using Sugoroku.Api.Mail;
using Sugoroku.Api.Data;
using Sugoroku.Api.Db.Master;

public class MainManager : MonoBehaviour {
	// ログインボーナス
	private GameObject goLoginBonus;
	/// <summary>
	/// Set by the matching Open*LoginBonus method, so OnLoginBonusOKClicked knows which window just
	/// closed and what may come next.
	/// </summary>
	private bool isNewLoginBonus = false;
	private bool isNormalLoginBonus = false;
	private bool isEventLoginBonus = false;
	/// <summary>
	/// Keys of the check strategy's eventDay, filled in OnLoginBonusCheckReceived; eventPos is the
	/// index of the next entry to show and only grows.
	/// </summary>
	private List<int> eventBonusList;
	private int eventPos;

	// プレゼントボタン
	private GameObject goPresentBox;
	private UILabel cPresentCount;
	private bool isPresentBoxCheck = false;

	// フレンド受付
	private GameObject BadgeFriendCount;
	private UILabel cFriendCount;
	private FriendApiBroker friendApiBroker;
	private IAcceptFriendListStrategy friendRequest;

	private MailApiBroker mailApiBroker;
	private GameObject BadgeMailCount;
	private UILabel cMailCount;

	// Event
	private GameObject goEventButton;
	private UIButton cEventButton;

	private TutoApiBroker tutoapi;

	/// <summary>
	/// Objects are found by hierarchy path under UI Root, so renaming or moving one makes
	/// transform.Find return null and the following .gameObject or GetComponent call throws.
	/// </summary>
	void Awake() {
		// プレゼントボタン(右下)初期化　プレゼントボタン開放前は非アクティブで隠しておく
		goPresentBox = GameObject.Find("UI Root").transform.Find("PresentButton").gameObject;
		cPresentCount = goPresentBox.transform.Find("Badge/Value").GetComponent<UILabel>();
		goPresentBox.SetActive(false);

		// バッジ初期化
		BadgeFriendCount = GameObject.Find("UI Root").transform.Find("UnDestroyObjects/MainFooter/Base/Friend/Badge").gameObject;
		cFriendCount = BadgeFriendCount.transform.Find("Value").GetComponent<UILabel>();
		// Badges start with alpha 0 and inactive; Start sets alpha 255 and activates them only
		// when the fetched count is positive.
		BadgeFriendCount.gameObject.GetComponent<UI2DSprite>().alpha = 0;
		BadgeFriendCount.SetActive(false);

		BadgeMailCount = GameObject.Find("UI Root").transform.Find("UnDestroyObjects/MainFooter/Base/Option/Badge").gameObject;
		cMailCount = BadgeMailCount.transform.Find("Value").GetComponent<UILabel>();
		BadgeMailCount.gameObject.GetComponent<UI2DSprite>().alpha = 0;
		BadgeMailCount.SetActive(false);

		// Event管理
		goEventButton = GameObject.Find("UI Root").transform.Find("EventButton").gameObject;
		if (goEventButton != null) {
			cEventButton = goEventButton.GetComponent<UIButton>();
			if (cEventButton != null) {
				// Stays disabled until the event info request in Start completes, where it is
				// enabled again.
				cEventButton.isEnabled = false;
			}
			goEventButton.SetActive(false);
		}

		// ワールド位置初期化
		MainQuestMenu.InitSelectWorldData();
	}
	
	void ButtonOffChara() {
		CardMenuManager.ButtonOff("Chara");
	}
	
	/// <summary>
	/// Static, so it keeps its value across scene reloads: the forced adventure at tutorial status
	/// 50 is started at most once per run.
	/// </summary>
	private static bool ForceReadFlg = false;
	/// <summary>
	/// Each step starts a request and yields one frame at a time until its finish flag or count
	/// changes; none of the waits has a timeout, so a step that never completes stops the chain
	/// before the mask is removed.
	/// </summary>
	IEnumerator Start() {
		SoundPlayer.playSoundBGM(SoundDefine.BGM.BGM_MYPAGE, true);

		UIRootUndestroy ud = GameObject.Find("UI Root").GetComponent<UIRootUndestroy>();
		if (ud != null) {
			GameObject.Find("UI Root").GetComponent<UIRootUndestroy>().SetCollider(false);
			GameObject.Find("UI Root").GetComponent<UIRootUndestroy>().SetDraw(false);
		}

		// Status is fetched first because later branches read tutoapi.TutoTable.Status; outside
		// the tutorial tutoapi stays null, which PresentAdvCreate checks for.
		if (GlobalTutorial.IsTutorial) {
			tutoapi = GameObject.Find("TutoApiBroker").GetComponent<TutoApiBroker>();
			tutoapi.RequestStatus();
			while (tutoapi.IsStatusFinish == false) {
				yield return null;
			}
		}
		
		// Information処理　インストール直後はGetInfoをさせないため処理しない
		if (InfoApiBroker.isNoInfo()) {
			InfoApiBroker.Instance.connection();
			while (InfoApiBroker.Instance.isConnect() == true) {
				yield return null;
			}
			InfoApiBroker.deleteInstance();
		}

		Debug.Log("request login bonus check...");
		// Broker and strategy are added to this GameObject so the login bonus callbacks can fetch
		// them back with GetComponent; the check runs while the stage icons are being built.
		LoginBonusApiBroker loginBonusApiBroker = gameObject.AddComponent<LoginBonusApiBroker>();
		ILoginBonusCheckStrategy strategy = gameObject.AddComponent<LoginBonusCheckStrategy>();
		loginBonusApiBroker.RequestLoginBonusCheck(strategy);

		// ステージアイコンなどを作る
		StartCoroutine(gameObject.GetComponent<MainStageOpen>().MakeObjects());
		while (MainStageOpen.IsLoadEnd == false) {
			yield return null;
		}

		// ログインボーナス通信完了まで待つ
		while (loginBonusApiBroker.IsFinish == false) {
			yield return null;
		}

		// イベント情報
		EventApiBroker.Instance.connection(true);
		while (EventApiBroker.Instance.isConnect() == true) {
			yield return null;
		}

		// 流れるテキスト取得
		MarqueeManager.Instance.requestMarqueeText();

		if (cEventButton != null) {
			cEventButton.isEnabled = true;
		}

		// プレゼント数のチェック
		PresentCountStrategy.connectPresentCount();
		// waitConnectPresentCount returns -1 while the request is pending; the count is read again
		// further down.
		while (PresentCountStrategy.waitConnectPresentCount() == -1) {
			yield return null;
		}

		// フレンド申請受付
		GameObject badgeFriend = new GameObject();
		friendApiBroker = badgeFriend.AddComponent<FriendApiBroker>();
		friendRequest = gameObject.AddComponent<Sugoroku.Friend.AcceptFriendListStrategy>();
		friendApiBroker.RequestAcceptFriendList(friendRequest, 0);
		while (friendApiBroker.GetCountAcceptFriend == -1) {
			yield return null;
		}
		if (0 < friendApiBroker.GetCountAcceptFriend) {
			BadgeFriendCount.SetActive(true);
			// Counts above 50 show as "50+": 51 gives "50+", 50 gives "50".
			if (50 < friendApiBroker.GetCountAcceptFriend) {
				cFriendCount.text = "50+";
			} else {
				cFriendCount.text = friendApiBroker.GetCountAcceptFriend.ToString();				
			}
			BadgeFriendCount.gameObject.GetComponent<UI2DSprite>().alpha = 255;
		}

		// メール受付
		GameObject badgeMail = new GameObject();
		mailApiBroker = badgeMail.AddComponent<MailApiBroker>();
		IMailListStrategy mailcountStrategy = badgeMail.AddComponent<MailListStrategy>();
		// Preset to -1 so the loop below can tell a pending reply from a real count of 0.
		mailcountStrategy.CountMail = -1;
		mailApiBroker.RequestMailList(mailcountStrategy, 1);
		while (mailcountStrategy.CountMail == -1) {
			yield return null;
		}
		if (0 < mailcountStrategy.CountMail) {
			BadgeMailCount.SetActive(true);
			if (50 < mailcountStrategy.CountMail) {
				cMailCount.text = "50+";
			} else {
				cMailCount.text = mailcountStrategy.CountMail.ToString();				
			}
			BadgeMailCount.gameObject.GetComponent<UI2DSprite>().alpha = 255;
		}

		// ステージ情報再取得
		DataApiBroker.Instance.RequestDataConfig(null);
		while (DataApiBroker.IsDataConfigFinish == false) {
			yield return null;
		}

		int precount = PresentCountStrategy.waitConnectPresentCount();

		//あいであのチュートリアルフラグ明示化
		string isTutorialInst = PreviewLabs.PlayerPrefs.GetString("tutorialInst");
		// Writes "true" only when nothing is stored, so an existing value is kept.
		if(isTutorialInst == null || isTutorialInst.Length == 0) {
			PreviewLabs.PlayerPrefs.SetString("tutorialInst", "true");
			PreviewLabs.PlayerPrefs.Flush();
		}

		// Status 20 starts the gacha adventure, 30 the deck one, and 50 the forced card-growing
		// one once per run; these start before UI Root is re-enabled below.
		if(GlobalTutorial.IsTutorial) {
			if(tutoapi.TutoTable.Status == 20) {
				GachaAdvCreate();
			}
			else if(tutoapi.TutoTable.Status == 30) {
				DeckAdvCreate();
			}
			else if(tutoapi.TutoTable.Status == 50 && ForceReadFlg == false) {
				ForceReadFlg = true;
				ForceAdvCreate();
			}
		}

		if (ud != null) {
			GameObject.Find("UI Root").GetComponent<UIRootUndestroy>().SetCollider(true);
			GameObject.Find("UI Root").GetComponent<UIRootUndestroy>().SetDraw(true);
		}

		// プレゼント数が0個より多ければ、右下にプレゼントボタンを表示
		if (1 <= precount) {
			cPresentCount.text = PresentCountStrategy.waitConnectPresentCount().ToString();
			goPresentBox.SetActive(true);
		}

		if (goEventButton != null) {
			goEventButton.SetActive(true);
		}
		
		// チュートリアル時の処理
		// カード管理ボタンを押させる
		if(GlobalTutorial.IsTutorial) {
			if(tutoapi.TutoTable.Status == 40) {
				ButtonOffChara();
			}
			else if(tutoapi.TutoTable.Status == 50) {
				GameObject gacha = GameObject.Find("Gacha");
				UIButton ur = gacha.GetComponent<UIButton>();
				ur.onClick = SetDelegate(GameObject.Find("MainFooter").GetComponent<FooterConfig>(), "FooterClick");
			}
		}

		// GameObject.Find only finds active objects, so Mask must still be active when this line
		// runs.
		GameObject.Find("Mask").SetActive(false);

		yield return null;
	}
	
	void Update () {
	}

	// ログインボーナスの取得
	public void OnLoginBonusCheckReceived() {
		LoginBonusCheckStrategy strategy = gameObject.GetComponent<LoginBonusCheckStrategy>();
		if (strategy.isLogin == 1) {
			// ログインボーナス表示
			Debug.Log("request login bonus list...");
			LoginBonusApiBroker loginBonusApiBroker = gameObject.GetComponent<LoginBonusApiBroker>();
			ILoginBonusListStrategy listStrategy = gameObject.AddComponent<LoginBonusListStrategy>();
			loginBonusApiBroker.RequestLoginBonusList(listStrategy);
			
			// EventでLoginした日付リストを作成しておく
			eventBonusList = new List<int>();
			if (strategy.eventDay != null) {
				// Event windows open in the order eventDay.Keys yields its keys.
				foreach (int count in strategy.eventDay.Keys) {
					eventBonusList.Add(count);
				}
			}
		} else {
			OpenInfoWindow();
			PresentAdvCreate();
		}
		// 終了
		gameObject.GetComponent<LoginBonusApiBroker>().IsFinish = true;
	}
	
	/// <summary>
	/// Opens only the first window, choosing new-commer, then normal, then event; later ones are
	/// opened from OnLoginBonusOKClicked. eventBonusList was filled in OnLoginBonusCheckReceived
	/// before the list request was sent.
	/// </summary>
	public void OnLoginBonusListReceived() {
		LoginBonusCheckStrategy check = gameObject.GetComponent<LoginBonusCheckStrategy>();
		LoginBonusListStrategy list = gameObject.GetComponent<LoginBonusListStrategy>();
		if ( 0 < check.firstDay ) {
			OpenNewLoginBonus();
		} else if ( 0 < check.normalDay ) {
			OpenNormalLoginBonus();
		} else if (eventPos < eventBonusList.Count) {
			OpenEventLoginBonus();
		}
	}

	//プレゼント配布アドベンチャー作成
	private void PresentAdvCreate() {

		// Runs only at tutorial status 10; the null check covers play outside the tutorial, where
		// tutoapi is never assigned.
		if(tutoapi == null || tutoapi.TutoTable.Status != 10) {
			return;
		}

		AdvCreate adv = gameObject.AddComponent<AdvCreate>();
		adv.Create();
		adv.SetParam("item_00.txt" , string.Empty);
		adv.finishevent = CreateYubi;

		//見たフラグ
		BitFlag.Set(ref SingletonMonoBehaviour<AppSave>.Instance.appsave.TipsViewFlg , (int)TipsIndexManager.eTip.item_00);
		SingletonMonoBehaviour<AppSave>.Instance.Write();
	}

	//ガチャ用アドベンチャー作成
	private void GachaAdvCreate() {
		// Repeats the caller's status check so the method is harmless if called at another status.
		if(tutoapi.TutoTable.Status != 20) {
			return;
		}

		AdvCreate adv = gameObject.AddComponent<AdvCreate>();
		adv.Create();
		adv.SetParam("item_01.txt" , string.Empty);
		adv.finishevent = CreateYubiGacha;

		//見たフラグ
		BitFlag.Set(ref SingletonMonoBehaviour<AppSave>.Instance.appsave.TipsViewFlg , (int)TipsIndexManager.eTip.item_01);
		SingletonMonoBehaviour<AppSave>.Instance.Write();
	}

	//デッキ用アドベンチャー作成
	private void DeckAdvCreate() {
		if(tutoapi.TutoTable.Status != 30) {
			return;
		}

		AdvCreate adv = gameObject.AddComponent<AdvCreate>();
		adv.Create();
		adv.SetParam("gacha_00.txt" , string.Empty);
		adv.finishevent = CreateYubiDeck;

		//見たフラグ
		BitFlag.Set(ref SingletonMonoBehaviour<AppSave>.Instance.appsave.TipsViewFlg , (int)TipsIndexManager.eTip.gacha_00);
		SingletonMonoBehaviour<AppSave>.Instance.Write();
	}

	/// <summary>
	/// Works in two passes: without the CardGrowing_02 bit it shows CardGrowing_03 and sets that
	/// bit; ForceAdvEnd then finds CardGrowing_04 unset and calls this again, which shows
	/// CardGrowing_04 and sets its bit, ending the loop.
	/// </summary>
	private void ForceAdvCreate() {
		AdvCreate adv = gameObject.AddComponent<AdvCreate>();
		adv.Create();

		if(BitFlag.Get(SingletonMonoBehaviour<AppSave>.Instance.appsave.TipsViewFlg , (int)TipsIndexManager.eTip.CardGrowing_02))	{
			adv.SetParam("CardGrowing_04.txt" , string.Empty);
			BitFlag.Set(ref SingletonMonoBehaviour<AppSave>.Instance.appsave.TipsViewFlg , (int)TipsIndexManager.eTip.CardGrowing_04);
		}
		else {
			adv.SetParam("CardGrowing_03.txt" , string.Empty);
			BitFlag.Set(ref SingletonMonoBehaviour<AppSave>.Instance.appsave.TipsViewFlg , (int)TipsIndexManager.eTip.CardGrowing_02);
		}

		adv.finishevent = ForceAdvEnd;
		SingletonMonoBehaviour<AppSave>.Instance.Write();
	}

	// ログインボーナス画面のOKボタンが押された
	public void OnLoginBonusOKClicked() {
		Debug.Log(" >>> OnLoginBonusOKClicked");
		Destroy(goLoginBonus);
		LoginBonusCheckStrategy check = gameObject.GetComponent<LoginBonusCheckStrategy>();
		LoginBonusListStrategy list = gameObject.GetComponent<LoginBonusListStrategy>();
		if (isNewLoginBonus == true) {
			isNewLoginBonus = false;
			if (0 < check.normalDay) {
				OpenNormalLoginBonus();
			} else if (eventPos < eventBonusList.Count) {
				OpenEventLoginBonus();
			}
			else {
				OpenInfoWindow();
				PresentAdvCreate();
			}
		} else if (isNormalLoginBonus == true) {
			isNormalLoginBonus = false;
			if (eventPos < eventBonusList.Count) {
				OpenEventLoginBonus();
			}
			else {
				OpenInfoWindow();
				PresentAdvCreate();
			}
		} else if (isEventLoginBonus == true) {
			// isEventLoginBonus is true only while an event day remains, so this branch has an
			// entry to show.
			OpenEventLoginBonus();
		} else {
			OpenInfoWindow();
			PresentAdvCreate();
		}
	}

	private void OpenNewLoginBonus() {
		LoginBonusCheckStrategy check = gameObject.GetComponent<LoginBonusCheckStrategy>();
		LoginBonusListStrategy list = gameObject.GetComponent<LoginBonusListStrategy>();
		// ログインボーナス画面表示
		goLoginBonus = LoginBonus.createInstance();
		LoginBonus lb = goLoginBonus.GetComponent<LoginBonus>();
		lb.SetCallbackObject(gameObject);
		lb.SetBonusType( LoginBonus.BONUS_TYPE.NEW_COMMER, 0 );
		lb.SetRewardItem( list.newRewards, check.firstDay );
		lb.Open();
		isNewLoginBonus = true;
	}
	private void OpenNormalLoginBonus() {
		LoginBonusCheckStrategy check = gameObject.GetComponent<LoginBonusCheckStrategy>();
		LoginBonusListStrategy list = gameObject.GetComponent<LoginBonusListStrategy>();
		// ログインボーナス画面表示
		goLoginBonus = LoginBonus.createInstance();
		LoginBonus lb = goLoginBonus.GetComponent<LoginBonus>();
		lb.SetCallbackObject(gameObject);
		lb.SetBonusType( LoginBonus.BONUS_TYPE.NORMAL, 0 );
		lb.SetRewardItem( list.normalRewards, check.normalDay );
		lb.Open();
		isNormalLoginBonus = true;
	}
	private void OpenEventLoginBonus() {
		LoginBonusCheckStrategy check = gameObject.GetComponent<LoginBonusCheckStrategy>();
		LoginBonusListStrategy list = gameObject.GetComponent<LoginBonusListStrategy>();
		// Reads the current entry, then advances eventPos and sets isEventLoginBonus to whether
		// another day remains.
		int day = eventBonusList[eventPos];
		// ログインボーナス画面表示
		goLoginBonus = LoginBonus.createInstance();
		LoginBonus lb = goLoginBonus.GetComponent<LoginBonus>();
		lb.SetCallbackObject(gameObject);
		lb.SetBonusType( LoginBonus.BONUS_TYPE.EVENT, day );
		// eventRewards and eventDay are both indexed by the same day key.
		lb.SetRewardItem( list.eventRewards[day], check.eventDay[day] );
		lb.Open();
		++eventPos;
		if (eventPos < eventBonusList.Count) {
			isEventLoginBonus = true;
		} else {
			isEventLoginBonus = false;
		}
	}

	public void OnEventButtonClicked() {
		SoundPlayer.playSoundSE(SoundDefine.SE.SE_BUTTON, true);
		EventSelect eventSelect = EventSelect.createInstance();
	}

	// プレゼントボタンを押した場合
	public void OnPresentBoxButtonClicked() {
		SoundPlayer.playSoundSE(SoundDefine.SE.SE_BUTTON, true);
		SingletonMonoBehaviour<FadeManager>.Instance.LoadLevel( "PresentBox", ConstManager.FADE_INOUT_SPD );
	}

	//指生成関数
	void CreateYubi() {
		if(tutoapi.TutoTable.Status == 10) {
			CardMenuManager.ButtonOff("PresentButton");
		}

		if(GameObject.Find("PresentButton") != null) {
			GameObject Yubi = CommonYubi.Create(GameObject.Find("PresentButton").transform , new Vector3(120f , 55f , 0) , true , 100);
		}
	}

	/// <summary>
	/// Builds a one-entry click list calling the named method on Mono; assigning it to onClick
	/// replaces every existing handler.
	/// </summary>
	List<EventDelegate> SetDelegate(MonoBehaviour Mono , string Name) {
		List<EventDelegate> del = new List<EventDelegate>();
		EventDelegate ev = new EventDelegate();
		ev.target = Mono;
		ev.methodName = Name;
		del.Add(ev);

		return del;
	}

	/// <summary>
	/// Wired by CreateYubiGacha; during the tutorial it returns early unless the status is 20,
	/// otherwise it asks GacApiBroker for the tutorial result and removes the pointer.
	/// </summary>
	void GachaClick() {
		if(tutoapi.TutoTable.Status != 20 && GlobalTutorial.IsTutorial){
			return;	
		}

		GameObject gacapi = GameObject.Find("GacApiBroker");
		gacapi.GetComponent<GacApiBroker>().TutoRequestResultGet();
		Destroy(GameObject.Find("CommonYubi"));
	}

	void CharaClick() {
		Destroy(GameObject.Find("CommonYubi"));
	}

	void CreateYubiGacha() {
		if(tutoapi.TutoTable.Status == 20) {
			CardMenuManager.ButtonOff("Gacha");
		}

		if(GameObject.Find("Gacha") != null) {
			GameObject obj = GameObject.Find("Gacha");
			GameObject Yubi = CommonYubi.Create(obj.transform , new Vector3(50f , 114f , 0) , true , 100);
			Yubi.name = "CommonYubi";
			// Created here so GachaClick can find it by name.
			GameObject ApiBroker = new GameObject("GacApiBroker" , typeof(GacApiBroker));
			obj.GetComponent<UIButton>().onClick = SetDelegate(this , "GachaClick");
		}
	}

	/// <summary>
	/// CharaClick is appended rather than assigned, so the Chara button keeps its existing handlers
	/// and also destroys the pointer.
	/// </summary>
	void CreateYubiDeck() {
		if(tutoapi.TutoTable.Status == 30) {
			CardMenuManager.ButtonOff("Chara");
		}

		if(GameObject.Find("Chara") != null) {
			GameObject obj = GameObject.Find("Chara");
			GameObject Yubi = CommonYubi.Create(obj.transform , new Vector3(50f , 114f , 0) , true , 100);
			Yubi.name ="CommonYubi";

			EventDelegate ed = new EventDelegate();
			ed.target = this;
			ed.methodName = "CharaClick";
			obj.GetComponent<UIButton>().onClick.Add(ed);

		}
	}

	/// <summary>
	/// Finish callback of ForceAdvCreate; calls it a second time only while the CardGrowing_04 bit
	/// is still unset.
	/// </summary>
	void ForceAdvEnd() {
		if(BitFlag.Get(SingletonMonoBehaviour<AppSave>.Instance.appsave.TipsViewFlg , (int)TipsIndexManager.eTip.CardGrowing_04) == false) {
			ForceAdvCreate();
		}
	}

	/// <summary>
	/// When openInfoWindow returns false the version check runs at once; otherwise it runs from
	/// OnCloseInfoWindow.
	/// </summary>
	private void OpenInfoWindow() {
		if(InfoApiBroker.openInfoWindow(null , 100 , gameObject , "OnCloseInfoWindow") == false) {
			AppVersionChecker.isConfirme();
		}
	}

	/// <summary>
	/// Called by name as the info window closes, as registered in OpenInfoWindow.
	/// </summary>
	private void OnCloseInfoWindow() {
		Destroy(PopupWebView.Instance);
		AppVersionChecker.isConfirme();

		if(GlobalTutorial.IsTutorial && tutoapi.TutoTable.Status == 40) {
			ButtonOffChara();
		}
	}
}
