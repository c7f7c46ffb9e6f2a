//**************************************************
// クラス定義
//**************************************************
/// <summary>
/// カード一覧を管理するクラス
/// </summary>
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using Sugoroku.Api.Data;
using Sugoroku.Api.Db.User;
using Sugoroku.Api.Db.Master;
using Sugoroku.Card;
using Sugoroku.Card.List;
using Sugoroku.Card.Widget;
using Sugoroku;
/// <summary>
/// Drives the card-list screen's tutorial steps. Start picks a step from GlobalTutorial.Progress.
/// CreateYubi or CreateYubiForce then places a CommonYubi pointer on one card button and hooks a
/// click handler by method name. The ButtonClick handlers move the pointer on to the next button.
/// Each handler removes the pointer named CommonYubi and leaves any pointer named CommonYubi2 in
/// place.
/// </summary>
public class CardListManager : MonoBehaviour
{
	private TutoApiBroker tutoapi;
	/// <summary>
	/// Card button found by CreateYubi or CreateYubiForce. ButtonClick2 disables its UIButton, so
	/// this must be assigned before that handler runs.
	/// </summary>
	GameObject CardObject;

	//みじん切り用のやつ
	void ButtonClick(){
		// Removes only the pointer named CommonYubi; a CommonYubi2 pointer stays on screen.
		Destroy(GameObject.Find("CommonYubi"));
	}
	/// <summary>
	/// Click handler hooked by CreateYubiForce. It removes the card's pointer and disables that
	/// card's button so it can't be pressed again. It then points at the Execute Button with a new
	/// pointer.
	/// </summary>
	void ButtonClick2(){
		Destroy(GameObject.Find("CommonYubi"));
		CardObject.GetComponent<UIButton>().isEnabled = false;
		GameObject executeButton = GameObject.Find("Execute Button"); 
		GameObject obj = CommonYubi.Create(executeButton.transform, new Vector3(50.0f,114.0f,0.0f), true, 100); // 生成
		// Named CommonYubi2 so that the Destroy calls in these handlers, which look up CommonYubi,
		// don't remove it.
		obj.name = "CommonYubi2";
	}

	/// <summary>
	/// Waits for the Positive Button to appear, checking once per frame, then attaches a
	/// CommonYubi2 pointer to it. GameObject.Find returns only active objects, so the button must
	/// be active to be found. If it never appears, polling goes on until this behaviour's
	/// coroutines stop.
	/// </summary>
	private IEnumerator PositiveButtonSearch()
	{

		while(true){
			if(GameObject.Find("Positive Button") != null){
				break;
			}
			yield return null;
		}

		// Looked up again after the loop, because the object found in the loop's check is not
		// kept.
		GameObject baseobj = GameObject.Find("Positive Button");
		GameObject obj = CommonYubi.Create(baseobj.transform, new Vector3(50.0f,114.0f,0.0f), true, 50000); // 生成
		obj.name = "CommonYubi2";
	}

	/// <summary>
	/// Click handler hooked by CreateYubi. The Positive Button may not exist yet when the card is
	/// clicked, so it is polled for rather than looked up once.
	/// </summary>
	void ButtonClick3(){
		Destroy(GameObject.Find("CommonYubi"));
		StartCoroutine(PositiveButtonSearch());

	}

	//育成強化時の処理
	void CreateYubi(){

		// Finds the first owned card with rarity R and points at its button. Positions run from 1
		// to GetUserCardCount(), so with 5 cards the loop asks for positions 1 to 5. The card at
		// position 3 maps to the object named Card Button3. If no card is R, no pointer or handler
		// is added.
		CardApplicationController cardApplicationController = GameObject.Find("Card Application Controller").GetComponent<CardApplicationController>();

		CardListController cardListController = SingletonMonoBehaviour<CardListController>.Instance;
		CardApplicationContext cardApplicationContext = GameObject.Find("Card Application Context").GetComponent<CardApplicationContext>();
		// Built from the master card dictionary so that each user card's rarity can be resolved.
		CardApplicationService cardApplicationService = new CardApplicationService(cardApplicationContext.MasterCardDictionary);
		for (int i = 0; i < cardApplicationContext.GetUserCardCount(); i++) {

			int position= i+1;
			UserCardTableEntity userCard = cardListController.GetUserCardByPosition(position);
			int rarity = cardApplicationService.GetRarity(userCard);

			if(rarity == Sugoroku.Card.Rarity.CardRarity.RARITY_R){
				GameObject Thiscard = GameObject.Find("Card Button"+position);
				CardObject = Thiscard;
				CardMenuManager.ButtonOff(Thiscard);
				// Footer touch is switched off here as well as in Update, which re-applies it
				// every frame while Progress is below 50.
				FooterConfig.IsEnableTouch = false;

				GameObject obj = CommonYubi.Create(Thiscard.transform, new Vector3(50.0f,114.0f,0.0f), true, 100); // 生成
				obj.name = "CommonYubi";
				// NGUI's EventDelegate resolves ButtonClick3 by name on this component, so
				// renaming that method breaks the hook without a compile error. The handler is
				// added alongside the button's existing onClick handlers.
				EventDelegate evdel = new EventDelegate();
				evdel.target = this;
				evdel.methodName = "ButtonClick3";
				Thiscard.GetComponent<UIButton>().onClick.Add(evdel);
				// Stops at the first match, so only one card gets a pointer even when several are
				// R.
				break;
			}
		}

	}

