/*
 * Prepares the save data and shared static state for a board-game session, then starts the map
 * load. Start is a Unity coroutine with two paths, chosen by whether a save file can be read. With
 * a save file, it restores the menu, deck and helper statics from the save and waits on the data
 * config, event and stage master requests. Without one, it builds fresh session data from the
 * deck, the formation bonuses and the stage master, then writes the save file. Both paths then
 * rebuild the skill slots, hide the UI root and start a map-information connection. StartRequest
 * waits for that connection to finish, then loads a per-stage file chosen by platform.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using Sugoroku.Api.Data;
using Sugoroku.Api.Db.Master;
using Sugoroku.Api.Db.User;
using Sugoroku.Api.Card;
using Sugoroku.Card;
using Sugoroku.Card.Formation;

public class EnterProceedManager : MonoBehaviour
{
	/// <summary>
	/// Assigned only on the new-session path, from the header's user broker, and read there for the
	/// Orb count.
	/// </summary>
	private UserApiBroker UserData;
    /// <summary>
    /// Formation calculator. SetSkill takes the deck, and the combo and parallel arrays it then
    /// returns are indexed by party slot.
    /// </summary>
    private PositionSFormation pskl = new PositionSFormation();

	/// <summary>
	/// Runs last, started by Start after the map-information connection has begun. It polls once
	/// per frame until that connection ends and deletes the instance before the next steps run.
	/// </summary>
	IEnumerator StartRequest()
	{
        // コンティニュー時のマップと敵の情報確認
        while (MapNeedInfomationApi.Instance.isConnect())
        {
            yield return null;
        }
        // 削除
        MapNeedInfomationApi.deleteInstance();
        // Writes the menu indices back into the save as shorts. A tutorial WorldIndex of -1 is
        // stored as -1.
        SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.Category = (short)MainQuestMenu.CategoryId;
        SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.World = (short)MainQuestMenu.WorldIndex;
        SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.Stage = (short)MainQuestMenu.StageIndex;
	    // The world and stage indices are zero-based, so one is added, and each part is padded to
	    // two digits. For example, CategoryId 3, WorldIndex 0 and StageIndex 4 give
	    // "inst_C03_W01_S05.txt". A tutorial WorldIndex of -1 becomes "W00".
	    string InstallFileName =
	        "inst_C" + MainQuestMenu.CategoryId.ToString("00") +
	        "_W" + (MainQuestMenu.WorldIndex + 1).ToString("00") +
	        "_S" + (MainQuestMenu.StageIndex + 1).ToString("00") +
	        ".txt";
	    // Only an iPhone player gets the "iOS/" prefix. Android and every other platform,
	    // including the editor, fall through to "Android/".
	    if (Application.platform == RuntimePlatform.Android)
	    {
	        InstallFileName = "Android/" + InstallFileName;
	    }
	    else if (Application.platform == RuntimePlatform.IPhonePlayer)
	    {
	        InstallFileName = "iOS/" + InstallFileName;
	    }
	    else
	    {
	        InstallFileName = "Android/" + InstallFileName;
	    }
	    InstSystem.Load(InstallFileName,"Map");
	}

    /// <summary>
    /// Builds the fixed six-card tutorial party at level 60, with zero user and unique ids and no
    /// boosts. The array is wrapped in a new List. The tutorial branches use it in place of the
    /// deck list.
    /// </summary>
    public static IList<UserCardTableEntity> getPartyCardList()
    {
        UserCardTableEntity[] cards = new UserCardTableEntity[6];
        UserCardTableEntity card = null;
        // Card ids for slots 0 to 5 in order. Each one is non-zero, so the skill loop in Start
        // never treats a tutorial card as the helper.
        int[] CardIdList = { 209, 241, 243, 245, 257, 261 };

        for (int i = 0; i < 6; i++)
        {
            card = new UserCardTableEntity();

            card.UserId = 0;
            card.UniqueCardId = 0;
            card.CardId = CardIdList[i];
            card.Level = 60;
            card.Exp = 0;
            card.BoostHp = 0;
            card.BoostAtk = 0;
            card.FlagDelete = 0;
            // Only slot 0 is marked as the friend card.
            card.isFriend = (i == 0) ? true : false;

            cards[i] = card;
        }
        return new List<UserCardTableEntity>(cards);
    }

    /// <summary>
    /// Unity runs an IEnumerator Start as a coroutine, so each yield return null waits one frame
    /// while a request finishes.
    /// </summary>
    private IEnumerator Start()
	{
		// The SaveManager singleton must be attached before Instance is read on the next line.
		SaveManagerBase<SaveManager>.Attach<SaveManager>("SaveManager");
		
		// True means resume from the save file. False means build a new session and write it.
		bool fExistSaveData = SingletonMonoBehaviour<SaveManager>.Instance.Read(SaveManager.saveFileName);

        var cardApplicationController = GameObject.Find ("Card Application Controller").GetComponent<CardApplicationController> ();

        CardApplicationContext cardApplicationContext;
        cardApplicationContext = GameObject.Find ("Card Application Context").GetComponent<CardApplicationContext> ();
        
        CardApplicationService service = new CardApplicationService (cardApplicationContext.MasterCardDictionary);
        
        // DeckDictionary keys are one-based, so DeckIdx 0 reads key 1. At this point DeckIdx still
        // holds the menu's value; the resume path looks the deck up again after restoring DeckIdx
        // from the save.
        DeckTableEntity deck = cardApplicationContext.DeckDictionary [MainDeckManager.DeckIdx + 1];
        
        IList<UserCardTableEntity> userCardList;
        // Deck cards plus the helper. Later loops recognise the helper by UniqueCardId 0.
        userCardList = cardApplicationContext.GetUserCardListInDeckAddingFriend(deck);

        // Starts empty. The resume path and the new-session helper slot replace it, and it is
        // passed to the special-effect skill setup near the end.
        UserCardTableEntity friendCard = new UserCardTableEntity();

        // Stays null unless the saved event category is set, or the new-session path finds a point
        // event.
        EventBaseEntity nowEventData = null;

        if ( fExistSaveData )
		{
            SaveManager.SugorokuData sugorokudata = SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata;

            // Restores the menu and deck statics from the save, so the rest of this method and the
            // map scene see the resumed stage.
            MainQuestMenu.CategoryId = sugorokudata.data.Category;
            MainQuestMenu.WorldId = sugorokudata.data.StockCard.StockWorldId; 
			MainQuestMenu.WorldIndex = sugorokudata.data.World;
			MainQuestMenu.StageIndex = sugorokudata.data.Stage;
			MainDeckManager.DeckIdx  = sugorokudata.data.DeckIndex;
			
            // A saved tutorial below progress 50 resumes with the fixed tutorial party. The
            // helper's friend flag comes from the save, and HelperIndex is reset to slot 0.
            if (sugorokudata.data.IsTutorial && GlobalTutorial.Progress < 50)
            {
                // Tutorial Section
                MainQuestMenu.WorldName = "チュートリアルステージ";

                userCardList = EnterProceedManager.getPartyCardList();
                FriendMenu.FriendData = new FriendMasterTableEntity();
                FriendMenu.FriendData.isFriend = sugorokudata.data.HelperData.isFriend;

                SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.HelperIndex = 0;
            }
            else
            {
                // A saved tutorial at progress 50 or above keeps the tutorial name. Otherwise the
                // world name comes from the world master, and if no entry is found the previous
                // WorldName is kept.
                if (sugorokudata.data.IsTutorial)
                {
                    MainQuestMenu.WorldName = "チュートリアルステージ";
                }
                else
                {
                    var mainApi = GameObject.Find("MainApiBroker").GetComponent<MainApiBroker>();

                    WorldMasterTableEntity worldMaster = mainApi.GetWorldMasterTable(MainQuestMenu.WorldId);

                    if (worldMaster != null)
                    {
                        MainQuestMenu.WorldName = worldMaster.Name;
                    }
                }

                // Looked up again because DeckIdx has only now been restored from the save.
                deck = cardApplicationContext.DeckDictionary[MainDeckManager.DeckIdx + 1];
                userCardList = cardApplicationContext.GetUserCardListInDeckAddingFriend(deck);

                FriendMenu.FriendData = new FriendMasterTableEntity();
                FriendMenu.FriendData.CardId = sugorokudata.data.HelperData.CardId;
                FriendMenu.FriendData.isFriend = sugorokudata.data.HelperData.isFriend;

                // 世界が変わるとひくユーザーデータからは取らないので、ここで用意しておく
                friendCard = new UserCardTableEntity();
                // Rebuilds the helper card from the saved CardId and friend flag only, for the
                // special-effect skill setup later.
                friendCard.CardId = (short)FriendMenu.FriendData.CardId;
                friendCard.isFriend = FriendMenu.FriendData.isFriend;

                // ヘルパーカードのインデックス取得
                for (int i = 0; i < userCardList.Count; i++)
                {
                    // The loop does not stop at the first match, so the last slot with
                    // UniqueCardId 0 becomes HelperIndex. If no slot matches, the saved
                    // HelperIndex is kept.
                    if (userCardList[i].UniqueCardId == 0)
                    {
                        SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.HelperIndex = i;
                    }
                }
            }

            // The request is started, then the static finish flag is polled once per frame.
            DataApiBroker.Instance.RequestDataConfig(null);
            while (!DataApiBroker.IsDataConfigFinish)
            {
                // 固定データをとっている
                yield return null;
            }

            //セーブデータチェック、イベントAPIが必要になります。
            EventApiBroker.Instance.connection(true);
            // connection(true) starts the event request, and isConnect stays true until it
            // finishes.
            while (EventApiBroker.Instance.isConnect())
            {
                yield return null;
            }

            // The saved event is restored into the menu. An event entity is built only when the
            // category is not None, and it is later passed to the special-effect skill setup.
            MainQuestMenu.EventCategory = (AppEventDefine.Category)sugorokudata.data.Event.Category;
            MainQuestMenu.EventVersion = sugorokudata.data.Event.Version;
            // イベント情報の設定
            if (MainQuestMenu.EventCategory != AppEventDefine.Category.None)
            {
                nowEventData = new EventBaseEntity();
                nowEventData.category = MainQuestMenu.EventCategory;
                nowEventData.version = MainQuestMenu.EventVersion;
            }

            //ステージAPIが必要になります。
            GameObject stageApiObj = new GameObject("MainStageApiBroker", new System.Type[] { typeof(MainStageApiBroker) });
            // Creating a GameObject with the component type attaches MainStageApiBroker. The loop
            // waits until the master list is done and the static dictionary exists.
            var stageApi = stageApiObj.GetComponent<MainStageApiBroker>();
            while (!stageApi.IsFinishMasterList || MainStageApiBroker.stageMasterDictionary == null)
            {
                yield return null;
            }

            Log.i(" MainQuestMenu.WorldId = " + MainQuestMenu.WorldId + ", " + MainQuestMenu.StageIndex);
            // The stage entry is read by WorldId and then by StageIndex, both taken from the save
            // above.
            MainQuestMenu.StageInfo = MainStageApiBroker.stageMasterDictionary[MainQuestMenu.WorldId][MainQuestMenu.StageIndex];
        }
		else
		{
			// New session. The save data is reset before any field is filled.
			SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.Initialize();
            // Outside the tutorial, or from progress 50 on, the instance code and scenario status
            // come from the StartApiBroker object, which is destroyed after use. Early tutorial
            // steps load the data config instead.
            if (!GlobalTutorial.IsTutorial || GlobalTutorial.Progress >= 50)
            {
				GameObject startobj = GameObject.Find("StartApiBroker");
				var start = startobj.GetComponent<StartApiBroker>().StartTable;
	            SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.InstanceCode    = start.InstanceCode;
	            SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.ScenarioStatus  = start.ScenarioStatus;	
				GameObject.Destroy( startobj );
			}
			else
			{
				//固定で必要になるデータ
				DataApiBroker.Instance.RequestDataConfig(null);
	            while( !DataApiBroker.IsDataConfigFinish )
	            {
	                yield return null;
	            }
			}

			// Progress exactly 50 selects tutorial stage index 1. Below 50 selects stage 0, which
			// also fetches the stage master, sets the background and swaps in the fixed tutorial
			// party.
			if (GlobalTutorial.IsTutorial && GlobalTutorial.Progress == 50)
			{
	            SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.IsTutorial = true;
				MainQuestMenu.WorldId = 9001;
	            MainQuestMenu.WorldIndex = -1;
				MainQuestMenu.StageIndex = 1;
            }
            else if (GlobalTutorial.IsTutorial && GlobalTutorial.Progress < 50)
            {
                // Tutorial Section
                SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.IsTutorial = true;
                MainQuestMenu.WorldId = 9001;
                MainQuestMenu.WorldIndex = -1;
                MainQuestMenu.StageIndex = 0;

                //ステージAPIが必要になります。
                GameObject stageApiObj = new GameObject("MainStageApiBroker", new System.Type[] { typeof(MainStageApiBroker) });
                var stageApi = stageApiObj.GetComponent<MainStageApiBroker>();
                while (!stageApi.IsFinishMasterList || MainStageApiBroker.stageMasterDictionary == null)
                {
                    yield return null;
                }

                MainQuestMenu.StageInfo = MainStageApiBroker.stageMasterDictionary[MainQuestMenu.WorldId][MainQuestMenu.StageIndex];
                if (MainQuestMenu.StageInfo != null)
                {
                    MainQuestMenu.BackGroundFile = MainQuestMenu.StageInfo.BackGround;
                }

                // Tutorial Cards
                userCardList = EnterProceedManager.getPartyCardList();
            }

			// Looked up by full hierarchy path under the UI root.
			UserData = GameObject.Find("UI Root/UnDestroyObjects/MainHeader/User Api Broker").GetComponent<UserApiBroker>();

			// The Orb count is narrowed to sbyte for the save.
			SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.Item.Orb  = (sbyte)UserData.userStatusTableEntity.Orb;

			//全カード取ります
            CardApplicationService cardApplicationService = new CardApplicationService(cardApplicationContext.MasterCardDictionary);
            
			// 隊列取ります
            pskl.SetSkill(deck);
            PotisionSkill[] combo    = pskl.GetCombo();
            PotisionSkill[] parallel = pskl.GetParallel();
			
            EventBaseEntity tempEventData = null;
			// マエストロで使用するボスの場合があるため
            if (MainQuestMenu.CategoryId == 3)
            {
                tempEventData = new EventBaseEntity();
                tempEventData.category = MainQuestMenu.EventCategory;
                tempEventData.version = MainQuestMenu.EventVersion;
            }

			// カードの数調べます
			int cardCount = userCardList.Count;
			if( cardCount > 6 )
				cardCount = 6;

			// 体力・エリクサー半減処理
            bool costover = false;
            // Cost is checked only from tutorial progress 50 on. If the deck's cost is over the
            // user's CostMax, each card's attack and the HP totals are halved. For example, cost
            // 55 against a maximum of 50 halves a total HP of 20000 to 10000.
            if (GlobalTutorial.Progress >= 50)
            {
                CardFormationService cardFormationService = new CardFormationService(cardApplicationContext.MasterCardDictionary);
                int costCurrent = cardFormationService.CalculateCostInDeck(userCardList, (tempEventData != null), tempEventData);
                UserApiBroker USR = GameObject.Find("User Api Broker").GetComponent<UserApiBroker>();
                int costMax = USR.userStatusTableEntity.CostMax;

                // cost半減のチェックをここにもかいておく
                if (costCurrent > costMax)
                {
                    costover = true;
                }
            }

			for( int i = 0; i < cardCount; i++ )
			{
                int hp = 0;
                int atk = 0;

                // The early tutorial uses only master values scaled by the formation percentage.
                // Slot 5 overrides them with fixed attack and HP.
                if (GlobalTutorial.IsTutorial && GlobalTutorial.Progress < 50)
                {
                    // Tutorial.　マスター情報しか使用しない　
                    UserCardTableEntity userCard = userCardList[i];

                    SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.PlayerParam[i] = new SaveManager.SugorokuData.UnitParameter();

                    // Attack times (1 + combo%/100), truncated to short. For example, attack 1000
                    // with a combo Val of 20 gives 1200.
                    SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.PlayerParam[i].Attack = (short)(cardApplicationService.GetCurrentAttack(userCard) * (1f + combo[i].Val / 100f));
                    if (i == 5)
                    {
                        SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.PlayerParam[i].Attack = 4846;
                    }

                    SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.PlayerParam[i].CardId = (short)userCard.CardId;
                    SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.PlayerParam[i].HpRevise = 1.0f;
                    SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.PlayerParam[i].AtkRevise = 1.0f;
                    SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.PlayerParam[i].exist = true;
                    SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.PlayerParam[i].Kind = (byte)(cardApplicationService.GetElement(userCard));
                    SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.PlayerParam[i].skillLevel = userCard.BoostSkillLv;

                    if (i == 5)
                    {
                        SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.TotalHp += 11847;
                        SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.TotalMaxHp += 11847;
                    }
                    else
                    {
                        // HP is scaled by the parallel percentage in the same way. For example,
                        // 2000 with a Val of 10 adds 2200 to both totals.
                        SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.TotalHp += (int)(cardApplicationService.GetCurrentHp(userCard) * (1f + parallel[i].Val / 100f));
                        SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.TotalMaxHp += (int)(cardApplicationService.GetCurrentHp(userCard) * (1f + parallel[i].Val / 100f));
                    }

                    SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.SkillProgressTurn[i] = 0;

                    // Slot 0 becomes the friend helper. This later adds one to the roulette
                    // maximum and lets its leader and board skills apply.
                    if (i == 0)
                    {
                        FriendMenu.FriendData = new FriendMasterTableEntity();
                        FriendMenu.FriendData.CardId = userCard.CardId;
                        FriendMenu.FriendData.isFriend = true;
                    }
                }
                else
                {
                    UserCardTableEntity userCard = null;
                    // The helper slot is built from FriendData, because it has no owned-card
                    // record to look up. HelperIndex ends on the last helper slot.
                    if (userCardList[i].UniqueCardId == 0)
                    {
                        // ヘルパーはid=0のため、ユーザーにキャッシュされる際に変換している
                        friendCard = new UserCardTableEntity();
                        friendCard.Copy(FriendMenu.FriendData);
                        userCard = friendCard;
                        SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.HelperIndex = i;
                    }
                    else
                    {
                        userCard = cardApplicationContext.GetUserCard(userCardList[i].UniqueCardId);
                    }

                    SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.PlayerParam[i] = new SaveManager.SugorokuData.UnitParameter();

                    SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.PlayerParam[i].CardId = (short)userCard.CardId;
                    SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.PlayerParam[i].HpRevise = 1.0f;
                    SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.PlayerParam[i].AtkRevise = 1.0f;
                    SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.PlayerParam[i].exist = true;
                    SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.PlayerParam[i].Kind = (byte)(cardApplicationService.GetElement(userCard));
                    SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.PlayerParam[i].skillLevel = userCard.BoostSkillLv;

                    int cardHp = (int)cardApplicationService.GetCurrentHp(userCard);
                    // HP and attack start from the formation-adjusted values returned by
                    // CalculationAddingValue.
                    hp = parallel[i].CalculationAddingValue(cardHp);

                    // Attack値の設定 + 攻撃の隊列補正の加算
                    int cardAtk = (int)cardApplicationService.GetCurrentAttack(userCard);
                    atk = combo[i].CalculationAddingValue(cardAtk);

                    // 特殊効果型のスキルチェック
                    if (tempEventData != null)
                    {
                        // Only for category 3 stages. A category 15 skill raises HP for type 2,
                        // attack for type 1, and both for type 3.
                        SkillTableEntity skill = SpecialEffectSkillManager.Instance.getSpecialEffectSkillDataInUserCard(cardApplicationContext, userCard, tempEventData);

                        if (skill != null && skill.Category == 15)
                        {
                            // ヘルパーは、フレンド設定不可の場合は反映しない
                            if (userCardList[i].UniqueCardId != 0 || (FriendMenu.FriendData.isFriend && skill.FriendEnable))
                            {
                                if (skill.Type == 2 || skill.Type == 3)
                                {
                                    // The increment is computed from the base cardHp, not the
                                    // formation-adjusted hp, so the two bonuses add instead of
                                    // compounding. The same holds for attack below.
                                    hp += SpecialEffectSkillManager.Instance.getStatusUpCollectionValue(skill, cardHp);
                                }

                                if (skill.Type == 1 || skill.Type == 3)
                                {
                                    atk += SpecialEffectSkillManager.Instance.getStatusUpCollectionValue(skill, cardAtk);
                                }
                            }
                        }
                    }

                    // Attack + PositionSkillCalculation
                    SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.PlayerParam[i].Attack = (short)atk;

                    // HP adds up across slots into the party totals.
                    SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.TotalHp += hp;
                    SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.TotalMaxHp += hp;

                    // 体力・エリクサー半減処理
                    if (costover)
                    {
                        // Integer halving, so 1501 becomes 750.
                        SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.PlayerParam[i].Attack /= 2;
                    }

                    SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.SkillProgressTurn[i] = 0;
                }
            }
            // 体力・エリクサー半減処理
            if (costover)
            {
                // The totals are halved once, after every slot has been added.
                SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.TotalHp /= 2;
                SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.TotalMaxHp /= 2;
            }

            SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.Category        = (short)MainQuestMenu.CategoryId;
			SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.World           = (short)MainQuestMenu.WorldIndex;
			SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.Stage           = (short)MainQuestMenu.StageIndex;
			SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.DeckIndex       = (short)MainDeckManager.DeckIdx;
            SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.BackGround      = MainQuestMenu.BackGroundFile;
            // StageInfo must be set by this point. Its special rule, dice count, drop
            // probabilities and stock bonus keys are all read here.
            SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.SpecialRule     = MainQuestMenu.StageInfo.SpecialRule;

			//ルーレット関連
			SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.Roulette.MaxVal = (sbyte)MainQuestMenu.StageInfo.DiceCount;
			if(FriendMenu.FriendData.isFriend )
				SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.Roulette.MaxVal++;

			SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.Roulette.Val    = SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.Roulette.MaxVal;
			
			//サポートカード関連
			SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.HelperData = FriendMenu.FriendData;
		   	
		   	//降る石の抽選関連
		   	SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.Probability.Init(MainQuestMenu.StageInfo);
            // Reset to 0, then replaced with the slate count when travel info exists.
            SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.Item.Lithograph = 0;

            // 石盤情報 二重処理防止
			if( MainQuestMenu.StageTravelInfo != null )
			{
                SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.Item.Lithograph = (sbyte)MainQuestMenu.StageTravelInfo.GetSlateNum();
			}

			// イベント情報
            nowEventData = EventBaseEntity.getEventData(AppEventDefine.Category.Point, true);
            if (nowEventData == null)
            {
                SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.Event.PointOn = false; 
            }
            else
            {
                SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.Event.PointOn = true; 
            }
            // Event fields are cleared, and only category 3 stages store the menu's event category
            // and version.
            SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.Event.Category = 0;
            SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.Event.Version  = 0;

            if (MainQuestMenu.CategoryId == 3)
            {
                SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.Event.Category = (byte)MainQuestMenu.EventCategory;
                SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.Event.Version = MainQuestMenu.EventVersion;
            }

            // ストックカードボーナス情報

            StockBonusTableEntity.StockBonusData sbData;
            // The stock bonus is looked up by the stage's world and stage ids and stored with the
            // table's serial number. The table instance is deleted once copied.
            sbData = StockBonusTableEntity.Instance.getStockBonusData((uint)MainQuestMenu.StageInfo.WorldId, (uint)MainQuestMenu.StageInfo.StageId);
            SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.StockCard.InitStockCard((ushort)MainQuestMenu.StageInfo.WorldId, (ushort)MainQuestMenu.StageInfo.StageId,
                StockBonusTableEntity.Instance.BonusSerialNo, sbData.BonusID, sbData.BonusValue,
                sbData.BonusDefault);
            StockBonusTableEntity.deleteInstance();


            // Clears any special-effect skill info held in the battle data before the save is
            // written.
            SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.SpEffSkillInfo.Clear();
 
		   	// Once written, the next launch takes the resume path, because Read then finds this
		   	// file.
		   	SingletonMonoBehaviour<SaveManager>.Instance.Write(SaveManager.saveFileName);
		   	Log.i(" ****** Save First Data !!!! ");
		}
		
		//スキルデータ初期化
        int sugoroku_idx = 0; 
        // Next free entry in the shared Skill array. It grows across all six cards, so battle
        // skills are packed in slot order and then in skill-list order.
        int battle_idx = 0;

        // The special-effect skill list is rebuilt from scratch. It is filled only for category 3
        // stages, from the current deck, the helper card and the event.
        SpecialEffectSkillManager.delete();

        //歯車の場合だけ必要になる
		if( MainQuestMenu.CategoryId == 3 )
        {
            SpecialEffectSkillManager.Instance.setSpecialEffectSkillListInParty(MainDeckManager.DeckIdx, friendCard, nowEventData);
        }

		// Every slot is reset first. CharaIdx and CardID of -1 mark a slot as empty.
		for( int k = 0; k < SaveManager.PLAYER_SKILL_MAX; k++ )
 		{
 			SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.Skill[k]          = new SaveManager.SugorokuData.SkillInfo();
			SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.Skill[k].CharaIdx = -1;
			SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.Skill[k].CardID   = -1;
 		}
 			
		// Six party slots. Here the helper is detected by CardId 0 and its skills come from
		// FriendData's CardId.
		for( int j = 0; j < 6; j++ )
		{
            UserCardTableEntity currentUserCard = userCardList[j];
            bool fHelperCard = currentUserCard.CardId == 0;

            // スキルマスターを使用
            int cid = fHelperCard ? FriendMenu.FriendData.CardId : currentUserCard.CardId;
            CardMasterListJSONEntity masterCard = cardApplicationContext.GetMasterCardWithSkillIdList(cid);
            IList<CardSkillTableEntity> cardSkillList = masterCard.SkillList;

            foreach (var cardSkill in cardSkillList) 
            {
                // Each skill id in the card's master list is resolved to its full skill entry.
                var skill = cardApplicationContext.SkillDictionary[cardSkill.SkillId];

                if (skill.Category == (int)Sugoroku.Api.Db.Master.SkillTableEntity.CATEGORY.BATTLE)
                {
                    SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.Skill[battle_idx].Category = skill.Category;
                    SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.Skill[battle_idx].Cost = cardSkill.SkillTurn;
                    SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.Skill[battle_idx].CostItem     = skill.CostItem;
                    SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.Skill[battle_idx].GraphicId = skill.GraphicId;
                    SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.Skill[battle_idx].EffectValue1 = skill.EffectValue1;
                    SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.Skill[battle_idx].EffectValue2 = skill.EffectValue2;
                    SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.Skill[battle_idx].EffectValue3 = skill.EffectValue3;
                    SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.Skill[battle_idx].EffectValue4 = skill.EffectValue4;
                    SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.Skill[battle_idx].EffectValue5 = skill.EffectValue5;       
                    SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.Skill[battle_idx].Name = cardSkill.SkillName;
                    SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.Skill[battle_idx].SkillId   = skill.SkillId;
                    SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.Skill[battle_idx].Target = skill.Target;
                    SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.Skill[battle_idx].TargetId1 = skill.TargetId1;
                    SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.Skill[battle_idx].TargetId2 = skill.TargetId2;
                    SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.Skill[battle_idx].TargetId3 = skill.TargetId3;
                    SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.Skill[battle_idx].TargetId4 = skill.TargetId4;
                    SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.Skill[battle_idx].TargetId5 = skill.TargetId5;
                    SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.Skill[battle_idx].TargetId6 = skill.TargetId6;
                    SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.Skill[battle_idx].TargetId7 = skill.TargetId7;
                    SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.Skill[battle_idx].Turn = skill.Turn;
                    SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.Skill[battle_idx].Type = skill.Type;
                    // Records which party slot and card the battle skill came from.
                    SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.Skill[battle_idx].CharaIdx = (short)j;
                    SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.Skill[battle_idx].CardID = (short)cid;
                    SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.Skill[battle_idx].Effect = skill.Description;
					battle_idx++;
				}
                else if (skill.Category == (int)Sugoroku.Api.Db.Master.SkillTableEntity.CATEGORY.LEADER)
                {
                    // ヘルパーの場合は フレンドに登録されているか
                    if (j == 5 || (fHelperCard && FriendMenu.FriendData.isFriend))
                    {
                        int leaderindex = ((j == 5) ? 0 : 1);
                        SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.setLeaderSkill(leaderindex, skill, cardSkill);
                    }
				}
                else if (skill.Category == (int)Sugoroku.Api.Db.Master.SkillTableEntity.CATEGORY.SUGOROKU)
                {
                    //ヘルパーはフレンドは反映しない
                    if (!fHelperCard || FriendMenu.FriendData.isFriend)
                    {
                        // Stores a copy of the master skill and then sets this card's Cost and Name
                        // on it, so the shared entry in SkillDictionary stays as it is.
                        SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.SugorokuSkill[j]      = new SkillTableEntity();
                        SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.SugorokuSkill[j].copy(skill);
                        SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.SugorokuSkill[j].Cost = cardSkill.SkillTurn;
                        SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.SugorokuSkill[j].Name = cardSkill.SkillName;
                        sugoroku_idx++;
                    }
                }
			}
		}
		
		//宝箱スロット関連
		SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.SBSlotLotId = MainQuestMenu.StageInfo.SBSlotLotId;
		// Both lot ids are copied from StageInfo on both the resume and the new-session paths.
		SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.HBSlotLotId = MainQuestMenu.StageInfo.HBSlotLotId;

		// Card Infomation
		if (!System.IO.Directory.Exists(@Application.persistentDataPath + "/Card/Piece"))
		{	// カード情報用のPieceフォルダ作成
			// CreateDirectory also creates the missing parent Card folder.
			System.IO.Directory.CreateDirectory(@Application.persistentDataPath + "/Card/Piece");
		}

		// Battle HP is reset to 0 before the map starts.
		SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.NowHp = 0;

		GameObject.Find("UI Root").GetComponent<UIRootUndestroy>().SetDraw(false);
        // Starts the map-information request, passing the save's session-start flag. StartRequest
        // waits for this request to finish.
        MapNeedInfomationApi.Instance.connection(SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.IsSugorokuStart());

		// Starting StartRequest last means it polls the connection that was just opened.
		StartCoroutine(StartRequest());
	}
}
