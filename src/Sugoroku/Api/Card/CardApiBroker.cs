/*
 * Wraps each card and deck endpoint as a Request method that stores a strategy and starts a
 * GetJSON coroutine, paired with a private Respond method that parses the MiniJSON reply into
 * entities and hands them to that strategy's Execute. Start fires the five list requests and the
 * skill requests without waiting on any of them. Each Respond first checks apiException. Deck
 * update, synthetic and evolution report it through the strategy's Fail, while the others return
 * without calling anything. GetUserCard is public and static so that other brokers can parse a
 * user card from their own replies.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Sugoroku.Api.Db.Master;
using Sugoroku.Api.Db.User;
using Sugoroku.Api.Deck;
using Sugoroku.Card;

namespace Sugoroku.Api.Card
{
	/// <summary>
	/// The card and deck requests. On Start it loads what the card screens share (masters with
	/// their skills, parameters, evolutions, the user's cards and decks) through the strategies
	/// that store it in the CardApplicationContext.
	/// </summary>
	public class CardApiBroker : ApiBroker
	{
		private const string PATH_MASTER_LIST = "card/mlist";
		private const string PATH_USER_LIST = "card/ulist";
		private const string PATH_PARAMETERS_LIST = "card/params";
		private const string PATH_EVOLUTION_LIST = "card/evolutionlist";
		private const string PATH_SELL = "card/sell";
		private const string PATH_SYNTHETIC = "card/synthetic";
		private const string PATH_EVOLUTION = "card/evolution";
		private const string PATH_LOCK = "card/lock";
		private const string PATH_DECK_LIST = "deck/list";
		private const string PATH_DECK_UPDATE = "deck/update";

		/// <summary>
		/// Each field holds the strategy of the latest request of its kind. A second request made
		/// before the first reply replaces it, so both replies go to the newer strategy.
		/// </summary>
		private ICardMasterListStrategy cardMasterListStrategy = null;
		private ICardParametersListStrategy cardParametersListStrategy = null;
		private ICardEvolutionListStrategy cardEvolutionListStrategy = null;
		private ICardUserListStrategy cardUserListStrategy = null;
		private IDeckListStrategy deckListStrategy = null;
		private IDeckUpdateStrategy deckUpdateStrategy = null;
		private ICardSellStrategy cardSellStrategy = null;
		private ICardSyntheticStrategy cardSyntheticStrategy = null;
		private ICardEvolutionStrategy cardEvolutionStrategy = null;
		/// <summary>
		/// This is the target of RespondCardLock, and each RequestCardLock replaces it the same
		/// way.
		/// </summary>
		private LockButton lockButton = null;

		/// <summary>
		/// Both flags are set true only after the strategy's Execute returns and are never reset.
		/// They stay false if the reply carried an error.
		/// </summary>
		public bool IsCardMasterListFinish { get; private set; }
		public bool ISCardParametersListFinish { get; private set; }

		/// <summary>
		/// Each request is only started here. The replies are handled later in their own callbacks,
		/// and nothing here makes one wait for another.
		/// </summary>
		void Start ()
		{
			RequestCardParametersList (new CardParametersListStrategy ());
			RequestCardMasterList (new CardMasterListStrategy ());
			RequestCardEvolutionList (new CardEvolutionListStrategy ());
			RequestCardUserList (new CardUserListStrategy ());
			RequestDeckList (new DeckListStrategy ());
			// スキルマスタ (context.SkillDictionary) とスキルレベルの上昇率も共有する
			Sugoroku.Api.Skill.SkillApiBroker skillApi = gameObject.AddComponent<Sugoroku.Api.Skill.SkillApiBroker> ();
			skillApi.RequestSkillList (new SkillListStrategy ());
			skillApi.RequestSkillLevelUpValue ();
		}

		/// <summary>
		/// Convert turns a null value into 0 and throws OverflowException when a value does not fit
		/// the target type, such as -1 for a uint field.
		/// </summary>
		public static UserCardTableEntity GetUserCard (IDictionary info)
		{
			UserCardTableEntity userCard = new UserCardTableEntity ();
			userCard.UniqueCardId = Convert.ToUInt32 (info ["unique_card_id"]);
			userCard.UserId = Convert.ToInt32 (info ["user_id"]);
			userCard.CardId = Convert.ToInt32 (info ["card_id"]);
			userCard.Level = Convert.ToUInt32 (info ["level"]);
			userCard.Exp = Convert.ToUInt32 (info ["exp"]);
			userCard.BoostHp = Convert.ToUInt16 (info ["boost_hp"]);
			userCard.BoostAtk = Convert.ToUInt16 (info ["boost_atk"]);
			userCard.BoostSameSync = Convert.ToUInt16 (info ["boost_same_sync"]);
			userCard.BoostSkillLv = Convert.ToUInt16 (info ["boost_skill_lv"]);
			userCard.FlagDelete = Convert.ToSByte (info ["flag_delete"]);
			// Any nonzero is_friend value counts as a friend.
			userCard.isFriend = Convert.ToInt32 (info ["is_friend"]) != 0;
			userCard.Lock = Convert.ToUInt32 (info ["lock"]);
			// Dates go through Convert.ToDateTime, so the value must be a parsable date string or
			// a DateTime.
			userCard.DateInsert = Convert.ToDateTime (info ["date_insert"]);
			userCard.DateUpdate = Convert.ToDateTime (info ["date_update"]);
			return userCard;
		}

		/// <summary>
		/// Builds one skill row of a master card. skill_name is cast directly, so it must be a
		/// string or null.
		/// </summary>
		private CardSkillTableEntity GetCardSkill (IDictionary info)
		{
			CardSkillTableEntity cardSkill = new CardSkillTableEntity ();
			cardSkill.CardId = Convert.ToUInt32 (info ["card_id"]);
			cardSkill.SkillId = Convert.ToUInt32 (info ["skill_id"]);
			cardSkill.SkillName = (string)info ["skill_name"];
			cardSkill.SkillTurn = Convert.ToByte (info ["skill_turn"]);
			cardSkill.SkillLevelType = Convert.ToUInt16 (info ["skill_level_type"]);
			return cardSkill;
		}

		/// <summary>
		/// The strategy is stored before the request starts, because the response callback reads
		/// the field.
		/// </summary>
		public void RequestCardMasterList (ICardMasterListStrategy cardMasterListStrategy)
		{
			this.cardMasterListStrategy = cardMasterListStrategy;

			IDictionary<string, string> queryDictionary = new Dictionary<string, string> ();
			// The query adds skill_info=1, and RespondCardMasterList reads an optional skill_list
			// for each card.
			queryDictionary.Add ("skill_info", "1");

			StartCoroutine (GetJSON (PATH_MASTER_LIST, RespondCardMasterList, queryDictionary));
		}

		private void RespondCardMasterList (string json)
		{
			// On error the strategy is not called, and IsCardMasterListFinish stays false.
			if (this.apiException != null) {
				return;
			}
			IDictionary jsonDictionary = (IDictionary)MiniJSON.Json.Deserialize (json);

			IDictionary<int, CardMasterListJSONEntity> cardDictionary = new Dictionary<int, CardMasterListJSONEntity> ();
			// Keys of the top-level object are ignored. Each card is stored under its CardId as
			// set by CardBookApiBroker.GetCard, so a repeated id keeps the last card.
			foreach (IDictionary cardInfo in jsonDictionary.Values) {
				CardMasterListJSONEntity card = new CardMasterListJSONEntity ();
				CardBookApiBroker.GetCard (card, cardInfo);
				// A missing or non-array skill_list leaves the card with no added skills.
				IList skillList = cardInfo ["skill_list"] as IList;
				if (skillList != null) {
					foreach (IDictionary skillInfo in skillList) {
						card.SkillList.Add (GetCardSkill (skillInfo));
					}
				}
				cardDictionary [card.CardId] = card;
			}

			// The finish flag is set after Execute, so a poller sees it only once the strategy has
			// received the list.
			cardMasterListStrategy.Execute (cardDictionary);
			this.IsCardMasterListFinish = true;
		}

		public void RequestCardParametersList (ICardParametersListStrategy cardParametersListStrategy)
		{
			this.cardParametersListStrategy = cardParametersListStrategy;

			StartCoroutine (GetJSON (PATH_PARAMETERS_LIST, RespondCardParametersList));
		}

		private void RespondCardParametersList (string json)
		{
			if (this.apiException != null) {
				return;
			}
			IDictionary jsonDictionary = (IDictionary)MiniJSON.Json.Deserialize (json);

			CardParametersListJSONEntity parameters = new CardParametersListJSONEntity ();
			// The reply has four sections (rare, sub_rare, type and category), each an object of
			// records. Every record is stored under its own id field, so for a repeated id the
			// last record wins.
			foreach (IDictionary info in ((IDictionary)jsonDictionary ["rare"]).Values) {
				ConfigCardRareTableEntity rare = new ConfigCardRareTableEntity ();
				rare.Rare = Convert.ToByte (info ["rare"]);
				rare.Name = (string)info ["name"];
				rare.LevelMax = Convert.ToUInt32 (info ["level_max"]);
				rare.ExpBase = Convert.ToUInt32 (info ["exp_base"]);
				rare.HpBase = Convert.ToUInt32 (info ["hp_base"]);
				rare.AtkBase = Convert.ToUInt32 (info ["atk_base"]);
				rare.SyntheticBase = Convert.ToUInt32 (info ["synthetic_base"]);
				rare.SyntheticMedal = Convert.ToUInt32 (info ["synthetic_medal"]);
				rare.SellMedal = Convert.ToUInt32 (info ["sell_medal"]);
				rare.SellRing = Convert.ToUInt32 (info ["sell_ring"]);
				rare.BoostHpLimit = Convert.ToUInt32 (info ["boost_hp_limit"]);
				rare.BoostAtkLimit = Convert.ToUInt32 (info ["boost_atk_limit"]);
				// Rare is a byte key, so a rarity value above 255 throws during conversion.
				parameters.ConfigCardRarityDictionary [rare.Rare] = rare;
			}
			foreach (IDictionary info in ((IDictionary)jsonDictionary ["sub_rare"]).Values) {
				ConfigCardSubRareTableEntity subRare = new ConfigCardSubRareTableEntity ();
				subRare.SubRare = Convert.ToInt32 (info ["sub_rare"]);
				subRare.Name = (string)info ["name"];
				subRare.Magnification = Convert.ToSingle (info ["magnification"]);
				parameters.ConfigCardSubRarityDictionary [subRare.SubRare] = subRare;
			}
			foreach (IDictionary info in ((IDictionary)jsonDictionary ["type"]).Values) {
				ConfigCardTypeTableEntity type = new ConfigCardTypeTableEntity ();
				type.Type = Convert.ToInt32 (info ["type"]);
				type.Name = (string)info ["name"];
				type.MagnificationHp = Convert.ToSingle (info ["magnification_hp"]);
				type.MagnificationAtk = Convert.ToSingle (info ["magnification_atk"]);
				parameters.ConfigCardTypeDictionary [type.Type] = type;
			}
			foreach (IDictionary info in ((IDictionary)jsonDictionary ["category"]).Values) {
				ConfigCardCategoryTableEntity category = new ConfigCardCategoryTableEntity ();
				category.Category = Convert.ToUInt32 (info ["category"]);
				category.Name = (string)info ["name"];
				category.Growth1 = Convert.ToUInt32 (info ["growth_1"]);
				category.Growth2 = Convert.ToUInt32 (info ["growth_2"]);
				parameters.ConfigCardCategoryDictionary [category.Category] = category;
			}

			// ISCardParametersListFinish is raised only after all four tables are built and passed
			// on.
			cardParametersListStrategy.Execute (parameters);
			this.ISCardParametersListFinish = true;
		}

		public void RequestCardEvolutionList (ICardEvolutionListStrategy cardEvolutionListStrategy)
		{
			this.cardEvolutionListStrategy = cardEvolutionListStrategy;

			StartCoroutine (GetJSON (PATH_EVOLUTION_LIST, RespondCardEvolutionList));
		}

		private void RespondCardEvolutionList (string json)
		{
			if (this.apiException != null) {
				return;
			}
			IDictionary jsonDictionary = (IDictionary)MiniJSON.Json.Deserialize (json);

			IDictionary<int, CardEvolutionTableEntity> evolutionDictionary = new Dictionary<int, CardEvolutionTableEntity> ();
			// Unlike the other lists, the evolution table is keyed by the JSON key itself through
			// int.Parse, not by base_card_id. A non-numeric key throws FormatException.
			foreach (string key in jsonDictionary.Keys) {
				IDictionary info = (IDictionary)jsonDictionary [key];
				CardEvolutionTableEntity evolution = new CardEvolutionTableEntity ();
				// The ten material ids are read one by one, and a null value becomes 0 through
				// Convert.
				evolution.BaseCardId = Convert.ToInt32 (info ["base_card_id"]);
				evolution.EvolutionCardId = Convert.ToInt32 (info ["evolution_card_id"]);
				evolution.MaterialCardId1 = Convert.ToInt32 (info ["material_card_id_1"]);
				evolution.MaterialCardId2 = Convert.ToInt32 (info ["material_card_id_2"]);
				evolution.MaterialCardId3 = Convert.ToInt32 (info ["material_card_id_3"]);
				evolution.MaterialCardId4 = Convert.ToInt32 (info ["material_card_id_4"]);
				evolution.MaterialCardId5 = Convert.ToInt32 (info ["material_card_id_5"]);
				evolution.MaterialCardId6 = Convert.ToInt32 (info ["material_card_id_6"]);
				evolution.MaterialCardId7 = Convert.ToInt32 (info ["material_card_id_7"]);
				evolution.MaterialCardId8 = Convert.ToInt32 (info ["material_card_id_8"]);
				evolution.MaterialCardId9 = Convert.ToInt32 (info ["material_card_id_9"]);
				evolution.MaterialCardId10 = Convert.ToInt32 (info ["material_card_id_10"]);
				evolutionDictionary [int.Parse (key)] = evolution;
			}

			// There is no finish flag for the evolution, user card or deck lists. Callers learn of
			// them only through their strategies.
			cardEvolutionListStrategy.Execute (evolutionDictionary);
		}

		public void RequestCardUserList (ICardUserListStrategy cardUserListStrategy)
		{
			this.cardUserListStrategy = cardUserListStrategy;

			StartCoroutine (GetJSON (PATH_USER_LIST, RespondCardUserList));
		}

		private void RespondCardUserList (string json)
		{
			if (this.apiException != null) {
				return;
			}
			IDictionary jsonDictionary = (IDictionary)MiniJSON.Json.Deserialize (json);

			// User cards are keyed by UniqueCardId, so two copies of the same CardId stay separate
			// entries.
			IDictionary<uint, UserCardTableEntity> userCardDictionary = new Dictionary<uint, UserCardTableEntity> ();
			foreach (IDictionary cardInfo in jsonDictionary.Values) {
				UserCardTableEntity userCard = GetUserCard (cardInfo);
				userCardDictionary [userCard.UniqueCardId] = userCard;
			}

			cardUserListStrategy.Execute (userCardDictionary);
		}

		/// <summary>
		/// Shared by RespondDeckList and RespondDeckUpdate, since both endpoints answer with the
		/// same deck and deck_status objects.
		/// </summary>
		private DeckListJSONEntity GetDeckList (IDictionary jsonDictionary)
		{
			DeckListJSONEntity deckList = new DeckListJSONEntity ();
			// Decks are keyed by DeckId, and a repeated id keeps the last deck.
			foreach (IDictionary info in ((IDictionary)jsonDictionary ["deck"]).Values) {
				DeckTableEntity deck = new DeckTableEntity ();
				deck.UserId = Convert.ToInt32 (info ["user_id"]);
				deck.DeckId = Convert.ToSByte (info ["deck_id"]);
				deck.Position1 = Convert.ToUInt32 (info ["position_1"]);
				deck.Position2 = Convert.ToUInt32 (info ["position_2"]);
				deck.Position3 = Convert.ToUInt32 (info ["position_3"]);
				deck.Position4 = Convert.ToUInt32 (info ["position_4"]);
				deck.Position5 = Convert.ToUInt32 (info ["position_5"]);
				deck.Position6 = Convert.ToUInt32 (info ["position_6"]);
				deckList.deckDictionary [deck.DeckId] = deck;
			}

			// deck_status holds the user's deck id and leader card id, which are stored beside the
			// deck table.
			IDictionary statusInfo = (IDictionary)jsonDictionary ["deck_status"];
			deckList.deckStatus.UserId = Convert.ToInt32 (statusInfo ["user_id"]);
			deckList.deckStatus.DeckId = Convert.ToSByte (statusInfo ["deck_id"]);
			deckList.deckStatus.LeaderCardId = Convert.ToUInt32 (statusInfo ["leader_card_id"]);
			return deckList;
		}

		public void RequestDeckList (IDeckListStrategy deckListStrategy)
		{
			this.deckListStrategy = deckListStrategy;

			StartCoroutine (GetJSON (PATH_DECK_LIST, RespondDeckList));
		}

		private void RespondDeckList (string json)
		{
			if (this.apiException != null) {
				return;
			}
			// On error the deck strategy gets nothing. Otherwise the reply is parsed by
			// GetDeckList.
			deckListStrategy.Execute (GetDeckList ((IDictionary)MiniJSON.Json.Deserialize (json)));
		}

		// デッキを保存し、メインデッキにする
		public void RequestDeckUpdate (IDeckUpdateStrategy deckUpdateStrategy, DeckTableEntity deck)
		{
			// The strategy is stored first so that RespondDeckUpdate can call either Execute or
			// Fail on it.
			this.deckUpdateStrategy = deckUpdateStrategy;

			// Sends deck_id and all six positions as decimal strings, every time.
			IDictionary<string, string> queryDictionary = new Dictionary<string, string> ();
			queryDictionary.Add ("deck_id", deck.DeckId.ToString ());
			queryDictionary.Add ("position_1", deck.Position1.ToString ());
			queryDictionary.Add ("position_2", deck.Position2.ToString ());
			queryDictionary.Add ("position_3", deck.Position3.ToString ());
			queryDictionary.Add ("position_4", deck.Position4.ToString ());
			queryDictionary.Add ("position_5", deck.Position5.ToString ());
			queryDictionary.Add ("position_6", deck.Position6.ToString ());

			StartCoroutine (GetJSON (PATH_DECK_UPDATE, RespondDeckUpdate, queryDictionary));
		}

		private void RespondDeckUpdate (string json)
		{
			// An update failure goes to the strategy's Fail, and Execute is skipped.
			if (this.apiException != null) {
				deckUpdateStrategy.Fail (this.apiException);
				return;
			}
			deckUpdateStrategy.Execute (GetDeckList ((IDictionary)MiniJSON.Json.Deserialize (json)));
		}

		public void RequestCardSell (ICardSellStrategy cardSellStrategy, IList<uint> uniqueCardIdList)
		{
			this.cardSellStrategy = cardSellStrategy;

			IDictionary<string, string> queryDictionary = new Dictionary<string, string> ();
			// Ids are joined with commas: [12, 34] becomes "12,34", and an empty list sends an
			// empty string.
			queryDictionary.Add ("unique_card_ids", string.Join (",", uniqueCardIdList));

			StartCoroutine (GetJSON (PATH_SELL, RespondCardSell, queryDictionary));
		}

		private void RespondCardSell (string json)
		{
			// On error the sell strategy is not called at all.
			if (this.apiException != null) {
				return;
			}
			IDictionary jsonDictionary = (IDictionary)MiniJSON.Json.Deserialize (json);

			CardSellJsonEntity result = new CardSellJsonEntity ();
			// The reply carries the medal and ring totals from the sale and the user status after
			// it.
			result.SellingTotalMedal = Convert.ToInt64 (jsonDictionary ["selling_total_medal"]);
			result.SellingTotalRing = Convert.ToInt32 (jsonDictionary ["selling_total_ring"]);
			result.UserStatus = UserApiBroker.GetUserStatus ((IDictionary)jsonDictionary ["user_status"]);

			cardSellStrategy.Execute (result);
		}

		public void RequestCardSynthetic (ICardSyntheticStrategy cardSyntheticStrategy, uint baseCardId, IList<uint> materialCardIdList)
		{
			this.cardSyntheticStrategy = cardSyntheticStrategy;

			IDictionary<string, string> queryDictionary = new Dictionary<string, string> ();
			queryDictionary.Add ("base_card_id", baseCardId.ToString ());
			// The query has the same shape as evolution: the base card id plus a comma-joined
			// material list.
			queryDictionary.Add ("material_card_ids", string.Join (",", materialCardIdList));

			StartCoroutine (GetJSON (PATH_SYNTHETIC, RespondCardSynthetic, queryDictionary));
		}

		private void RespondCardSynthetic (string json)
		{
			if (this.apiException != null) {
				// Failures are passed to Fail, so the strategy is told either way.
				cardSyntheticStrategy.Fail (this.apiException);
				return;
			}
			IDictionary jsonDictionary = (IDictionary)MiniJSON.Json.Deserialize (json);

			CardSyntheticJSONEntity result = new CardSyntheticJSONEntity ();
			// The level and experience gains, the medals spent and the four boost gains are read
			// as separate numbers. The added level is a uint, and the rest are longs.
			result.LevelAdd = Convert.ToUInt32 (jsonDictionary ["level_add"]);
			result.ExpAdd = Convert.ToInt64 (jsonDictionary ["exp_add"]);
			result.MedalDecrease = Convert.ToInt64 (jsonDictionary ["medal_decrease"]);
			result.BoostHpAdd = Convert.ToInt64 (jsonDictionary ["boost_hp_add"]);
			result.BoostAtkAdd = Convert.ToInt64 (jsonDictionary ["boost_atk_add"]);
			result.BoostSameSyncAdd = Convert.ToInt64 (jsonDictionary ["boost_same_sync_add"]);
			result.BoostSkillLvAdd = Convert.ToInt64 (jsonDictionary ["boost_skill_lv_add"]);
			// The updated card and the user status are parsed with the shared helpers GetUserCard
			// and UserApiBroker.GetUserStatus.
			result.UserCard = GetUserCard ((IDictionary)jsonDictionary ["user_card"]);
			result.UserStatus = UserApiBroker.GetUserStatus ((IDictionary)jsonDictionary ["user_status"]);

			cardSyntheticStrategy.Execute (result);
		}

		public void RequestCardEvolution (ICardEvolutionStrategy cardEvolutionStrategy, uint baseCardId, IList<uint> materialCardIdList)
		{
			this.cardEvolutionStrategy = cardEvolutionStrategy;

			IDictionary<string, string> queryDictionary = new Dictionary<string, string> ();
			queryDictionary.Add ("base_card_id", baseCardId.ToString ());
			queryDictionary.Add ("material_card_ids", string.Join (",", materialCardIdList));

			StartCoroutine (GetJSON (PATH_EVOLUTION, RespondCardEvolution, queryDictionary));
		}

		private void RespondCardEvolution (string json)
		{
			if (this.apiException != null) {
				// As with synthetic, an error goes to Fail instead of Execute.
				cardEvolutionStrategy.Fail (this.apiException);
				return;
			}
			IDictionary jsonDictionary = (IDictionary)MiniJSON.Json.Deserialize (json);

			CardEvolutionJSONEntity result = new CardEvolutionJSONEntity ();
			// Evolution reports only the medals spent, the resulting card and the user status.
			result.MedalDecrease = Convert.ToInt64 (jsonDictionary ["medal_decrease"]);
			result.UserCard = GetUserCard ((IDictionary)jsonDictionary ["user_card"]);
			result.UserStatus = UserApiBroker.GetUserStatus ((IDictionary)jsonDictionary ["user_status"]);

			cardEvolutionStrategy.Execute (result);
		}

		// 結果は LockButton.ChangeLock に返す
		public void RequestCardLock (LockButton lockButton, uint uniqueCardId, int flagLock)
		{
			this.lockButton = lockButton;

			IDictionary<string, string> queryDictionary = new Dictionary<string, string> ();
			queryDictionary.Add ("unique_card_id", uniqueCardId.ToString ());
			// flagLock is sent unchanged as a decimal string.
			queryDictionary.Add ("flag_lock", flagLock.ToString ());

			StartCoroutine (GetJSON (PATH_LOCK, RespondCardLock, queryDictionary));
		}

		private void RespondCardLock (string json)
		{
			// On error ChangeLock is not called, so the button gets no reply.
			if (this.apiException != null) {
				return;
			}
			IDictionary jsonDictionary = (IDictionary)MiniJSON.Json.Deserialize (json);

			// ChangeLock receives the card id and lock value from the reply, not the requested
			// ones.
			lockButton.ChangeLock (Convert.ToUInt32 (jsonDictionary ["unique_card_id"]), Convert.ToUInt32 (jsonDictionary ["lock"]));
		}
	}
}
