/*
 * Holds the card data that the card screens share and answers lookups over it. Master cards, user
 * cards, decks, skills and evolutions live in dictionaries set from outside; the lookups return
 * null or an empty result when a dictionary or key is missing. Deck lookups map the six position
 * ids to user cards, with blank cards for gaps. CreateSortCardList joins user cards with their
 * masters, computes current HP and attack, tags each card main, sub or reserve from the decks, and
 * sorts by the card list's chosen order. The object is a singleton that lives across scenes and
 * also hosts the per-service contexts, which DestroyOtherContext trims.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using Sugoroku.Api.Card;
using Sugoroku.Api.Db.Master;
using Sugoroku.Api.Db.User;
using Sugoroku.Card.Evolution;
using Sugoroku.Card.Formation;
using Sugoroku.Card.Growing;
using Sugoroku.Card.List;

namespace Sugoroku.Card
{
	/// <summary>
	/// The card data the card screens share, on the "Card Application Context" object. The
	/// strategies (CardMasterListStrategy, CardUserListStrategy, DeckListStrategy, ...) fill it
	/// from the brokers' answers; the screens read and update it.
	/// </summary>
	public class CardApplicationContext : SingletonMonoBehaviour<CardApplicationContext>
	{
		// デッキの枠数
		public const int DECK_MEMBER_MAX = 6;

		/// <summary>
		/// Keyed by card id; it stays null until set, which GetMasterCard tolerates.
		/// </summary>
		public IDictionary<int, CardMasterListJSONEntity> MasterCardDictionary { get; set; }
		/// <summary>
		/// Keyed by UniqueCardId. Awake creates an empty one, and AddUserCard creates it again if
		/// it was set to null.
		/// </summary>
		public IDictionary<uint, UserCardTableEntity> UserCardDictionary { get; set; }
		/// <summary>
		/// Keyed by deck id; GetMember compares these keys with MainDeckId.
		/// </summary>
		public IDictionary<int, DeckTableEntity> DeckDictionary { get; set; }
		public IDictionary<uint, SkillTableEntity> SkillDictionary { get; set; }
		/// <summary>
		/// GetCardEvolution looks evolutions up by BaseCardId by scanning the values, not by key.
		/// </summary>
		public IDictionary<int, CardEvolutionTableEntity> EvolutionCardDictionary { get; set; }
		public CardParametersListJSONEntity CardParameters { get; set; }
		/// <summary>
		/// The id of the main deck; as an sbyte it is widened when compared with the int deck keys.
		/// </summary>
		public sbyte MainDeckId { get; set; }

		void Awake ()
		{
			// Any copy that is not the singleton instance destroys its own GameObject and stops,
			// so the data set on the first one stays.
			if (this != CardApplicationContext.Instance) {
				Destroy (this.gameObject);
				return;
			}
			DontDestroyOnLoad (this.gameObject);
			// The dictionary is created only when nothing set it before Awake.
			if (this.UserCardDictionary == null) {
				this.UserCardDictionary = new Dictionary<uint, UserCardTableEntity> ();
			}
		}

		public CardMasterListJSONEntity GetMasterCard (int cardId)
		{
			// Returns null for a missing dictionary or an unknown id, with no exception.
			if (this.MasterCardDictionary == null || !this.MasterCardDictionary.ContainsKey (cardId)) {
				return null;
			}
			return this.MasterCardDictionary [cardId];
		}

		// スキル一覧を持つマスターカード(SkillListはマスター取得時に入っている)
		public CardMasterListJSONEntity GetMasterCardWithSkillIdList (int cardId)
		{
			return GetMasterCard (cardId);
		}

		public CardEvolutionTableEntity GetCardEvolution (int baseCardId)
		{
			if (this.EvolutionCardDictionary == null) {
				return null;
			}
			// Linear scan that returns the first evolution whose BaseCardId matches, so with
			// several matches the dictionary's enumeration order decides which one.
			foreach (CardEvolutionTableEntity evolution in this.EvolutionCardDictionary.Values) {
				if (evolution.BaseCardId == baseCardId) {
					return evolution;
				}
			}
			return null;
		}

		public UserCardTableEntity GetUserCard (uint uniqueCardId)
		{
			UserCardTableEntity userCard;
			if (this.UserCardDictionary != null && this.UserCardDictionary.TryGetValue (uniqueCardId, out userCard)) {
				return userCard;
			}
			return null;
		}

		public int GetUserCardCount ()
		{
			return this.UserCardDictionary == null ? 0 : this.UserCardDictionary.Count;
		}

		public void AddUserCard (UserCardTableEntity userCard)
		{
			if (this.UserCardDictionary == null) {
				this.UserCardDictionary = new Dictionary<uint, UserCardTableEntity> ();
			}
			// The indexer adds a new card or overwrites an existing one, so adding a card that is
			// already held replaces it; ReplaceUserCard relies on this.
			this.UserCardDictionary [userCard.UniqueCardId] = userCard;
		}

		// 強化・進化後のカードで置き換える
		public void ReplaceUserCard (UserCardTableEntity userCard)
		{
			AddUserCard (userCard);
		}

		public void RemoveUserCard (IList<UserCardTableEntity> userCardList)
		{
			// A null list or a null dictionary does nothing; ids that are not held are ignored by
			// Remove.
			if (this.UserCardDictionary == null || userCardList == null) {
				return;
			}
			foreach (UserCardTableEntity userCard in userCardList) {
				this.UserCardDictionary.Remove (userCard.UniqueCardId);
			}
		}

		public void ChangeUserCardLock (uint uniqueCardId, uint flagLock)
		{
			UserCardTableEntity userCard = GetUserCard (uniqueCardId);
			// An unknown id changes nothing.
			if (userCard != null) {
				userCard.Lock = flagLock;
			}
		}

		/// <summary>
		/// The six slots of the deck in position order; an empty or unknown slot is a blank card
		/// (UniqueCardId 0, CardId 0).
		/// </summary>
		public IList<UserCardTableEntity> GetUserCardListInDeck (DeckTableEntity deck)
		{
			List<UserCardTableEntity> userCardList = new List<UserCardTableEntity> ();
			// A null deck yields six zeros, so the result is then six blank cards.
			foreach (uint uniqueCardId in GetPositions (deck)) {
				UserCardTableEntity userCard = GetUserCard (uniqueCardId);
				// Ids not in the dictionary, such as an empty slot, get a new blank entity, which
				// is not added to the dictionary.
				userCardList.Add (userCard != null ? userCard : new UserCardTableEntity ());
			}
			return userCardList;
		}

		/// <summary>
		/// As GetUserCardListInDeck, with the helper's slot when there is a helper
		/// (FriendMenu.FriendData): position 1, which the formation keeps empty, as a blank card
		/// (UniqueCardId 0, CardId 0). The callers fill it from FriendMenu.FriendData themselves.
		/// </summary>
		public IList<UserCardTableEntity> GetUserCardListInDeckAddingFriend (DeckTableEntity deck)
		{
			IList<UserCardTableEntity> userCardList = GetUserCardListInDeck (deck);
			if (FriendMenu.FriendData != null) {
				// Index 0 is position 1. Whatever card the deck holds there is replaced by a blank
				// one in the returned list only.
				userCardList [0] = new UserCardTableEntity ();
			}
			return userCardList;
		}

		private static uint[] GetPositions (DeckTableEntity deck)
		{
			if (deck == null) {
				// DECK_MEMBER_MAX zeros, the same shape as a real deck's positions.
				return new uint[DECK_MEMBER_MAX];
			}
			// Order matters: index i holds Position(i+1), which GetUserCardListInDeck keeps in its
			// result.
			return new uint[] { deck.Position1, deck.Position2, deck.Position3, deck.Position4, deck.Position5, deck.Position6 };
		}

		/// <summary>
		/// The user's cards joined with their masters, marked main/sub/reserve by deck, sorted by
		/// CardListController's SortOrder and SortSequence.
		/// </summary>
		public List<SortCardEntity> CreateSortCardList ()
		{
			List<SortCardEntity> sortCardList = new List<SortCardEntity> ();
			// With no user cards the result is an empty list.
			if (this.UserCardDictionary == null) {
				return sortCardList;
			}
			CardApplicationService service = new CardApplicationService (this.MasterCardDictionary);
			foreach (UserCardTableEntity userCard in this.UserCardDictionary.Values) {
				CardMasterListJSONEntity masterCard = GetMasterCard (userCard.CardId);
				// Cards whose master is not loaded are left out of the list.
				if (masterCard == null) {
					continue;
				}
				SortCardEntity sortCard = new SortCardEntity (userCard, masterCard);
				sortCard.Hp = service.GetCurrentHp (userCard);
				sortCard.Attack = service.GetCurrentAttack (userCard);
				// The tag comes from DeckDictionary and MainDeckId, so both must already be set
				// for it to be right.
				sortCard.Member = GetMember (userCard.UniqueCardId);
				sortCardList.Add (sortCard);
			}

			CardListController listController = CardListController.Instance;
			// Without a card list controller, the list sorts by level in descending order.
			string order = listController != null ? listController.SortOrder : CardListController.SORT_ORDER_LEVEL;
			bool ascending = listController != null && listController.SortSequence == CardListController.SORT_SEQUENCE_ASCENDING;
			Comparison<SortCardEntity> comparison;
			switch (order) {
			case CardListController.SORT_ORDER_HP:
				comparison = ascending ? (Comparison<SortCardEntity>)CardListController.CompareHpAsc : CardListController.CompareHpDesc;
				break;
			case CardListController.SORT_ORDER_ATTACK:
				comparison = ascending ? (Comparison<SortCardEntity>)CardListController.CompareAttackAsc : CardListController.CompareAttackDesc;
				break;
			case CardListController.SORT_ORDER_RARITY:
				comparison = ascending ? (Comparison<SortCardEntity>)CardListController.CompareRarityAsc : CardListController.CompareRarityDesc;
				break;
			case CardListController.SORT_ORDER_ELEMENT:
				comparison = ascending ? (Comparison<SortCardEntity>)CardListController.CompareElementAsc : CardListController.CompareElementDesc;
				break;
			case CardListController.SORT_ORDER_ACQUISITION:
				comparison = ascending ? (Comparison<SortCardEntity>)CardListController.CompareAcquisitionAsc : CardListController.CompareAcquisitionDesc;
				break;
			case CardListController.SORT_ORDER_COST:
				comparison = ascending ? (Comparison<SortCardEntity>)CardListController.CompareCostAsc : CardListController.CompareCostDesc;
				break;
			case CardListController.SORT_ORDER_CATEGORY:
				comparison = ascending ? (Comparison<SortCardEntity>)CardListController.CompareCategoryAsc : CardListController.CompareCategoryDesc;
				break;
			case CardListController.SORT_ORDER_SKILL_LEVEL:
				comparison = ascending ? (Comparison<SortCardEntity>)CardListController.CompareSkillLevelAsc : CardListController.CompareSkillLevelDesc;
				break;
			case CardListController.SORT_ORDER_BEYOND_MAX_LEVEL:
				comparison = ascending ? (Comparison<SortCardEntity>)CardListController.CompareBeyondMaxLevelAsc : CardListController.CompareBeyondMaxLevelDesc;
				break;
			// An unrecognised order also sorts by level.
			default:
				comparison = ascending ? (Comparison<SortCardEntity>)CardListController.CompareLevelAsc : CardListController.CompareLevelDesc;
				break;
			}
			// List.Sort is not stable, so cards that compare equal may come out in any order.
			sortCardList.Sort (comparison);
			return sortCardList;
		}

		// メイン(装備中のデッキ)、サブ(他のデッキ)、リザーブ(どのデッキにもない)
		private byte GetMember (uint uniqueCardId)
		{
			// Example: a card in decks 2 and 3 returns main as soon as deck 3 is seen when the
			// main deck is 3; when the main deck is 1, it ends as sub.
			byte member = SortCardEntity.MEMBER_RESERVE;
			if (this.DeckDictionary == null) {
				return member;
			}
			foreach (KeyValuePair<int, DeckTableEntity> deck in this.DeckDictionary) {
				if (Array.IndexOf (GetPositions (deck.Value), uniqueCardId) < 0) {
					continue;
				}
				// The main deck wins at once; otherwise the loop keeps looking in case a later
				// deck is the main one.
				if (deck.Key == this.MainDeckId) {
					return SortCardEntity.MEMBER_MAIN;
				}
				member = SortCardEntity.MEMBER_SUB;
			}
			return member;
		}

		/// <summary>
		/// Removes the per-screen contexts on this object except the one the given service uses.
		/// </summary>
		public void DestroyOtherContext (CardServices service)
		{
			// CardServices.OUT matches none of the three, so passing it removes all of them; CHARA
			// and MATERIAL keep none either.
			if (service != CardServices.GROWING) {
				DestroyContext (this.gameObject.GetComponent<CardGrowingContext> ());
			}
			if (service != CardServices.EVOLUTION) {
				DestroyContext (this.gameObject.GetComponent<CardEvolutionContext> ());
			}
			if (service != CardServices.FORMATION) {
				DestroyContext (this.gameObject.GetComponent<CardFormationContext> ());
			}
		}

		private static void DestroyContext (Component context)
		{
			if (context != null) {
				// DestroyImmediate removes the context at once, so a GetComponent call right
				// after, as in CardApplicationController's Use, no longer finds it and adds a
				// fresh one.
				DestroyImmediate (context);
			}
		}
	}
}
