/*
 * Runs the main deck screen, which pages through six decks tracked by ViewIndex (0–5, deck ids
 * 1–6). Start reads the equipped deck, clones the decks into the formation context, builds three
 * deck windows under Decks and fills the parameter labels. Update keeps the index dots in sync
 * with ViewIndex. SendIndex steps and wraps ViewIndex and recomputes the formation skill. PushBtn
 * opens card details for the tapped card and Click opens the attack info window. QuestStart locks
 * the buttons and waits for the start API before fading to the next scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Sugoroku.Api.Db.User;
using Sugoroku.Api.Db.Master;
using Sugoroku.Card;
using Sugoroku.Card.Formation;
using Sugoroku.Card.Formation.Widget;

public class MainDeckManager : MonoBehaviour {
	//ゲームオブジェクト
	private int ViewIndex;	//表示しているデッキのインデックス
	GameObject	Decks;			//親ゲームオブジェクト
	//ルーレット格納用の配列
	GameObject[] Roulette = new GameObject[3];

	GameObject window;
	MainDeckIndexBtn DeckIndex;
	bool isIndexInit;
	PositionSFormation pskl = new PositionSFormation();
	/// <summary>
	/// Static, so the chosen deck index is still readable after this object is gone; QuestStart
	/// writes it just before the scene change.
	/// </summary>
	public static int DeckIdx = 0;

	public void PushBtn() {

		SoundPlayer.playSoundSE(SoundDefine.SE.SE_MENU_KETTEI, true);

		CardApplicationController controller = GameObject.Find ("Card Application Controller").GetComponent<CardApplicationController> ();
		CardApplicationContext context = GameObject.Find ("Card Application Context").GetComponent<CardApplicationContext> ();
		CardApplicationService service = new CardApplicationService (context.MasterCardDictionary);
		// DeckDictionary is keyed by deck id, which is ViewIndex plus one, so index 0 reads deck
		// 1.
		DeckTableEntity deck = context.DeckDictionary[ViewIndex + 1];

		IList<UserCardTableEntity> userCardList = context.GetUserCardListInDeckAddingFriend (deck);

		// The card slot comes from the name of the button's grandparent: DeckChara3 gives
		// selectnum 3, and a name that doesn't reduce to a number makes int.Parse throw.
		int selectnum = int.Parse (Regex.Replace (UIButton.current.gameObject.transform.parent.parent.gameObject.name, "^DeckChara", string.Empty));

		UserCardTableEntity usercard = userCardList[selectnum];
		//フレンド0は初期が0なので初期化
		if (usercard.UniqueCardId == 0) {
			// Same friend-slot fill as in MainDeckCard.SetStatus, so the details show the friend's
			// card.
			usercard.Copy (FriendMenu.FriendData);
		}

		//cardIdからカード情報を獲得
		SingletonMonoBehaviour<CardApplicationController>.Instance.LoadCardDetail (usercard);
	}

	//------------------------------------------------------
	//こっから下は表示関連のメソッド
	//------------------------------------------------------
	//無効にしているスクロールを有効にする
	public void SendIndex(bool set) {
		// Example: set true at ViewIndex 5 gives 6, which wraps to 0; set false at 0 gives -1,
		// which wraps to 5.
		int sc = set ? 1 : -1;
		//インデックスの更新
		ViewIndex += sc;
		//5を超えたら0に戻す
		if (ViewIndex > 5) {
			ViewIndex = 0;
		} else if (ViewIndex < 0) {
			ViewIndex = 5;
		}

		CardApplicationContext context = GameObject.Find ("Card Application Context").GetComponent<CardApplicationContext> ();
		DeckTableEntity deck = context.DeckDictionary[ViewIndex + 1];
		// The formation skill is recomputed for the newly shown deck on every step.
		pskl.SetSkill (deck);

	}
	//グリッド内のルーレットを削除
	public void DestroyRoulettes() {
		//子を削除
		for (int i = 0; i < Decks.transform.childCount; i++) {
			// Destroy takes effect at the end of the frame, so childCount does not shrink during
			// the loop and every child is visited.
			Destroy (Decks.transform.GetChild (i).gameObject);
		}
	}


	//テクスチャを変更
	public void SetTexture() {
		//子要素を順番にチェック
		for (int i = 0; i < 3; i++) {
			int toggle = ViewIndex - 1 + i;
			if (toggle >= 6) {
				toggle -= 6;
			} else if (toggle < 0){
				toggle += 6; 
			}
		}
	}

	public void ChangeTexture(int num, GameObject g) {
		//子要素を順番にチェック
		int toggle = (ViewIndex - 1 + num);
		if (toggle >= 6) {
			toggle -= 6;
		} else if (toggle < 0){
			toggle += 6; 
		}
		g.name = "BaseWindow" + (toggle+1);
		for (int i = 0; i < g.transform.FindChild("parts").childCount; i++) {
			g.transform.FindChild("parts").GetChild(i).GetComponent<MainDeckCard>().SetStatus();
		}
	}

	public void ChangeTexture() {
		//子要素を順番にチェック
		for (int i = 0; i < Decks.transform.childCount; i++) {
			int toggle = (ViewIndex - 1 + i);
			if (toggle >= 6) {
				toggle -= 6;
			} else if (toggle < 0){
				toggle += 6; 
			}
		}
	}

	//ボタンを押したときの挙動を制限
	void BtnEnter()
	{
		window.GetComponent<PopupMenu>().WaitFinish();
	}

	void BtnClose()
	{
		BtnEnable (true);
		Destroy (window);
	}

	/// <summary>
	/// Toggles the start button, both arrows and footer touch together, and hides the sub header
	/// back button when flag is false; the null check covers a scene without a SubHeader instance.
	/// </summary>
	void BtnEnable(bool flag)
	{
		GameObject.Find("StartButton").GetComponent<UIButton>().isEnabled = flag;
		GameObject.Find("YazirushiL").GetComponent<UIButton>().isEnabled = flag;
		GameObject.Find("YazirushiR").GetComponent<UIButton>().isEnabled = flag;
		FooterConfig.IsEnableTouch = flag;
		if (SubHeader.Instance != null) {
			SubHeader.Instance.HideBackButton (!flag, true);
		}
	}

	public void Click(){
		SoundPlayer.playSoundSE(SoundDefine.SE.SE_MENU_KETTEI, true);

		AttackInfoWindow atackInfo = GameObject.Find ("AttackInfoWindow").GetComponent<AttackInfoWindow> ();
		atackInfo.SetDeckInfo (ViewIndex + 1);
		atackInfo.Open ();

		// Same lock as BtnEnable(false) except that the back button is left alone;
		// AttackInfoWindow_Deck.Close undoes it.
		GameObject.Find("StartButton").GetComponent<UIButton>().isEnabled = false;
		GameObject.Find("YazirushiL").GetComponent<UIButton>().isEnabled = false;
		GameObject.Find("YazirushiR").GetComponent<UIButton>().isEnabled = false;
		FooterConfig.IsEnableTouch = false;
	}
	//ルーレットの作成
	public void CreateRoulettes() {

		//ルーレットの生成場所を指定
		Transform parentTransform = Decks.transform;

		//カードの生成座標に関する情報
		float x = -(Screen.width + 277);
		// Windows are spaced by Screen.width + 277, starting one step to the left; on a 1280-wide
		// screen they sit at x -1557, 0 and 1557, and the middle one shows ViewIndex.
		float y = 40.5f;


		//カードを詳細表示するためのイベントを設定
		var delegateSet = new List<EventDelegate>();
		var eventSet    = new EventDelegate();
		eventSet.target = this;
		eventSet.methodName = "Click";
		delegateSet.Add(eventSet);

		//ルーレットを生成
		for (int i = 0; i < 3; i++) {
			// Slot i shows deck ViewIndex-1+i wrapped into 0..5, so with ViewIndex 0 the three
			// windows become BaseWindow6, BaseWindow1 and BaseWindow2.
			int toggle = ViewIndex - 1 + i;

			if (toggle >= 6) {
				toggle -= 6;
			} else if (toggle < 0){
				toggle += 6; 
			}

			//GameObject[] = lestに生成用のプレハブを代入
			Roulette[i] = (GameObject)Instantiate (Resources.Load ("Prefab/Card/BaseWindow2"));
			//オブジェクト名称を変更
			Roulette[i].name = "BaseWindow" + (toggle+1);
			//親子関係を構築
			Roulette[i].transform.parent = parentTransform;
			//親と同じスケールに調整
			Roulette[i].transform.localScale = new Vector3(1,1,1);
			//座標を画面サイズを考慮して調整
			Roulette[i].transform.localPosition = new Vector3(x,y,0);

			// Refreshes the card at child i of this window's parts, which is one card per window.
			Roulette[i].transform.FindChild("parts").GetChild(i).GetComponent<MainDeckCard>().SetStatus();
			//生成間隔を調整
			x += Screen.width + 277;
		}
	}

	IEnumerator StartApiFinish(){
		StartApiBroker api = GameObject.Find ("StartApiBroker").GetComponent<StartApiBroker> ();
		api.RequestRecoverGet ();
		// Polls each frame until the recover request has filled StartTable; the scene load starts
		// only after that.
		while (api.StartTable == null) {
			yield return null;
		}

		// シーン変更アニメーション設定
		SingletonMonoBehaviour<FadeManager>.Instance.finishevent = delegate() {
			UIRootUndestroy UIRoot = GameObject.Find("UI Root").GetComponent<UIRootUndestroy>();
			if(UIRoot != null) UIRoot.SetDraw(false);
		};
		SingletonMonoBehaviour<FadeManager>.Instance.LoadLevel("EnterProceed", ConstManager.FADE_INOUT_SPD);
	}
	
	public void QuestStart()
	{
		// ボタンを押止止めをする
		BtnEnable (false);


		//マニュアル用
		if (GlobalTutorial.IsTutorial)
		{
			MainQuestMenu.WorldId = 9001;
			MainQuestMenu.CategoryId = 0;
			MainQuestMenu.WorldIndex = -1;
			// The tutorial runs a fixed world, using stage 1 at progress 50 and stage 0 otherwise.
			if (GlobalTutorial.Progress == 50) {
				MainQuestMenu.StageIndex = 1;
			} else {
				MainQuestMenu.StageIndex = 0;
			}
		}

		DeckIdx = ViewIndex;
		// UIButton.current is the button that raised this call, so disabling it blocks a second
		// press while the coroutine waits.
		UIButton.current.isEnabled = false;
		StartCoroutine (StartApiFinish ());
	}
	
	// Use this for initialization
	void	Start ()
	{
		CardApplicationContext context = GameObject.Find ("Card Application Context").GetComponent<CardApplicationContext> ();
		//装備デッキインデックスを変数に格納
		ViewIndex = context.MainDeckId - 1;
		
		context.DestroyOtherContext (CardServices.FORMATION);
		
		CardFormationContext formationContext = SingletonMonoBehaviour<CardFormationContext>.Instance;
		if (formationContext == null) {
			// Adds the formation context to the card context's object when no singleton exists
			// yet, so that CloneDeck and the later GetDeck calls have one.
			formationContext = context.gameObject.AddComponent<CardFormationContext>();
		}
		
		formationContext.CloneDeck (context.DeckDictionary, context.MainDeckId);
		
		DeckTableEntity deck = context.DeckDictionary[context.MainDeckId];
		pskl.SetSkill (deck);

		// Decks and DeckIndex must be set before CreateRoulettes and Update use them.
		Decks = GameObject.Find ("UI Root/layout/Decks");
		//ゲームオブジェクトを格納
		DeckIndex = GameObject.Find ("UI Root/indexOf").GetComponent<MainDeckIndexBtn> ();
		//ルーレットを生成
		CreateRoulettes();

		//パラメータを格納している部分で設定を行う
		GameObject.Find("MainDeckManager").GetComponent<MainDeckManager>().SetParameterLabel();

		// SubHeaderのBackButtonに遷移先を設定
		SubHeaderBackButton backButton = GameObject.Find("UI Root/SubHeader/Back Button").GetComponent<SubHeaderBackButton>();
		backButton.setBackScene("main_nml_member");

		//マニュアル用
		if (GlobalTutorial.IsTutorial)
		{
			SubHeader subHeader = GameObject.Find("UI Root/SubHeader").GetComponent<SubHeader>();
			subHeader.HideBackButton (true, false);
			AdvCreate adv = gameObject.GetComponent<AdvCreate> ();
			adv.Create ();
			adv.SetParam ("FriendSelect_01.txt","");
			GameObject.Find("UI Root").GetComponent<UIRootUndestroy>().SetCollider(false);
			// When the tutorial text finishes, CreateYubi adds a pointer at the start button.
			adv.finishevent = CreateYubi;
		}

	}

	void CreateYubi()
	{
		GameObject.Find("UI Root").GetComponent<UIRootUndestroy>().SetCollider(false);
		// Turns the UI Root collider off again and places a pointer 120 units above the start
		// button's label.
		GameObject demo = CommonYubi.Create (GameObject.Find ("StartButton").transform.FindChild ("Label"), new Vector3 (0f, 120f, 0f), true, 100);
	}


	//デッキの情報からパラメータを設定する
	public void SetParameterLabel(){
		
		CardApplicationContext context = GameObject.Find ("Card Application Context").GetComponent<CardApplicationContext> ();
		CardFormationContext formationContext = SingletonMonoBehaviour<CardFormationContext>.Instance;
		
		// Reads the deck from the formation clone made in Start, keyed by the sbyte deck id
		// ViewIndex+1.
		DeckTableEntity deck = formationContext.GetDeck ((sbyte)(ViewIndex + 1));
		CardApplicationService service = new CardApplicationService (context.MasterCardDictionary);
		//選択中のデッキからカードのリストを作る
		IList<UserCardTableEntity> userCardList = context.GetUserCardListInDeck (deck);

		//リーダーカードの取得
		UserCardTableEntity usercard = userCardList [4];
		//コストのlabelの取得
		CurrentCostLabel costlabel = GameObject.Find ("Cost Panel/Current Label").GetComponent<CurrentCostLabel> ();
		costlabel.SetCost ((sbyte)(ViewIndex + 1));
		
		//hpのラベルを取得
		HpLabel hplabel = GameObject.Find ("Hp Panel/Value Label").GetComponent<HpLabel> ();
		hplabel.SetHp ((sbyte)(ViewIndex + 1));
		
		//リーダースキルのスキルを取得
		string name = CardFormationController.GetSkillName (usercard, SkillTableEntity.CATEGORY.LEADER);
		GameObject.Find ("LeaderSkill").transform.FindChild ("SkillText").GetComponent<UILabel> ().text = name;

		//フレンドが発動しているスキルを取得
		string flname = CardFormationController.GetSkillName (FriendMenu.FriendData, SkillTableEntity.CATEGORY.LEADER);
		//フレンドでない場合は
		if (!FriendMenu.FriendData.isFriend) {
			GameObject.Find ("FriendSkill").transform.FindChild ("SkillText").GetComponent<UILabel> ().text = "フレンドではないため、発動しません";
		} else {
			GameObject.Find ("FriendSkill").transform.FindChild ("SkillText").GetComponent<UILabel> ().text = flname;
		}
	}

	//デックデータからスキルを設定する
	public void SetSkill(){

		//コンボボタンの取得
		ComboButton comb = GameObject.Find ("Combo Button").GetComponent<ComboButton> ();
		comb.SetFormationSkill ((sbyte)(ViewIndex + 1));

		//フォーカスボタンの取得
		ParallelButton btnpr = GameObject.Find ("Parallel Button").GetComponent<ParallelButton> ();
		btnpr.SetFormationSkill ((sbyte)(ViewIndex + 1));
	}

	// Update is called once per frame
	void Update () {

		if (DeckIndex != null) {
			// Runs every frame so the dots follow ViewIndex after any SendIndex call; DeckIndex
			// stays null until Start finds the indicator.
			DeckIndex.SetIndex (ViewIndex);
		}

		//マニュアル用
		if (GlobalTutorial.IsTutorial)
		{
			// Re-applied every frame during the tutorial, so footer touch stays off even if other
			// code turns it back on.
			FooterConfig.IsEnableTouch = false;
		}

	}
}