	//強化実行時の処理
	void CreateYubiForce(){

		// Same search as CreateYubi, but it matches the card's name against a fixed string instead
		// of checking rarity, and it hooks ButtonClick2. Unlike CreateYubi, it does not change
		// FooterConfig.
		CardApplicationController cardApplicationController = GameObject.Find("Card Application Controller").GetComponent<CardApplicationController>();

		CardListController cardListController = SingletonMonoBehaviour<CardListController>.Instance;
		CardApplicationContext cardApplicationContext = GameObject.Find("Card Application Context").GetComponent<CardApplicationContext>();
		CardApplicationService cardApplicationService = new CardApplicationService(cardApplicationContext.MasterCardDictionary);
		for (int i = 0; i < cardApplicationContext.GetUserCardCount(); i++) {

			int position= i+1;
			UserCardTableEntity userCard = cardListController.GetUserCardByPosition(position);
			string name = cardApplicationService.GetName(userCard);

			if(name == "ダークメタルトン"){
				GameObject Thiscard = GameObject.Find("Card Button"+position);
				CardObject = Thiscard;
				CardMenuManager.ButtonOff(Thiscard);
				GameObject obj = CommonYubi.Create(Thiscard.transform, new Vector3(50.0f,114.0f,0.0f), true, 100); // 生成
				obj.name = "CommonYubi";
				EventDelegate evdel = new EventDelegate();
				evdel.target = this;
				// ButtonClick2 later uses CardObject, set above, to disable this same button.
				evdel.methodName = "ButtonClick2";
				Thiscard.GetComponent<UIButton>().onClick.Add(evdel);
				break;
			}
		}

	}
	/// <summary>
	/// Re-applied every frame, so during the tutorial with Progress below 50, any other code that
	/// turns footer touch back on is overridden on the next frame. At Progress 50 or above, or
	/// outside the tutorial, the footer is left alone.
	/// </summary>
	void Update(){
		if(GlobalTutorial.IsTutorial && GlobalTutorial.Progress < 50){
			FooterConfig.IsEnableTouch = false;
		}
	}
	/// <summary>
	/// Runs as a coroutine so that a step can wait a frame before searching the scene. Outside the
	/// tutorial, Mask is hidden at once and nothing else runs.
	/// </summary>
	private IEnumerator Start()
	{

		if(!GlobalTutorial.IsTutorial){
			GameObject.Find("Mask").SetActive(false);
			yield break;
		}

		// A new TutoApiBroker object is created each time this screen starts during the tutorial.
		GameObject tutoApiBrokerObject = new GameObject("TutoApiBroker",new[] { typeof(TutoApiBroker) });

		if(GlobalTutorial.Progress == 30){
			// Delays CreateYubi by one frame, so the Card Button objects are searched for only
			// after the first frame.
			yield return null;
			CreateYubi();
			// The back button is locked in each of the steps 30, 40 and 41.
			BackButton backButton = GameObject.Find("Back Button").GetComponent<BackButton>();
			backButton.IsLocked = true;

		}else if(GlobalTutorial.Progress == 40){
			BackButton backButton = GameObject.Find("Back Button").GetComponent<BackButton>();
			backButton.IsLocked = true;
			// At step 40 the pointer is not placed here. AdvCreate is given the CardGrowing_00
			// script, and CreateYubi is handed to it as finishevent instead of being called
			// directly.
			AdvCreate TSAComp = gameObject.AddComponent<AdvCreate>();
			TSAComp.Create();
			TSAComp.SetParam("CardGrowing_00.txt", string.Empty);
			TSAComp.finishevent = CreateYubi;
			// Deactivating Mask here means GameObject.Find no longer returns it, so the check
			// below skips it.
			GameObject.Find ("Mask").SetActive (false);
		}else if(GlobalTutorial.Progress == 41){
			BackButton backButton = GameObject.Find("Back Button").GetComponent<BackButton>();
			backButton.IsLocked = true;
			AdvCreate TSAComp = gameObject.AddComponent<AdvCreate>();
			TSAComp.Create();
			TSAComp.SetParam("CardGrowing_02.txt", string.Empty);
			// Step 41 hands CreateYubiForce to AdvCreate in the same way, with another script
			// file, and leaves Mask to the check below.
			TSAComp.finishevent = CreateYubiForce;
		}

		// The null check is needed because GameObject.Find returns null for the Mask already
		// deactivated at step 40. Steps 30 and 41, and progress values with no branch, reach here
		// with it still active.
		if(GameObject.Find("Mask") != null)
		{
			GameObject.Find ("Mask").SetActive (false);
		}
	    yield return null;
	}
}
//**************************************************
// 名前空間：カードリスト
//**************************************************
namespace Sugoroku.Card.List
{
    /// <summary>
	/// 座標データを取得するクラス
	/// </summary>
	public class DataConfigStrategy : IDataConfigStrategy
    {
        /// <summary>
		/// 実行時に行いたい処理を実装する
		/// </summary>
		/// <param name="configDictionary"></param>
		public void Execute(IDictionary<string, ConfigTableEntity> configDictionary)
        {
            Debug.Log("DataConfigStrategy --> Execute");

            // Forwards the config dictionary unchanged to the CardListController singleton's
            // OnResponceDataConfig.
            CardListController CardListController = SingletonMonoBehaviour<CardListController>.Instance;
            CardListController.OnResponceDataConfig(configDictionary);
        }
    }

