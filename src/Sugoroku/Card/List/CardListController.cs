/*
 * Runs the card list screen for the services chosen in InitializeSetting: it keeps one persistent
 * controller, the cards the player picked in the order they were picked, and the comparers that
 * order the card grid. On each entry, Awake refills the sorted card list and the per-service
 * settings on the kept instance, and Start then destroys any later copy before it can reset the
 * sort defaults. Card buttons call includeCard and excludeCard, which keep four things in step:
 * the selection list, each button's selection number, the count label and the sum strategy.
 * excludeAllCard resets all of them at once. The slot-extension flow runs from
 * OnResponceDataConfig to DestroyStoneDialog or RequestCardSlot, which find the dialog by a shared
 * name, and each static Compare method builds a member-first comparison chain that its Asc and
 * Desc wrappers call with a fixed direction flag.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Sugoroku.Api.Db.Master;
using Sugoroku.Api.Db.User;
using Sugoroku.Card.Growing;
using Sugoroku.Card.List.Comparison;
using Sugoroku.Card.List.Widget;
using Sugoroku.Card.Sale;

namespace Sugoroku.Card.List
{
    /// <summary>
    /// DontDestroyOnLoad in Start makes the first instance persist across scene loads. A copy
    /// created by reloading the scene only forwards its Awake work to that instance and then
    /// destroys itself in Start.
    /// </summary>
    public class CardListController : SingletonMonoBehaviour<CardListController>
    {
        /// <summary>
        /// These are label strings for the sort keys. SortOrder is a plain, unchecked string
        /// holding one of them, and Start sets it to the level label.
        /// </summary>
        public const string SORT_ORDER_LEVEL = "レベル";
        public const string SORT_ORDER_HP = "HP";
        public const string SORT_ORDER_ATTACK = "攻撃力";
        public const string SORT_ORDER_RARITY = "レアリティ";
        public const string SORT_ORDER_ELEMENT = "属性";
        public const string SORT_ORDER_ACQUISITION = "入手";
        public const string SORT_ORDER_COST = "コスト";
        public const string SORT_ORDER_FAVORITE = "お気に入り";
        public const string SORT_ORDER_CATEGORY = "種類";
        public const string SORT_ORDER_SKILL_LEVEL = "スキルLv";
        public const string SORT_ORDER_BEYOND_MAX_LEVEL = "限界突破";

        /// <summary>
        /// These are the direction labels for SortSequence; the first instance's Start picks the
        /// descending one as its default.
        /// </summary>
        public const string SORT_SEQUENCE_ASCENDING  = "昇順";
        public const string SORT_SEQUENCE_DESCENDING = "降順";

        /// <summary>
        /// InitializeSetting sets this per service: a growing strategy, a sale strategy, or null
        /// for evolution and any other service.
        /// </summary>
        private ICardSumStrategy cardSumStrategy;

        /// <summary>
        /// Only the first instance's Start sets these, to level and descending. Later entries into
        /// the screen keep the last chosen values, because duplicates are destroyed before they
        /// reach those assignments.
        /// </summary>
        public string SortOrder { get; set; }
        public string SortSequence { get; set; }

        /// <summary>
        /// Holds the cards in the order they were chosen. Entry i belongs to the button whose
        /// SelectionNumber is i + 1, and excludeCard relies on that when it calls RemoveAt. The
        /// list lives on with the persistent instance until it is replaced.
        /// </summary>
        private IList<UserCardTableEntity> selectionCardList;

        /// <summary>
        /// includeCard checks selections against this cap: 10 for growing, the sale limit for chara
        /// and material. Evolution never assigns it, so a fresh instance keeps 0 and every pick is
        /// rejected.
        /// </summary>
        public int MaxSelection { get; set; }
        public int SelectionCardPosition { get; set; }

        /// <summary>
        /// Awake rebuilds this from the application context on each entry. Positions into it are
        /// 1-based and match the number at the end of each card button's name.
        /// </summary>
        public List<SortCardEntity> SortCardList { get; set; }

        public bool IsClickedExecute { get; set; }


        void Awake()
        {
            // Each entry into the list screen gives the kept instance a fresh sorted list and the
            // current service's settings, before the grid's Start reads them. The selection is kept
            // (a card service starts it empty); only the first instance makes its empty one here.
            CardListController controller = CardListController.Instance;
            controller.SortCardList = GameObject.Find("Card Application Context").GetComponent<CardApplicationContext>().CreateSortCardList();
            if (controller == this)
            {
                controller.InitializeSelectionCardList();
            }
            controller.InitializeSetting();
        }

        void Start()
        {
            // Start runs after Awake, so a duplicate has already pushed its data into the kept
            // instance; destroying the duplicate here leaves a single controller.
            if (this != CardListController.Instance)
            {
                Destroy(this.gameObject);
                return;
            }

            SoundPlayer.playSoundBGM(SoundDefine.BGM.LIST, true);
            var cardApplicationController = GameObject.Find("Card Application Controller").GetComponent<CardApplicationController>();

            // This line is reached once per persistent instance, so these defaults are not
            // reapplied when the screen is entered again.
            this.SortOrder = SORT_ORDER_LEVEL;
            this.SortSequence = SORT_SEQUENCE_DESCENDING;

            // Keeps the controller alive across scene loads, along with its selection list and any
            // ShopApiBroker added by RequestCardSlot.
            DontDestroyOnLoad(this.gameObject);
        }


        void Update()
        {
        }
     

        public void InitializeSetting()
        {
            var cardApplicationController = GameObject.Find("Card Application Controller").GetComponent<CardApplicationController>();


            var growingContext = GameObject.Find("Card Application Context").GetComponent<CardGrowingContext>();
            // Cleared first so that a service without a strategy does not inherit the previous
            // service's strategy on the persistent instance.
            this.cardSumStrategy = null;

            switch (cardApplicationController.CurrentCardService)
            {
                // カード合成
                case CardServices.GROWING:
                    this.MaxSelection = 10;
                    this.cardSumStrategy = new CardGrowingSumStrategy();

                    var com = GameObject.Find("Card Application Context").GetComponent<CardGrowingContext>();

                    if (com.BaseCard == null)
                    {
                        SubFooter.createInstance (DataMarqueeStrategy.SceneId.CardGrowBase);
                    }
                    break;

                // カード進化
                case CardServices.EVOLUTION:
                    // Evolution sets neither MaxSelection nor a strategy, so it keeps the previous
                    // MaxSelection and a null strategy.
                    SubFooter.createInstance (DataMarqueeStrategy.SceneId.CardEvelution);
                    break;

                // キャラ売却
                // 素材売却
                case CardServices.CHARA:
                case CardServices.MATERIAL:
                    Log.i(" SubFooter Create !!");

                    // The chara and material cases share one body, and this check picks which sub
                    // footer scene id to show.
                    if (cardApplicationController.CurrentCardService == CardServices.CHARA) {
                        SubFooter.createInstance(DataMarqueeStrategy.SceneId.CharaList);
                    } else {
                        SubFooter.createInstance(DataMarqueeStrategy.SceneId.MaterialList);
                    }
                    // Goes through SubFooter.Instance, so it must come after createInstance above;
                    // 116 is the fixed offset used by both sale screens.
                    SubFooter.Instance.setOffset(116f);

                    this.MaxSelection = CardSaleService.MAX_SALE_SELECTION;
                    this.cardSumStrategy = new CardSaleSumStrategy();
                    break;
            }
        }


        public void InitializeSelectionCardList()
        {
            this.selectionCardList = new List<UserCardTableEntity>();
        }


        /// <summary>
        /// Adds the card behind a grid button to the end of the selection, then updates that
        /// button's number and mark, the count label, the sums and the action buttons. When
        /// fNotPartyMember is true, only reserve members can be picked. When it is false, that
        /// check is skipped and a minimum number of unselected cards is enforced instead.
        /// </summary>
        public void includeCard(CardButton cardButton, bool fNotPartyMember)
        {
            var context = GameObject.Find("Card Application Context").GetComponent<CardApplicationContext>();

            var count = selectionCardList.Count;

            // The cap is checked before any lookup: with MaxSelection 10 and 10 cards already
            // chosen, the click does nothing.
            if (count >= this.MaxSelection)
            {
                return;
            }

            // When fNotPartyMember is false, the selection may never leave fewer than five cards
            // unselected. With 12 sorted cards and 6 chosen, 12 - 6 = 6 passes and the seventh
            // pick leaves 5; with 7 chosen, 12 - 7 = 5 and the click is ignored.
            if (!fNotPartyMember && this.SortCardList.Count - count <= 5)
            {
                return;
            }

            // Button names are "Card Button" followed by a 1-based position, so "Card Button12"
            // gives 12. int.Parse throws FormatException if what remains is not a plain number.
            int btnNum = int.Parse(Regex.Replace(cardButton.gameObject.name, "^Card Button", string.Empty));

            // Position 12 reads SortCardList[11], so the grid's button names must follow the
            // current order of SortCardList.
            SortCardEntity card = this.GetUserCardByPosition(btnNum);

            // パーティーメンバー選択でない前提でパーティーメンバーは非選択
            if ((fNotPartyMember && card.Member != SortCardEntity.MEMBER_RESERVE) || (card.Lock == 1))
                    return;

            // Reaching here means the card is unlocked (Lock is not 1) and, when fNotPartyMember
            // is set, is a reserve member.
            selectionCardList.Add(card);

            // The new count is also the card's 1-based place: the third pick gets SelectionNumber
            // 3 and sits at index 2.
            count = selectionCardList.Count;

            cardButton.SetSelected2DSprite(count);
            cardButton.IsSelected = true;
            cardButton.SelectionNumber = count;

            var currentLabel = GameObject.Find("Selection Panel/Current Label").GetComponent<UILabel>();
            currentLabel.text = count.ToString();

            // Calls the strategy directly, so InitializeSetting must have set one for the current
            // service. Only growing, chara and material do.
            this.cardSumStrategy.CalculateSumFromCards();

            var excludeAllButton = GameObject.Find("Exclude All Button").GetComponent<ExcludeAllButton>();
            // Any selection turns on both the clear-all and execute buttons; excludeCard turns
            // them off again only when the count drops to zero.
            excludeAllButton.SwitchActive(true);

            var executeButton = GameObject.Find("Execute Button").GetComponent<ExecuteButton>();
            executeButton.SwitchActive(true);
        }


        /// <summary>
        /// Removes one selected card and closes the gap in selection numbers, so the numbers stay
        /// 1..count and keep matching list indexes.
        /// </summary>
        public void excludeCard(CardButton excludedCardButton)
        {
            // SelectionNumber is 1-based, so number 2 removes index 1. The button must be
            // selected: number 0 becomes index -1, which List.RemoveAt rejects.
            this.selectionCardList.RemoveAt(excludedCardButton.SelectionNumber - 1);

            // Renumbers every sibling above the removed one. With picks 1, 2 and 3, removing 2
            // turns the old 3 into 2 and redraws its mark. Every child of the parent is expected
            // to carry a CardButton.
            foreach (Transform pair in excludedCardButton.gameObject.transform.parent)
            {
                var button = pair.gameObject.GetComponent<CardButton>();
                if (button.SelectionNumber > excludedCardButton.SelectionNumber)
                {
                    button.SelectionNumber--;
                    button.SetSelected2DSprite(button.SelectionNumber);
                }
            }

            excludedCardButton.IsSelected = false;
            excludedCardButton.SelectionNumber = 0;


            var count = this.selectionCardList.Count;
            var currentLabel = GameObject.Find("Selection Panel/Current Label").GetComponent<UILabel>();
            currentLabel.text = count.ToString();

            // The strategy is used directly here as well, so the same rule on a non-null strategy
            // applies as in includeCard.
            this.cardSumStrategy.CalculateSumFromCards();

            // The count cannot go negative; reaching 0 means the last selected card was just
            // removed.
            if (count <= 0)
            {
                var excludeAllButton = GameObject.Find("Exclude All Button").GetComponent<ExcludeAllButton>();
                excludeAllButton.SwitchActive(false);

                var executeButton = GameObject.Find("Execute Button").GetComponent<ExecuteButton>();
                executeButton.SwitchActive(false);
            }
        }


        /// <summary>
        /// Clears the whole selection without calling the sum strategy. The count and both sums are
        /// written as 0 directly, so this behaves the same for every service, including one with a
        /// null strategy.
        /// </summary>
        public void excludeAllCard()
        {
            // Swaps in a new empty list instead of clearing the old one, so a list handed out
            // earlier by GetSelectionCardList, or given to SetSelectionCardList, keeps its cards.
            this.InitializeSelectionCardList();

            var cardGrid = GameObject.Find("Card Grid");
            // Visits all grid children, not only the selected ones, so every child of Card Grid
            // must carry a CardButton.
            foreach (Transform pair in cardGrid.transform)
            {
                var child = pair.gameObject;
                var effect = child.GetComponent<UI2DSprite>();
                if (effect != null)
                {
                    GameObject.Destroy(effect);
                }
                var button = child.GetComponent<CardButton>();
                button.IsSelected = false;
                button.SelectionNumber = 0;
            }

            var currentLabel = GameObject.Find("Selection Panel/Current Label").GetComponent<UILabel>();
            currentLabel.text = 0.ToString();

            // Both sum labels show 0, matching the now empty selection.
            var sum1Label = GameObject.Find("Sum1 Panel/Value Label").GetComponent<UILabel>();
            sum1Label.text = 0.ToString();

            var sum2Label = GameObject.Find("Sum2 Panel/Value Label").GetComponent<UILabel>();
            sum2Label.text = 0.ToString();

            var excludeAllButton = GameObject.Find("Exclude All Button").GetComponent<ExcludeAllButton>();
            excludeAllButton.SwitchActive(false);

            var executeButton = GameObject.Find("Execute Button").GetComponent<ExecuteButton>();
            executeButton.SwitchActive(false);
        }


        /// <summary>
        /// Returns the live list, not a copy. Adding or removing through it skips the button
        /// numbers and labels that includeCard and excludeCard keep in step.
        /// </summary>
        public IList<UserCardTableEntity> GetSelectionCardList()
        {
            Debug.Log("Get selection card list !");
            return (this.selectionCardList);
        }


        /// <summary>
        /// The caller's list becomes the selection itself, and includeCard adds to it later. It
        /// must therefore accept Add; an array passed as an IList throws NotSupportedException.
        /// </summary>
        public void SetSelectionCardList(IList<UserCardTableEntity> selectionCardList)
        {
            this.selectionCardList = selectionCardList;
        }


        public int GetSelectionCardCount()
        {
            Debug.Log("Get selection card count !");

            return (this.selectionCardList.Count);
        }


        /// <summary>
        /// 選択済みのカードか判定する
        /// </summary>
        public bool Contains(UserCardTableEntity userCard)
        {
            // Matches by UniqueCardId rather than by reference, so a different object for the same
            // card still counts as selected. The scan is linear in the size of the selection.
            foreach (UserCardTableEntity sUserCard in this.selectionCardList)
            {
                if (sUserCard.UniqueCardId == userCard.UniqueCardId)
                {
                    return true;
                }
            }
            return false;
        }


        /// <summary>
        /// Does nothing for evolution, or for any service that left the strategy null.
        /// </summary>
        public void CalculateSumFromCards()
        {
            if (this.cardSumStrategy != null)
            {
                this.cardSumStrategy.CalculateSumFromCards();
            }
        }


        /// <summary>
        /// Takes a 1-based position: 1 reads SortCardList[0], and 0 or a value above the count
        /// throws ArgumentOutOfRangeException.
        /// </summary>
        public SortCardEntity GetUserCardByPosition(int index)
        {
            Debug.Log("Get user card !");

            return (this.SortCardList[index - 1]);
        }


        public int GetSortCardCount()
        {
            Debug.Log("Get sort card count !");

            return (this.SortCardList.Count);
        }

        /// <summary>
        ///外部結合レスポンスからコールバックメソッド
        /// </summary>
        public void OnResponceDataConfig(IDictionary<string, ConfigTableEntity> configDictionary)
        {
            // Compares the user's current MaxCard with the configured limit to decide between the
            // limit notice and the extension offer.
            UserApiBroker user_broker = GameObject.Find("User Api Broker").GetComponent<UserApiBroker>();
            ConfigTableEntity config_tbl;
            int now_num = user_broker.userStatusTableEntity.MaxCard;

            // The dictionary indexer throws KeyNotFoundException if this key is missing, and
            // int.Parse throws on a non-numeric value. Either way no dialog appears and the Extend
            // Button is not re-enabled.
            config_tbl = configDictionary["limit_max_card_slot"];
            int limit_num = int.Parse (config_tbl.ConfigValue);
            // At or above the limit, only an OK dialog appears. For example, MaxCard 200 with a
            // limit of 200 shows it, while 195 gets the offer instead.
            if (now_num >= limit_num) {
                PopupOkMenu okMenu = PopupOkMenu.createInstance();
                // Both branches use this name, so DestroyStoneDialog and RequestCardSlot can find
                // either dialog through GameObject.Find.
                okMenu.name = "StoneDialog";
                okMenu.transform.parent = GameObject.Find("UI Root").transform;
                // Setting the parent keeps the world transform, so the local scale is reset to 1
                // afterwards to take on UI Root's scale.
                okMenu.transform.localScale = new Vector3(1f,1f,1f);
                okMenu.setBodyText("所持上限に達しました。\nこれ以上の上限拡張はできません。");
                okMenu.setButtonText( "OK" );
                // Both the OK button and closing the dialog lead to DestroyStoneDialog on this
                // controller's object.
                okMenu.setCallBack( "DestroyStoneDialog", gameObject );
                okMenu.callBackClose.set(gameObject, "DestroyStoneDialog");
                okMenu.SetPriority (30);
            }
            else {
                string message;
                string nowInfo;
                message = "異空石1個を使用して\n所持枠を拡張できます。";
                // Shows a preview: with MaxCard 100 it reads 100 → 105. The +5 exists only in this
                // text.
                nowInfo = "現在：" + now_num + " → 拡張後：" + (now_num + 5) + "";
                PopupYNMenu YNMenu = PopupYNMenu.createInstance();
                YNMenu.name = "StoneDialog";
                YNMenu.transform.parent = GameObject.Find("UI Root").transform;
                YNMenu.transform.localScale = new Vector3(1f,1f,1f);
                YNMenu.setBodyText(message + "\n\n" + nowInfo);
                // Yes runs RequestCardSlot; no and close both run DestroyStoneDialog.
                YNMenu.setCallBack( "RequestCardSlot", "DestroyStoneDialog", gameObject );
                YNMenu.callBackClose.set(gameObject, "DestroyStoneDialog");
                YNMenu.SetPriority (255);
            }

            // Re-enabled in both branches, once the dialog has been created.
            UIButton button = GameObject.Find("Extend Button").GetComponent<UIButton> ();
            button.isEnabled = true;
        }

        /// <summary>
        /// ダイアログを破棄する
        /// </summary>
        public void DestroyStoneDialog()
        {
            // Finds the dialog by the name set in OnResponceDataConfig. GameObject.Find sees only
            // active objects and returns one match, so if two objects share the name, only one is
            // destroyed.
            UnityEngine.Object.Destroy (GameObject.Find("StoneDialog"));
        }

        /// <summary>
        /// カードスロット拡張リクエスト
        /// </summary>
        public void RequestCardSlot()
        {
            // Written to a static field before the request is sent.
            ShopMainMenu.ShopType = "CountUp";
            ShopApiBroker shop_broker = gameObject.GetComponent<ShopApiBroker>();
            // Reuses a broker already on this object so repeated requests do not stack components.
            // Because this object survives scene loads, the broker does too.
            if (shop_broker==null) {
                shop_broker = gameObject.AddComponent<ShopApiBroker>();
            }
            shop_broker.RequestCardSlotGet ();
            // The dialog is destroyed as soon as RequestCardSlotGet returns.
            Destroy(GameObject.Find("StoneDialog"));
        }


        /// <summary>
        /// レベルの比較メソッド
        /// </summary>
        public static int CompareLevel(SortCardEntity ascCard, SortCardEntity descCard, bool sortSequence)
        {
            // Every sort puts the member comparison first, so its grouping beats the chosen key.
            // The chosen key comes second and the rest break ties in the listed order.
            var topComparison   = new CardMemberComparison(sortSequence) as CardComparison;
            var levelComparison = new CardLevelComparison(sortSequence);
            var idComparison    = new CardIdComparison(sortSequence);
            var hpComparison    = new CardHpComparison(sortSequence);
            var atkComparison   = new CardAttackComparison(sortSequence);
            var rarComparison   = new CardRarityComparison(sortSequence);
            var acqComparison   = new CardAcquisitionComparison(sortSequence);
            var costComparison  = new CardCostComparison(sortSequence);

            // Level decides right after member grouping. The id comes before the other stats, so
            // HP, attack, rarity, acquisition and cost only act where the ids tie.
            topComparison.SetNextComparison(levelComparison).
            SetNextComparison(idComparison).      
            SetNextComparison(hpComparison).      
            SetNextComparison(atkComparison).     
            SetNextComparison(rarComparison).     
            SetNextComparison(acqComparison).     
            SetNextComparison(costComparison);

            return topComparison.Order(ascCard, descCard);
        }

        /// <summary>
        /// レベルの昇順比較メソッド
        /// </summary>
        public static int CompareLevelAsc(SortCardEntity ascCard, SortCardEntity descCard)
        {
            // The signature matches Comparison<SortCardEntity>, so this wrapper can be passed
            // straight to List.Sort. true is handed to every link in the chain.
            return CompareLevel(ascCard, descCard, true);
        }

        /// <summary>
        /// レベルの降順比較メソッド
        /// </summary>
        public static int CompareLevelDesc(SortCardEntity ascCard, SortCardEntity descCard)
        {
            // Because the same flag goes to every link, false flips all of them together, the
            // member comparison included.
            return CompareLevel(ascCard, descCard, false);
        }


        /// <summary>
        /// HPの比較メソッド
        /// </summary>
        public static int CompareHp(SortCardEntity ascCard, SortCardEntity descCard, bool sortSequence)
        {
            // Same member-first chain as CompareLevel, with HP in the key slot and level moved to
            // just after the id.
            var topComparison   = new CardMemberComparison(sortSequence) as CardComparison;
            var hpComparison    = new CardHpComparison(sortSequence);
            var idComparison    = new CardIdComparison(sortSequence);
            var levelComparison = new CardLevelComparison(sortSequence);
            var atkComparison   = new CardAttackComparison(sortSequence);
            var rarComparison   = new CardRarityComparison(sortSequence);
            var acqComparison   = new CardAcquisitionComparison(sortSequence);
            var costComparison  = new CardCostComparison(sortSequence);

            topComparison.SetNextComparison(hpComparison).
            SetNextComparison(idComparison).      
            SetNextComparison(levelComparison).      
            SetNextComparison(atkComparison).     
            SetNextComparison(rarComparison).     
            SetNextComparison(acqComparison).     
            SetNextComparison(costComparison);

            return topComparison.Order(ascCard, descCard);
        }

        /// <summary>
        /// HPの昇順比較メソッド
        /// </summary>
        public static int CompareHpAsc(SortCardEntity ascCard, SortCardEntity descCard)
        {
            // Ascending HP wrapper; like every wrapper here, it only fixes the flag and delegates.
            return CompareHp(ascCard, descCard, true);
        }

        /// <summary>
        /// HPの降順比較メソッド
        /// </summary>
        public static int CompareHpDesc(SortCardEntity ascCard, SortCardEntity descCard)
        {
            // Descending HP wrapper, usable directly as a Comparison<SortCardEntity>.
            return CompareHp(ascCard, descCard, false);
        }
     

        /// <summary>
        /// 攻撃力の比較メソッド
        /// </summary>
        public static int CompareAttack(SortCardEntity ascCard, SortCardEntity descCard, bool sortSequence)
        {
            // Attack takes the key slot; level and HP then follow the id, ahead of rarity,
            // acquisition and cost.
            var topComparison   = new CardMemberComparison(sortSequence) as CardComparison;
            var atkComparison   = new CardAttackComparison(sortSequence);
            var idComparison    = new CardIdComparison(sortSequence);
            var levelComparison = new CardLevelComparison(sortSequence);
            var hpComparison    = new CardHpComparison(sortSequence);
            var rarComparison   = new CardRarityComparison(sortSequence);
            var acqComparison   = new CardAcquisitionComparison(sortSequence);
            var costComparison  = new CardCostComparison(sortSequence);

            topComparison.SetNextComparison(atkComparison).
            SetNextComparison(idComparison).      
            SetNextComparison(levelComparison).      
            SetNextComparison(hpComparison).     
            SetNextComparison(rarComparison).     
            SetNextComparison(acqComparison).     
            SetNextComparison(costComparison);

            return topComparison.Order(ascCard, descCard);
        }

        /// <summary>
        /// 攻撃力の昇順比較メソッド
        /// </summary>
        public static int CompareAttackAsc(SortCardEntity ascCard, SortCardEntity descCard)
        {
            // Fixes the ascending flag for the attack chain.
            return CompareAttack(ascCard, descCard, true);
        }

        /// <summary>
        /// 攻撃力の降順比較メソッド
        /// </summary>
        public static int CompareAttackDesc(SortCardEntity ascCard, SortCardEntity descCard)
        {
            // Fixes the descending flag for the attack chain.
            return CompareAttack(ascCard, descCard, false);
        }


        /// <summary>
        /// レアリティの比較メソッド
        /// </summary>
        public static int CompareRarity(SortCardEntity ascCard, SortCardEntity descCard, bool sortSequence)
        {
            // Rarity leads after member grouping, and acquisition and cost come last.
            var topComparison   = new CardMemberComparison(sortSequence) as CardComparison;
            var rarComparison   = new CardRarityComparison(sortSequence);
            var idComparison    = new CardIdComparison(sortSequence);
            var levelComparison = new CardLevelComparison(sortSequence);
            var hpComparison    = new CardHpComparison(sortSequence);
            var atkComparison   = new CardAttackComparison(sortSequence);
            var acqComparison   = new CardAcquisitionComparison(sortSequence);
            var costComparison  = new CardCostComparison(sortSequence);

            topComparison.SetNextComparison(rarComparison).
            SetNextComparison(idComparison).      
            SetNextComparison(levelComparison).      
            SetNextComparison(hpComparison).     
            SetNextComparison(atkComparison).     
            SetNextComparison(acqComparison).     
            SetNextComparison(costComparison);

            return topComparison.Order(ascCard, descCard);
        }

        /// <summary>
        /// レアリティの昇順比較メソッド
        /// </summary>
        public static int CompareRarityAsc(SortCardEntity ascCard, SortCardEntity descCard)
        {
            // Fixes the ascending flag for the rarity chain.
            return CompareRarity(ascCard, descCard, true);
        }

        /// <summary>
        /// レアリティの降順比較メソッド
        /// </summary>
        public static int CompareRarityDesc(SortCardEntity ascCard, SortCardEntity descCard)
        {
            // Fixes the descending flag for the rarity chain.
            return CompareRarity(ascCard, descCard, false);
        }


        /// <summary>
        /// 属性の比較メソッド
        /// </summary>
        public static int CompareElement(SortCardEntity ascCard, SortCardEntity descCard, bool sortSequence)
        {
            // Element is not one of the shared stats, so all six stats follow the id and the chain
            // has nine links instead of eight.
            var topComparison     = new CardMemberComparison(sortSequence) as CardComparison;
            var elementComparison = new CardElementComparison(sortSequence);
            var idComparison      = new CardIdComparison(sortSequence);
            var levelComparison   = new CardLevelComparison(sortSequence);
            var hpComparison      = new CardHpComparison(sortSequence);
            var atkComparison     = new CardAttackComparison(sortSequence);
            var rarComparison     = new CardRarityComparison(sortSequence);
            var acqComparison     = new CardAcquisitionComparison(sortSequence);
            var costComparison    = new CardCostComparison(sortSequence);

            topComparison.SetNextComparison(elementComparison).
            SetNextComparison(idComparison).      
            SetNextComparison(levelComparison).      
            SetNextComparison(hpComparison).      
            SetNextComparison(atkComparison).     
            SetNextComparison(rarComparison).     
            SetNextComparison(acqComparison).     
            SetNextComparison(costComparison);

            return topComparison.Order(ascCard, descCard);
        }

        /// <summary>
        /// 属性の昇順比較メソッド
        /// </summary>
        public static int CompareElementAsc(SortCardEntity ascCard, SortCardEntity descCard)
        {
            // Fixes the ascending flag for the element chain.
            return CompareElement(ascCard, descCard, true);
        }

        /// <summary>
        /// 属性の降順比較メソッド
        /// </summary>
        public static int CompareElementDesc(SortCardEntity ascCard, SortCardEntity descCard)
        {
            // Fixes the descending flag for the element chain.
            return CompareElement(ascCard, descCard, false);
        }


        /// <summary>
        /// 入手日時の比較メソッド
        /// </summary>
        public static int CompareAcquisition(SortCardEntity ascCard, SortCardEntity descCard, bool sortSequence)
        {
            // Acquisition moves into the key slot, and cost becomes the final link.
            var topComparison   = new CardMemberComparison(sortSequence) as CardComparison;
            var acqComparison   = new CardAcquisitionComparison(sortSequence);
            var idComparison    = new CardIdComparison(sortSequence);
            var levelComparison = new CardLevelComparison(sortSequence);
            var hpComparison    = new CardHpComparison(sortSequence);
            var atkComparison   = new CardAttackComparison(sortSequence);
            var rarComparison   = new CardRarityComparison(sortSequence);
            var costComparison  = new CardCostComparison(sortSequence);

            topComparison.SetNextComparison(acqComparison).
            SetNextComparison(idComparison).      
            SetNextComparison(levelComparison).      
            SetNextComparison(hpComparison).     
            SetNextComparison(atkComparison).     
            SetNextComparison(rarComparison).     
            SetNextComparison(costComparison);

            return topComparison.Order(ascCard, descCard);
        }

        /// <summary>
        /// 入手日時の昇順比較メソッド
        /// </summary>
        public static int CompareAcquisitionAsc(SortCardEntity ascCard, SortCardEntity descCard)
        {
            // Fixes the ascending flag for the acquisition chain.
            return CompareAcquisition(ascCard, descCard, true);
        }

        /// <summary>
        /// 入手日時の降順比較メソッド
        /// </summary>
        public static int CompareAcquisitionDesc(SortCardEntity ascCard, SortCardEntity descCard)
        {
            // Fixes the descending flag for the acquisition chain.
            return CompareAcquisition(ascCard, descCard, false);
        }


        /// <summary>
        /// コストの比較メソッド
        /// </summary>
        public static int CompareCost(SortCardEntity ascCard, SortCardEntity descCard, bool sortSequence)
        {
            // Cost leads after member grouping, so acquisition becomes the final link.
            var topComparison   = new CardMemberComparison(sortSequence) as CardComparison;
            var costComparison  = new CardCostComparison(sortSequence);
            var idComparison    = new CardIdComparison(sortSequence);
            var levelComparison = new CardLevelComparison(sortSequence);
            var hpComparison    = new CardHpComparison(sortSequence);
            var atkComparison   = new CardAttackComparison(sortSequence);
            var rarComparison   = new CardRarityComparison(sortSequence);
            var acqComparison   = new CardAcquisitionComparison(sortSequence);

            topComparison.SetNextComparison(costComparison).
            SetNextComparison(idComparison).      
            SetNextComparison(levelComparison).      
            SetNextComparison(hpComparison).     
            SetNextComparison(atkComparison).     
            SetNextComparison(rarComparison).     
            SetNextComparison(acqComparison);

            return topComparison.Order(ascCard, descCard);
        }

        /// <summary>
        /// コストの昇順比較メソッド
        /// </summary>
        public static int CompareCostAsc(SortCardEntity ascCard, SortCardEntity descCard)
        {
            // Fixes the ascending flag for the cost chain.
            return CompareCost(ascCard, descCard, true);
        }

        /// <summary>
        /// コストの降順比較メソッド
        /// </summary>
        public static int CompareCostDesc(SortCardEntity ascCard, SortCardEntity descCard)
        {
            // Fixes the descending flag for the cost chain.
            return CompareCost(ascCard, descCard, false);
        }


        /// <summary>
        /// 種類の比較メソッド
        /// </summary>
        public static int CompareCategory(SortCardEntity ascCard, SortCardEntity descCard, bool sortSequence)
        {
            // Category is not one of the shared stats, so like element it gets a nine-link chain.
            var topComparison   = new CardMemberComparison(sortSequence) as CardComparison;

            var categoryComparison = new CardCategoryComparison(sortSequence);

            // levelComparison is declared before idComparison, but the chain below still puts the
            // id ahead of level, as the other chains do.
            var levelComparison = new CardLevelComparison(sortSequence);
            var idComparison    = new CardIdComparison(sortSequence);
            var hpComparison    = new CardHpComparison(sortSequence);
            var atkComparison   = new CardAttackComparison(sortSequence);
            var rarComparison   = new CardRarityComparison(sortSequence);
            var acqComparison   = new CardAcquisitionComparison(sortSequence);
            var costComparison  = new CardCostComparison(sortSequence);

            topComparison.SetNextComparison(categoryComparison).
            SetNextComparison(idComparison).      
            SetNextComparison(levelComparison).
            SetNextComparison(hpComparison).      
            SetNextComparison(atkComparison).     
            SetNextComparison(rarComparison).     
            SetNextComparison(acqComparison).     
            SetNextComparison(costComparison);

            return topComparison.Order(ascCard, descCard);
        }


        /// <summary>
        /// 種類の昇順比較メソッド
        /// </summary>
        public static int CompareCategoryAsc(SortCardEntity ascCard, SortCardEntity descCard)
        {
            // Fixes the ascending flag for the category chain.
            return CompareCategory(ascCard, descCard, true);
        }

        /// <summary>
        /// 種類の降順比較メソッド
        /// </summary>
        public static int CompareCategoryDesc(SortCardEntity ascCard, SortCardEntity descCard)
        {
            // Fixes the descending flag for the category chain.
            return CompareCategory(ascCard, descCard, false);
        }


        // 限界突破
        public static int CompareBeyondMaxLevel(SortCardEntity ascCard, SortCardEntity descCard, bool sortSequence)
        {
            // Built like the element and category chains: the limit-break value in the key slot,
            // followed by the id and all six shared stats.
            var topComparison     = new CardMemberComparison(sortSequence) as CardComparison;
            var beyondComparison  = new CardBeyondMaxLevelComparison(sortSequence);
            var idComparison      = new CardIdComparison(sortSequence);
            var levelComparison   = new CardLevelComparison(sortSequence);
            var hpComparison      = new CardHpComparison(sortSequence);
            var atkComparison     = new CardAttackComparison(sortSequence);
            var rarComparison     = new CardRarityComparison(sortSequence);
            var acqComparison     = new CardAcquisitionComparison(sortSequence);
            var costComparison    = new CardCostComparison(sortSequence);

            topComparison.SetNextComparison(beyondComparison).
            SetNextComparison(idComparison).      
            SetNextComparison(levelComparison).      
            SetNextComparison(hpComparison).      
            SetNextComparison(atkComparison).     
            SetNextComparison(rarComparison).     
            SetNextComparison(acqComparison).     
            SetNextComparison(costComparison);

            return topComparison.Order(ascCard, descCard);
        }

        /// <summary>
        /// 限界突破の昇順比較メソッド
        /// </summary>
        public static int CompareBeyondMaxLevelAsc(SortCardEntity ascCard, SortCardEntity descCard)
        {
            // Fixes the ascending flag for the limit-break chain.
            return CompareBeyondMaxLevel(ascCard, descCard, true);
        }

        /// <summary>
        /// 限界突破の降順比較メソッド
        /// </summary>
        public static int CompareBeyondMaxLevelDesc(SortCardEntity ascCard, SortCardEntity descCard)
        {
            // Fixes the descending flag for the limit-break chain.
            return CompareBeyondMaxLevel(ascCard, descCard, false);
        }


        /// <summary>
        /// スキルレベルの比較メソッド
        /// </summary>
        public static int CompareSkillLevel(SortCardEntity ascCard, SortCardEntity descCard, bool sortSequence)
        {
            var topComparison       = new CardMemberComparison(sortSequence) as CardComparison;
            // Skill level takes the key slot; it is another nine-link chain, since skill level is
            // not among the shared stats.
            var skillLevelComparison= new CardSkillLevelComparison(sortSequence);

            var idComparison    = new CardIdComparison(sortSequence);
            var levelComparison = new CardLevelComparison(sortSequence);
            var hpComparison    = new CardHpComparison(sortSequence);
            var atkComparison   = new CardAttackComparison(sortSequence);
            var rarComparison   = new CardRarityComparison(sortSequence);
            var acqComparison   = new CardAcquisitionComparison(sortSequence);
            var costComparison  = new CardCostComparison(sortSequence);

            // For skill level, the id comparison comes second and level third.
            topComparison.SetNextComparison(skillLevelComparison).
            SetNextComparison(idComparison).
            SetNextComparison(levelComparison).      
            SetNextComparison(hpComparison).      
            SetNextComparison(atkComparison).     
            SetNextComparison(rarComparison).     
            SetNextComparison(acqComparison).     
            SetNextComparison(costComparison);

            return topComparison.Order(ascCard, descCard);
        }

        /// <summary>
        /// スキルレベルの昇順比較メソッド
        /// </summary>
        public static int CompareSkillLevelAsc(SortCardEntity ascCard, SortCardEntity descCard)
        {
            // Fixes the ascending flag for the skill level chain.
            return CompareSkillLevel(ascCard, descCard, true);
        }

        /// <summary>
        /// スキルレベルの降順比較メソッド
        /// </summary>
        public static int CompareSkillLevelDesc(SortCardEntity ascCard, SortCardEntity descCard)
        {
            // Fixes the descending flag for the skill level chain, which is the last comparer this
            // controller offers.
            return CompareSkillLevel(ascCard, descCard, false);
        }
    }
}
