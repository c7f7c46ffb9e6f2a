using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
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

		public bool IsCardMasterListFinish { get; private set; }
		public bool ISCardParametersListFinish { get; private set; }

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

		// Fills the entity's properties from the answer's snake_case keys (card_id -> CardId).
		private static T Fill<T> (T entity, IDictionary info)
		{
			foreach (DictionaryEntry field in info) {
				string name = ((string)field.Key).Replace ("_", string.Empty);
				PropertyInfo property = typeof(T).GetProperty (name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
				if (property == null || !property.CanWrite || field.Value == null || field.Value is IDictionary || field.Value is IList) {
					continue;
				}
				Type type = property.PropertyType;
				object value = field.Value;
				if (type == typeof(bool) && !(value is bool)) {
					value = Convert.ToInt64 (value, CultureInfo.InvariantCulture) != 0;
				}
				property.SetValue (entity, Convert.ChangeType (value, type, CultureInfo.InvariantCulture), null);
			}
			return entity;
		}

		public static UserCardTableEntity GetUserCard (IDictionary info)
		{
			return Fill (new UserCardTableEntity (), info);
		}

		private static IDictionary Answer (string json)
		{
			return (IDictionary)MiniJSON.Json.Deserialize (json);
		}

		public void RequestCardMasterList (ICardMasterListStrategy strategy)
		{
			IDictionary<string, string> query = new Dictionary<string, string> ();
			query.Add ("skill_info", "1");
			StartCoroutine (GetJSON (PATH_MASTER_LIST, json => {
				if (this.apiException != null) {
					return;
				}
				IDictionary<int, CardMasterListJSONEntity> cards = new Dictionary<int, CardMasterListJSONEntity> ();
				foreach (IDictionary info in Answer (json).Values) {
					CardMasterListJSONEntity card = Fill (new CardMasterListJSONEntity (), info);
					card.Descrpition = (string)info ["description"];
					IList skills = info ["skill_list"] as IList;
					if (skills != null) {
						foreach (IDictionary skill in skills) {
							card.SkillList.Add (Fill (new CardSkillTableEntity (), skill));
						}
					}
					cards [card.CardId] = card;
				}
				strategy.Execute (cards);
				this.IsCardMasterListFinish = true;
			}, query));
		}

		public void RequestCardParametersList (ICardParametersListStrategy strategy)
		{
			StartCoroutine (GetJSON (PATH_PARAMETERS_LIST, json => {
				if (this.apiException != null) {
					return;
				}
				IDictionary answer = Answer (json);
				CardParametersListJSONEntity parameters = new CardParametersListJSONEntity ();
				foreach (IDictionary info in ((IDictionary)answer ["rare"]).Values) {
					ConfigCardRareTableEntity rare = Fill (new ConfigCardRareTableEntity (), info);
					parameters.ConfigCardRarityDictionary [rare.Rare] = rare;
				}
				foreach (IDictionary info in ((IDictionary)answer ["sub_rare"]).Values) {
					ConfigCardSubRareTableEntity subRare = Fill (new ConfigCardSubRareTableEntity (), info);
					parameters.ConfigCardSubRarityDictionary [subRare.SubRare] = subRare;
				}
				foreach (IDictionary info in ((IDictionary)answer ["type"]).Values) {
					ConfigCardTypeTableEntity type = Fill (new ConfigCardTypeTableEntity (), info);
					parameters.ConfigCardTypeDictionary [type.Type] = type;
				}
				foreach (IDictionary info in ((IDictionary)answer ["category"]).Values) {
					ConfigCardCategoryTableEntity category = Fill (new ConfigCardCategoryTableEntity (), info);
					parameters.ConfigCardCategoryDictionary [category.Category] = category;
				}
				strategy.Execute (parameters);
				this.ISCardParametersListFinish = true;
			}));
		}

		public void RequestCardEvolutionList (ICardEvolutionListStrategy strategy)
		{
			StartCoroutine (GetJSON (PATH_EVOLUTION_LIST, json => {
				if (this.apiException != null) {
					return;
				}
				IDictionary<int, CardEvolutionTableEntity> evolutions = new Dictionary<int, CardEvolutionTableEntity> ();
				foreach (DictionaryEntry entry in Answer (json)) {
					evolutions [int.Parse ((string)entry.Key)] = Fill (new CardEvolutionTableEntity (), (IDictionary)entry.Value);
				}
				strategy.Execute (evolutions);
			}));
		}

		public void RequestCardUserList (ICardUserListStrategy strategy)
		{
			StartCoroutine (GetJSON (PATH_USER_LIST, json => {
				if (this.apiException != null) {
					return;
				}
				IDictionary<uint, UserCardTableEntity> userCards = new Dictionary<uint, UserCardTableEntity> ();
				foreach (IDictionary info in Answer (json).Values) {
					UserCardTableEntity userCard = GetUserCard (info);
					userCards [userCard.UniqueCardId] = userCard;
				}
				strategy.Execute (userCards);
			}));
		}

		private static DeckListJSONEntity GetDeckList (IDictionary answer)
		{
			DeckListJSONEntity deckList = new DeckListJSONEntity ();
			foreach (IDictionary info in ((IDictionary)answer ["deck"]).Values) {
				DeckTableEntity deck = Fill (new DeckTableEntity (), info);
				deckList.deckDictionary [deck.DeckId] = deck;
			}
			deckList.deckStatus = Fill (new DeckStatusTableEntity (), (IDictionary)answer ["deck_status"]);
			return deckList;
		}

		public void RequestDeckList (IDeckListStrategy strategy)
		{
			StartCoroutine (GetJSON (PATH_DECK_LIST, json => {
				if (this.apiException == null) {
					strategy.Execute (GetDeckList (Answer (json)));
				}
			}));
		}

		// デッキを保存し、メインデッキにする
		public void RequestDeckUpdate (IDeckUpdateStrategy strategy, DeckTableEntity deck)
		{
			IDictionary<string, string> query = new Dictionary<string, string> ();
			query.Add ("deck_id", deck.DeckId.ToString ());
			query.Add ("position_1", deck.Position1.ToString ());
			query.Add ("position_2", deck.Position2.ToString ());
			query.Add ("position_3", deck.Position3.ToString ());
			query.Add ("position_4", deck.Position4.ToString ());
			query.Add ("position_5", deck.Position5.ToString ());
			query.Add ("position_6", deck.Position6.ToString ());
			StartCoroutine (GetJSON (PATH_DECK_UPDATE, json => {
				if (this.apiException != null) {
					strategy.Fail (this.apiException);
				} else {
					strategy.Execute (GetDeckList (Answer (json)));
				}
			}, query));
		}

		public void RequestCardSell (ICardSellStrategy strategy, IList<uint> uniqueCardIdList)
		{
			IDictionary<string, string> query = new Dictionary<string, string> ();
			query.Add ("unique_card_ids", string.Join (",", uniqueCardIdList));
			StartCoroutine (GetJSON (PATH_SELL, json => {
				if (this.apiException != null) {
					return;
				}
				IDictionary answer = Answer (json);
				CardSellJsonEntity result = new CardSellJsonEntity ();
				result.SellingTotalMedal = Convert.ToInt64 (answer ["selling_total_medal"], CultureInfo.InvariantCulture);
				result.SellingTotalRing = Convert.ToInt32 (answer ["selling_total_ring"], CultureInfo.InvariantCulture);
				result.UserStatus = UserApiBroker.GetUserStatus ((IDictionary)answer ["user_status"]);
				strategy.Execute (result);
			}, query));
		}

		private static IDictionary<string, string> MaterialQuery (uint baseCardId, IList<uint> materialCardIdList)
		{
			IDictionary<string, string> query = new Dictionary<string, string> ();
			query.Add ("base_card_id", baseCardId.ToString ());
			query.Add ("material_card_ids", string.Join (",", materialCardIdList));
			return query;
		}

		public void RequestCardSynthetic (ICardSyntheticStrategy strategy, uint baseCardId, IList<uint> materialCardIdList)
		{
			StartCoroutine (GetJSON (PATH_SYNTHETIC, json => {
				if (this.apiException != null) {
					strategy.Fail (this.apiException);
					return;
				}
				IDictionary answer = Answer (json);
				CardSyntheticJSONEntity result = Fill (new CardSyntheticJSONEntity (), answer);
				result.UserCard = GetUserCard ((IDictionary)answer ["user_card"]);
				result.UserStatus = UserApiBroker.GetUserStatus ((IDictionary)answer ["user_status"]);
				strategy.Execute (result);
			}, MaterialQuery (baseCardId, materialCardIdList)));
		}

		public void RequestCardEvolution (ICardEvolutionStrategy strategy, uint baseCardId, IList<uint> materialCardIdList)
		{
			StartCoroutine (GetJSON (PATH_EVOLUTION, json => {
				if (this.apiException != null) {
					strategy.Fail (this.apiException);
					return;
				}
				IDictionary answer = Answer (json);
				CardEvolutionJSONEntity result = Fill (new CardEvolutionJSONEntity (), answer);
				result.UserCard = GetUserCard ((IDictionary)answer ["user_card"]);
				result.UserStatus = UserApiBroker.GetUserStatus ((IDictionary)answer ["user_status"]);
				strategy.Execute (result);
			}, MaterialQuery (baseCardId, materialCardIdList)));
		}

		// 結果は LockButton.ChangeLock に返す
		public void RequestCardLock (LockButton lockButton, uint uniqueCardId, int flagLock)
		{
			IDictionary<string, string> query = new Dictionary<string, string> ();
			query.Add ("unique_card_id", uniqueCardId.ToString ());
			query.Add ("flag_lock", flagLock.ToString ());
			StartCoroutine (GetJSON (PATH_LOCK, json => {
				if (this.apiException != null) {
					return;
				}
				IDictionary answer = Answer (json);
				lockButton.ChangeLock (Convert.ToUInt32 (answer ["unique_card_id"]), Convert.ToUInt32 (answer ["lock"]));
			}, query));
		}
	}
}