    /// <summary>
    /// ソート用カードエンティティパラメータクラス
    /// <para>端末DBのユーザーカードエンティティとマスターカードエンティティの情報を合わせた共通パラメータ</para>
    /// </summary>
    public class SortCardEntity : UserCardTableEntity
    {
        /// <summary>メンバー(メイン)</summary>
        public const byte MEMBER_MAIN = 1;

        /// <summary>メンバー(サブ)</summary>
        public const byte MEMBER_SUB = 2;

        /// <summary>メンバー(リザーブ)</summary>
        public const byte MEMBER_RESERVE = 3;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="userCard">ユーザーカードエンティティ</param>
        /// <param name="masterCard">マスターカードエンティティ</param>
        public SortCardEntity(UserCardTableEntity userCard, MasterCardTableEntity masterCard)
        {
            // Copy brings in the user-card fields first, and the master-card fields are then set
            // on top, so this one entity can be sorted by user and master values alike. Hp, Attack
            // and Member are not assigned here; sorting by them uses whatever the caller sets
            // afterwards.
            this.Copy(userCard);

            this.CharacterId = masterCard.CharacterId;
            this.Name = masterCard.Name;
            this.NameKana = masterCard.NameKana;
            this.EvolutionStage = masterCard.EvolutionStage;
            this.Rare = masterCard.Rare;
            this.RareSub = masterCard.RareSub;
            this.Cost = masterCard.Cost;
            this.Attribute = masterCard.Attribute;
            this.Type = masterCard.Type;
            this.TypeSynthetic = masterCard.TypeSynthetic;
            this.CardCategory = masterCard.CardCategory;
            this.WorldId = masterCard.WorldId;
            this.SyntheticExp = masterCard.SyntheticExp;
            this.SellMedal = masterCard.SellMedal;
            this.SellRing = masterCard.SellRing;
            this.Descrpition = masterCard.Descrpition;
            this.DateActive = masterCard.DateActive;
            this.DateDeactive = masterCard.DateDeactive;
        }

        /// <summary>キャラクターID</summary>
        public int CharacterId { get; set; }

        /// <summary>名称</summary>
        public string Name { get; set; }

        /// <summary>名称よみかな</summary>
        public string NameKana { get; set; }

        /// <summary>進化段階</summary>
        public byte EvolutionStage { get; set; }

        /// <summary>レア</summary>
        public int Rare { get; set; }

        /// <summary>レア(サブ識別)</summary>
        public int RareSub { get; set; }

        /// <summary>コスト</summary>
        public int Cost { get; set; }

        /// <summary>属性</summary>
        public sbyte Attribute { get; set; }

        /// <summary>タイプ</summary>
        public int Type { get; set; }

        /// <summary>合成タイプ</summary>
        public int TypeSynthetic { get; set; }

        /// <summary>カードカテゴリ</summary>
        public byte CardCategory { get; set; }

        /// <summary>世界ID</summary>
        public int WorldId { get; set; }

        /// <summary>合成経験値</summary>
        public int SyntheticExp { get; set; }

        /// <summary>売却時メダル枚数</summary>
        public int SellMedal { get; set; }

        /// <summary>売却時リング枚数</summary>
        public int SellRing { get; set; }

        /// <summary>カード説明</summary>
        public string Descrpition { get; set; }

        /// <summary>開始日</summary>
        public System.DateTime DateActive { get; set; }

        /// <summary>終了日</summary>
        public System.DateTime DateDeactive { get; set; }

        /// <summary>体力</summary>
        public long Hp { get; set; }

        /// <summary>攻撃力</summary>
        public long Attack { get; set; }

        /// <summary>メンバー</summary>
        public byte Member { get; set; }

        /// <summary>
        /// ■カードエンティティのプロパティを初期化する
        /// </summary>
        public override void Init()
        {
            // Base fields are reset first, then the master-card fields. Hp, Attack and Member are
            // not reset here.
            base.Init();

            CharacterId = 0;
            Name = string.Empty;
            NameKana = string.Empty;
            EvolutionStage = 0;
            Rare = 0;
            RareSub = 0;
            Cost = 0;
            Attribute = 0;
            Type = 0;
            TypeSynthetic = 0;
            CardCategory = 0;
            WorldId = 0;
            SyntheticExp = 0;
            SellMedal = 0;
            SellRing = 0;
            Descrpition = string.Empty;
            // The dates are reset to the current time rather than to DateTime's default value.
            DateActive = System.DateTime.Now;
            DateDeactive = System.DateTime.Now;
        }
    }

}

//**************************************************
// 名前空間：カードリスト：ウィジェット
//**************************************************
namespace Sugoroku.Card.List.Widget
{
    /// <summary>
    /// HPと攻撃力のブースト値表示を管理するクラス
    /// </summary>
    public class BoostLabel : MonoBehaviour {
        /// <summary>
        /// Tracks which value the label currently shows; ChangeBoost flips it between the two.
        /// </summary>
        private enum BoostAttributes
        {
            HP,
            ATTACK
        }
        BoostAttributes currentBoostAttribute;
        /// <summary>
        /// True while the label is held at full opacity, false while it is fading in from
        /// transparent.
        /// </summary>
        private bool sharpText = true;
        /// <summary>
        /// Seconds the label stays fully visible before switching.
        /// </summary>
        private const float MAX_DISPLAY_TIME = 1.5f;
        /// <summary>
        /// Seconds the fade-in from transparent to opaque takes.
        /// </summary>
        private const float CHANGE_TIME = 0.5f;
        private UILabel boostLabel;
        /// <summary>
        /// Zero means no boost of that kind; Update animates only when at least one value is
        /// nonzero.
        /// </summary>
        private ushort boostHp;
        private ushort boostAttack;
        //秒数記録用
        private float waitTime;
        /// <summary>
        /// Time spent held at full opacity, counted only while sharpText is true.
        /// </summary>
        private float displayTime;
        void Start () {
        
        }
        
        // Update is called once per frame
        void Update () {
            //ブーストがある時だけ処理をする
            if (boostHp != 0 || boostAttack != 0)
            {
                // Traced with the constants: while sharpText is true, frames return early until
                // displayTime reaches 1.5 s, and waitTime keeps counting on those frames. Then
                // value = 1 - 1.5 / 0.5 = -2, which drops alpha straight to 0 and switches the
                // text. After that, value = waitTime / 0.5 rises from 0 to 1 over 0.5 s, and once
                // it passes 1 the hold starts again.
                waitTime += Time.deltaTime;
                float value = 1.0f;
                if (sharpText){
                    if(value == 1.0f){
                        displayTime += Time.deltaTime;
                        if(displayTime < MAX_DISPLAY_TIME){
                            return;
                        }
                        displayTime = 0.0f;
                    }
                    value = 1.0f - waitTime / CHANGE_TIME;
                }else{
                    value = 0.0f + waitTime / CHANGE_TIME;
                }
                // Leaving the hold: alpha is clamped to 0, the timer restarts for the fade-in, and
                // the other boost value is swapped in while the label is invisible.
                if(value < 0.0f && sharpText){
                    sharpText = false;
                    value = 0.0f;
                    waitTime = 0.0f;
                    ChangeBoost();
                }else if(1.0f < value && !sharpText){
                    sharpText = true;
                    value = 1.0f;
                    waitTime = 0.0f;
                }
                //Alpha設定
                Color tempColor = new Color(boostLabel.color.r, boostLabel.color.g, boostLabel.color.b,value);
                // Only alpha changes here; RGB keeps the green or red set by the setters. On
                // early-return frames alpha stays at its last value.
                boostLabel.color = tempColor;
            }
        
        }

        /// <summary>
        /// HPの設定
        /// </summary>
        public void SetBoostHp(ushort boostHp)
        {
            // Stores the value and marks HP as current even when it is zero, but writes the label
            // text and color only when it is nonzero. This uses boostLabel, so SetBoost must have
            // run first to fetch it.
            this.boostHp = boostHp;
            currentBoostAttribute = BoostAttributes.HP;
            //0だった時には処理を止める
            if (boostHp != 0)
            {
                boostLabel.color = Color.green;
                boostLabel.text = "+" + boostHp.ToString();
            }
        }
        /// <summary>
        /// 攻撃力の設定
        /// </summary>
        public void SetBoostAttack(ushort boostAttack)
        {
            // Mirrors SetBoostHp for attack, using red instead of green.
            this.boostAttack = boostAttack;
            currentBoostAttribute = BoostAttributes.ATTACK;
            //0だった時には処理を止める。
            if (boostAttack != 0)
            {
                boostLabel.color = Color.red;
                boostLabel.text = "+" + boostAttack.ToString();
            }
        }
        /// <summary>
        /// 攻撃力とHPの設定
        /// </summary>
        public void SetBoost(ushort boostHp, ushort boostAttack)
        {
            // Must be the first setter called, because it fetches the UILabel that the other
            // setters and Update use.
            boostLabel = gameObject.GetComponent<UILabel>();
            //一度空にしておく
            boostLabel.text = string.Empty;
            //最初は攻撃アップから
            SetBoostAttack(boostAttack);
            // HP is applied last, so when both values are nonzero the label starts on HP in green.
            // If HP is zero, the label keeps the attack text but currentBoostAttribute is still
            // HP, so the first ChangeBoost shows attack again. With both zero, the label stays
            // empty and Update does nothing.
            SetBoostHp(boostHp);
        }
        /// <summary>
        /// HPと攻撃力のながれ
        /// </summary>
        private void ChangeBoost()
        {
            // Switches to the other value only if it is nonzero. Otherwise the same text stays and
            // simply fades in again.
            switch (currentBoostAttribute)
            {
                case BoostAttributes.HP:
                    if (boostAttack != 0){
                        currentBoostAttribute = BoostAttributes.ATTACK;
                        boostLabel.color = Color.red;
                        boostLabel.text = "+" + boostAttack.ToString();
                    }
                    break;
                case BoostAttributes.ATTACK:
                    if (boostHp != 0){
                        currentBoostAttribute = BoostAttributes.HP;
                        boostLabel.color = Color.green;
                        boostLabel.text = "+" + boostHp.ToString();
                    }
                    break;
            }
        }

    }

}
//**************************************************
// 名前空間：カードリスト：コンパレーション
//**************************************************
namespace Sugoroku.Card.List.Comparison
{
    /// <summary>
    /// カードコンパレーションクラス
    /// </summary>
    public abstract class CardComparison
    {
        /// <summary>ソート昇順</summary>
        public const bool SORT_SEQUENCE_ASCENDING = true;
        /// <summary>ソート降順</summary>
        public const bool SORT_SEQUENCE_DESCENDING = false;

		/// <summary>ソート順</summary>
		protected bool sortSequence;

        /// <summary>このコンパレーションよりも後に判定される次のコンパレーション</summary>
        private CardComparison nextCardComparison;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public CardComparison(bool sortSequence)
        {
			this.sortSequence = sortSequence;
        }

        /// <summary>
        /// 次のコンパレーションを設定する
        /// </summary>
        /// <param name="cardComparison">コンパレーションクラス</param>
        /// <returns>次のコンパレーションインスタンス</returns>
        public CardComparison SetNextComparison(CardComparison cardComparison)
        {
            // Returns the argument rather than this, so calls chain:
            // a.SetNextComparison(b).SetNextComparison(c) builds a -> b -> c.
            this.nextCardComparison = cardComparison;
            return this.nextCardComparison;
        }

        /// <summary>
        /// カードソートを実行する(先頭のコンパレーションクラスからのみ呼び出し可能)
        /// </summary>
        /// <param name="ascCard">比較対象ソートカードデータ(昇順)</param>
        /// <param name="descCard">比較対象ソートカードデータ(降順)</param>
        /// <returns>データ比較順</returns>
        public int Order(SortCardEntity ascCard, SortCardEntity descCard)
        {
            // Under the usual Comparison convention, a negative result puts ascCard first and a
            // positive one puts descCard first. A tie passes both cards to the next comparison.
            // Example: with rarity then card ID ascending, cards with Rare 5 and 5 tie, and
            // CardIds 12 and 9 give 12 - 9 = 3, so the ID 9 card comes first.
            int order = this.Compare(ascCard, descCard);
            // When the last comparison in the chain also ties, 0 is returned from the end of the
            // chain.
            if (order == 0 && nextCardComparison != null)
            {
                order = nextCardComparison.Order(ascCard, descCard);
            }
            return order;
        }

        /// <summary>
        /// ソート条件
        /// </summary>
        /// <param name="ascCard">比較対象ソートカードデータ(昇順)</param>
        /// <param name="descCard">比較対象ソートカードデータ(降順)</param>
        /// <returns>データ比較順</returns>
        protected abstract int Compare(SortCardEntity ascCard, SortCardEntity descCard);
    }

    /// <summary>
    /// 図鑑No.コンパレータ
    /// </summary>
    public class CardIdComparison : CardComparison
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="sortSequence">order順序(正順/逆順)</param>
        public CardIdComparison(bool sortSequence) : base(sortSequence)
        {
        }

        /// <summary>
        /// int型 図鑑No順昇順
        /// </summary>
        /// <param name="ascCard">比較対象ソートカードデータ(昇順)</param>
        /// <param name="descCard">比較対象ソートカードデータ(降順)</param>
        /// <returns>データ比較順</returns>
        protected override int Compare(SortCardEntity ascCard, SortCardEntity descCard)
        {
            int order = 0;
            // sortSequence is a bool, so the two const cases cover every value; each subclass
            // below uses the same switch.
            switch (this.sortSequence)
            {
                case SORT_SEQUENCE_ASCENDING:
                    // Ascending, card IDs 3 and 8 give -5, so 3 comes first; descending swaps the
                    // operands and gives 5.
                    order = ascCard.CardId - descCard.CardId;
                    break;
                case SORT_SEQUENCE_DESCENDING:
                    order = descCard.CardId - ascCard.CardId;
                    break;
            }
            return order;
        }
    }

    /// <summary>
    /// 入手順コンパレータ
    /// </summary>
    public class CardAcquisitionComparison : CardComparison
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="sortSequence">order順序(正順/逆順)</param>
        public CardAcquisitionComparison(bool sortSequence)
			: base(sortSequence)
        {
        }

        /// <summary>
        /// int型 入手順昇順
        /// </summary>
        /// <param name="ascCard">比較対象ソートカードデータ(昇順)</param>
        /// <param name="descCard">比較対象ソートカードデータ(降順)</param>
        /// <returns>データ比較順</returns>
        protected override int Compare(SortCardEntity ascCard, SortCardEntity descCard)
        {
            int order = 0;
            switch (this.sortSequence)
            {
                case SORT_SEQUENCE_ASCENDING:
                    // Acquisition order follows UniqueCardId; the difference is computed in its
                    // own type and then cast to int.
                    order = (int)(ascCard.UniqueCardId - descCard.UniqueCardId);
                    break;
                case SORT_SEQUENCE_DESCENDING:
                    order = (int)(descCard.UniqueCardId - ascCard.UniqueCardId);
                    break;
            }
            return order;
        }
    }

    /// <summary>
    /// レアリティコンパレータ
    /// </summary>
    public class CardRarityComparison : CardComparison
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="sortSequence">order順序(正順/逆順)</param>
        public CardRarityComparison(bool sortSequence) : base(sortSequence)
        {
        }

        /// <summary>
        ///int型 レア順昇順
        /// </summary>
        /// <param name="ascCard">比較対象ソートカードデータ(昇順)</param>
        /// <param name="descCard">比較対象ソートカードデータ(降順)</param>
        /// <returns>データ比較順</returns>
        protected override int Compare(SortCardEntity ascCard, SortCardEntity descCard)
        {
            int order = 0;
            switch (this.sortSequence)
            {
                case SORT_SEQUENCE_ASCENDING:
                    // Rare values 2 and 4 give -2 ascending and 2 descending.
                    order = ascCard.Rare - descCard.Rare;
                    break;
                case SORT_SEQUENCE_DESCENDING:
                    order = descCard.Rare - ascCard.Rare;
                    break;
            }
            return order;
        }
    }

    /// <summary>
    /// コストコンパレータ
    /// </summary>
    public class CardCostComparison : CardComparison
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="sortSequence">order順序(正順/逆順)</param>
        public CardCostComparison(bool sortSequence) : base(sortSequence)
        {
        }

        /// <summary>
        ///int型 コスト順昇順
        /// </summary>
        /// <param name="ascCard">比較対象ソートカードデータ(昇順)</param>
        /// <param name="descCard">比較対象ソートカードデータ(降順)</param>
        /// <returns>データ比較順</returns>
        protected override int Compare(SortCardEntity ascCard, SortCardEntity descCard)
        {
            int order = 0;
            switch (this.sortSequence)
            {
                case SORT_SEQUENCE_ASCENDING:
                    order = ascCard.Cost - descCard.Cost;
                    break;
                case SORT_SEQUENCE_DESCENDING:
                    order = descCard.Cost - ascCard.Cost;
                    break;
            }
            return order;
        }
    }

    /// <summary>
    /// 属性コンパレータ
    /// </summary>
    public class CardElementComparison : CardComparison
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="sortSequence">order順序(正順/逆順)</param>
        public CardElementComparison(bool sortSequence)
			: base(sortSequence)
        {
        }

        /// <summary>
        ///sbyte型 属性昇順
        /// </summary>
        /// <param name="ascCard">比較対象ソートカードデータ(昇順)</param>
        /// <param name="descCard">比較対象ソートカードデータ(降順)</param>
        /// <returns>データ比較順</returns>
        protected override int Compare(SortCardEntity ascCard, SortCardEntity descCard)
        {
            int order = 0;
            switch (this.sortSequence)
            {
                case SORT_SEQUENCE_ASCENDING:
                    // sbyte operands are promoted to int before subtracting, so the result lies
                    // between -255 and 255.
                    order = ascCard.Attribute - descCard.Attribute;
                    break;
                case SORT_SEQUENCE_DESCENDING:
                    order = descCard.Attribute - ascCard.Attribute;
                    break;
            }
            return order;
        }
    }

    /// <summary>
    /// ブーストスキルレベルコンパレータ
    /// </summary>
    public class CardSkillLevelComparison : CardComparison
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="sortSequence">order順序(正順/逆順)</param>
        public CardSkillLevelComparison(bool sortSequence)
			: base(sortSequence)
        {
        }

        /// <summary>
        ///int型 ブーストスキルLv順昇順
        /// </summary>
        /// <param name="ascCard">比較対象ソートカードデータ(昇順)</param>
        /// <param name="descCard">比較対象ソートカードデータ(降順)</param>
        /// <returns>データ比較順</returns>
        protected override int Compare(SortCardEntity ascCard, SortCardEntity descCard)
        {
            int order = 0;
            switch (this.sortSequence)
            {
                case SORT_SEQUENCE_ASCENDING:
                    // BoostSkillLv is not declared on SortCardEntity, so it comes from the
                    // user-card base.
                    order = ascCard.BoostSkillLv - descCard.BoostSkillLv;
                    break;
                case SORT_SEQUENCE_DESCENDING:
                    order = descCard.BoostSkillLv - ascCard.BoostSkillLv;
                    break;
            }
            return order;
        }
    }

    /// <summary>
    /// ブースト限界突破レベルコンパレータ
    /// </summary>
    public class CardBeyondMaxLevelComparison : CardComparison
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="sortSequence">order順序(正順/逆順)</param>
        public CardBeyondMaxLevelComparison(bool sortSequence)
			: base(sortSequence)
        {
        }

        /// <summary>
        ///int型 ブースト限界突破レベル順昇順
        /// </summary>
        /// <param name="ascCard">比較対象ソートカードデータ(昇順)</param>
        /// <param name="descCard">比較対象ソートカードデータ(降順)</param>
        /// <returns>データ比較順</returns>
        protected override int Compare(SortCardEntity ascCard, SortCardEntity descCard)
        {
            int order = 0;
            switch (this.sortSequence)
            {
                case SORT_SEQUENCE_ASCENDING:
                    // Orders by BoostSameSync, which is likewise inherited from the user-card
                    // base.
                    order = ascCard.BoostSameSync - descCard.BoostSameSync;
                    break;
                case SORT_SEQUENCE_DESCENDING:
                    order = descCard.BoostSameSync - ascCard.BoostSameSync;
                    break;
            }
            return order;
        }
    }

    /// <summary>
    /// メンバーコンパレータ
    /// </summary>
    public class CardMemberComparison : CardComparison
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="sortSequence">order順序(正順/逆順)</param>
        public CardMemberComparison(bool sortSequence) : base(sortSequence)
        {
        }

        /// <summary>
        /// byte型 メンバー昇順
        /// </summary>
        /// <param name="ascCard">比較対象ソートカードデータ(昇順)</param>
        /// <param name="descCard">比較対象ソートカードデータ(降順)</param>
        /// <returns>データ比較順</returns>
        protected override int Compare(SortCardEntity ascCard, SortCardEntity descCard)
        {
            // Ignores sortSequence and always orders by Member ascending. MEMBER_MAIN (1) against
            // MEMBER_RESERVE (3) gives -2, so main cards come first whichever direction was
            // passed.
            return ascCard.Member - descCard.Member;
        }
    }

    /// <summary>
    /// 攻撃力コンパレータ
    /// </summary>
    public class CardAttackComparison : CardComparison
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="sortSequence">order順序(正順/逆順)</param>
        public CardAttackComparison(bool sortSequence)
			: base(sortSequence)
        {
        }

        /// <summary>
        /// long型 攻昇順
        /// </summary>
        /// <param name="ascCard">比較対象ソートカードデータ(昇順)</param>
        /// <param name="descCard">比較対象ソートカードデータ(降順)</param>
        /// <returns>データ比較順</returns>
        protected override int Compare(SortCardEntity ascCard, SortCardEntity descCard)
        {
            int order = 0;
            switch (this.sortSequence)
            {
                case SORT_SEQUENCE_ASCENDING:
                    // Each long is cast to int before subtracting. Attack values 1200 and 900 give
                    // 300 ascending and -300 descending.
                    order = (int)ascCard.Attack - (int)descCard.Attack;
                    break;
                case SORT_SEQUENCE_DESCENDING:
                    order = (int)descCard.Attack - (int)ascCard.Attack;
                    break;
            }
            return order;
        }
    }

    /// <summary>
    /// 体力コンパレータ
    /// </summary>
    public class CardHpComparison : CardComparison
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="sortSequence">order順序(正順/逆順)</param>
        public CardHpComparison(bool sortSequence)
			: base(sortSequence)
        {
        }

        /// <summary>
        /// long型 体昇順
        /// </summary>
        /// <param name="ascCard">比較対象ソートカードデータ(昇順)</param>
        /// <param name="descCard">比較対象ソートカードデータ(降順)</param>
        /// <returns>データ比較順</returns>
        protected override int Compare(SortCardEntity ascCard, SortCardEntity descCard)
        {
            int order = 0;
            switch (this.sortSequence)
            {
                case SORT_SEQUENCE_ASCENDING:
                    // Same pattern as the attack comparison, applied to Hp.
                    order = (int)ascCard.Hp - (int)descCard.Hp;
                    break;
                case SORT_SEQUENCE_DESCENDING:
                    order = (int)descCard.Hp - (int)ascCard.Hp;
                    break;
            }
            return order;
        }
    }

    /// <summary>
    /// レベルコンパレータ
    /// </summary>
    public class CardLevelComparison : CardComparison
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="sortSequence">order順序(正順/逆順)</param>
        public CardLevelComparison(bool sortSequence)
			: base(sortSequence)
        {
        }

        /// <summary>
        /// int型 レベル順昇順
        /// </summary>
        /// <param name="ascCard">比較対象ソートカードデータ(昇順)</param>
        /// <param name="descCard">比較対象ソートカードデータ(降順)</param>
        /// <returns>データ比較順</returns>
        protected override int Compare(SortCardEntity ascCard, SortCardEntity descCard)
        {
            int order = 0;
            switch (this.sortSequence)
            {
                case SORT_SEQUENCE_ASCENDING:
                    // The Level difference is computed first and then cast to int.
                    order = (int)(ascCard.Level - descCard.Level);
                    break;
                case SORT_SEQUENCE_DESCENDING:
                    order = (int)(descCard.Level - ascCard.Level);
                    break;
            }
            return order;
        }
    }

    /// <summary>
    /// カードカテゴリコンパレータ
    /// </summary>
    public class CardCategoryComparison : CardComparison
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="sortSequence">order順序(正順/逆順)</param>
        public CardCategoryComparison(bool sortSequence)
			: base(sortSequence)
        {
        }

        /// <summary>
        /// int型 カードカテゴリ順昇順
        /// </summary>
        /// <param name="ascCard">比較対象ソートカードデータ(昇順)</param>
        /// <param name="descCard">比較対象ソートカードデータ(降順)</param>
        /// <returns>データ比較順</returns>
        protected override int Compare(SortCardEntity ascCard, SortCardEntity descCard)
        {
            int order = 0;
            switch (this.sortSequence)
            {
                case SORT_SEQUENCE_ASCENDING:
                    // byte categories are promoted to int, giving results from -255 to 255.
                    order = ascCard.CardCategory - descCard.CardCategory;
                    break;
                case SORT_SEQUENCE_DESCENDING:
                    order = descCard.CardCategory - ascCard.CardCategory;
                    break;
            }
            return order;
        }
    }

}
