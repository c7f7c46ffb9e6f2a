/*
 * Derives card figures from master data keyed by card id: level caps, HP and attack at a level,
 * cost, names, synthesis experience, resulting level and deck totals. Master rows come through
 * GetCardMasterListJSONEntity, which yields null for an unknown id, so most user-card getters fall
 * back to 0 or an empty string. The synthesis methods instead index the dictionary directly.
 * Rarity, sub-rarity, type and category tables supply the coefficients, and two server config
 * values set how far same-card boosts raise a level cap. Deck totals pass each card's stat through
 * the shared position-skill object pskl, so SetSkill is called on it before each read.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

using Sugoroku.Api.Card;
using Sugoroku.Api.Db.Master;
using Sugoroku.Api.Db.User;
using Sugoroku.Api.Data;

using Sugoroku.Card.Rarity;

namespace Sugoroku.Card
{
	public class CardApplicationService
	{
		public const int MIN_HAVING = 5;
		/// <summary>
		/// Rounded-up multiplier for a material that shares the base card's attribute; it applies
		/// only when the card ids differ, since SAME_CARD_ADDITIONAL_EXP takes precedence and the
		/// two never stack.
		/// </summary>
		public const double SAME_ELEMENT_ADDITIONAL_EXP = 1.5;
		public const double SAME_CARD_ADDITIONAL_EXP = 1.5;

		public const sbyte ELEMENT_FIRE = 1;
		public const sbyte ELEMENT_WATER = 2;
		public const sbyte ELEMENT_WOOD = 3;
		public const sbyte ELEMENT_LIGHT = 4;
		public const sbyte ELEMENT_DARK = 5;

		/// <summary>
		/// Scales the level-squared growth term: the stat factor is 1 + 0.002 × (level² − 1), which
		/// is 1 at level 1 and 1.198 at level 10.
		/// </summary>
		public const double STATUS_GROWTH_COEFFICIENT = 0.002;

		/// <summary>
		/// Master rows keyed by card id; may be null, in which case every lookup through
		/// GetCardMasterListJSONEntity returns null.
		/// </summary>
		protected IDictionary<int, CardMasterListJSONEntity> masterCardDictionary;

		//ポジションスキル計算用
		private PositionSFormation pskl = new PositionSFormation();


		public CardApplicationService (IDictionary<int, CardMasterListJSONEntity> masterCardDictionary)
		{
			this.masterCardDictionary = masterCardDictionary;
		}

		protected CardMasterListJSONEntity GetCardMasterListJSONEntity (int cardId)
		{
			if (this.masterCardDictionary == null) {
				return null;
			}
			if (this.masterCardDictionary.ContainsKey (cardId)) {
				return this.masterCardDictionary [cardId];
			}

			return null;
		}



		//レア4以上のカードを持っているかどうか
		public bool IsContainedRareCard (IList<UserCardTableEntity> userCardList)
		{
			// Null entries and cards absent from master data are skipped; the first card whose
			// master Rare is 3 or more returns true, and an empty list returns false.
			foreach (UserCardTableEntity userCard in userCardList) {
				if (userCard == null) {
					continue;
				}
				var card = this.GetCardMasterListJSONEntity (userCard.CardId);
				if (card == null) {
					continue;
				}
				if (card.Rare >= 3) {
					return true;
				}
			}
			return false;
		}



		public bool IsMaxLevel (UserCardTableEntity userCard)
		{
			// Only an exact match with the boosted cap counts; a level above it returns false.
			uint maxLevel = GetMaxLevel (userCard);
			if (maxLevel == userCard.Level) {
				return true;
			}
			return false;
		}

		public uint GetMaxLevel (UserCardTableEntity userCard)
		{
			if (userCard == null) {
				return 0;
			}
			var masterCard = this.GetCardMasterListJSONEntity (userCard.CardId);
			if (masterCard == null) {
				return 0;
			}
			// Read from server config on every call; ushort.Parse throws if the value is not a
			// number or exceeds 65535.
			ushort addLevelPoint = ushort.Parse (DataApiBroker.GetDataConfig("boost_same_sync_lv_by_point").ConfigValue);

			// Example: rarity cap 50, BoostSameSync 2 and 5 levels per point give 50 + 2 × 5 = 60.
			var maxLevel = this.GetMaxLevel (masterCard) + (userCard.BoostSameSync * addLevelPoint);
			return (uint)maxLevel;
		}

		/// <summary>
		/// The rarity's base cap alone, without any same-card boost.
		/// </summary>
		public uint GetMaxLevel (MasterCardTableEntity masterCard)
		{
			uint maxLevel = 0;
			var cardRarity = CardRarity.getInstance( (byte)masterCard.Rare );
			maxLevel = cardRarity.MaxLevel;
			return maxLevel;
		}



		public bool IsBeyondMaxLevel (UserCardTableEntity userCard)
		{
			uint maxLevel = this.GetBeyondMaxLevel (userCard);
			if (maxLevel == userCard.Level) {
				return true;
			}
			return false;
		}

		public uint GetBeyondMaxLevel (UserCardTableEntity userCard)
		{
			var masterCard = this.GetCardMasterListJSONEntity (userCard.CardId);
			if (masterCard == null) {
				return 0;
			}
			return this.GetBeyondMaxLevel (masterCard);
		}

		/// <summary>
		/// The cap a card reaches once it holds the configured maximum of boost points; for
		/// example, rarity cap 50 with a maximum of 10 points at 5 levels each gives 100.
		/// </summary>
		public uint GetBeyondMaxLevel (MasterCardTableEntity masterCard)
		{
			ushort maxPoint = ushort.Parse (DataApiBroker.GetDataConfig("boost_same_sync_max").ConfigValue);
			ushort addLevelPoint = ushort.Parse (DataApiBroker.GetDataConfig("boost_same_sync_lv_by_point").ConfigValue);

			uint maxLevel = 0;
			var cardRarity = CardRarity.getInstance( (byte)masterCard.Rare );
			maxLevel = cardRarity.MaxLevel + ((uint)maxPoint * addLevelPoint);
			return maxLevel;
		}



		/// <summary>
		/// HP is 0 for an unknown card or for categories other than human and animal. Otherwise
		/// baseStatus = rarity HP × sub-rarity coefficient × type HP coefficient, truncated, which
		/// is then grown by level and raised by BoostHp.
		/// </summary>
		public long GetCurrentHp (UserCardTableEntity userCard)
		{
			Int64 currentHP = 0;	
			var masterCard = this.GetCardMasterListJSONEntity (userCard.CardId);		
			if (masterCard != null){
				if (masterCard.CardCategory == MasterCardTableEntity.CATEGORY_HUMAN || masterCard.CardCategory == MasterCardTableEntity.CATEGORY_ANIMAL) {
					var cardRarity = CardRarity.getInstance ((byte)masterCard.Rare);
					var cardSubRarity = CardSubRarity.getInstance(masterCard.RareSub);
					var cardType = CardType.getInstance(masterCard.Type);
					Int64 baseStatus = (Int64)(cardRarity.Hp * cardSubRarity.Coefficient * cardType.HpCoefficient);
					// Example: baseStatus 1000 at level 10 gives (long)(1000 × 1.198) + 9 = 1207
					// before BoostHp; at level 1 the result is exactly baseStatus.
					Int64 statusGrowth = (Int64)(baseStatus * (1.0 + CardApplicationService.STATUS_GROWTH_COEFFICIENT * (Math.Pow (userCard.Level, 2) - 1.0))) + (userCard.Level - 1);
					currentHP = statusGrowth + userCard.BoostHp;
				}
			}
			return currentHP;
		}

		public long GetCurrentHp (MasterCardTableEntity masterCard)
		{
			Int64 currentHP = 0;

			if (masterCard != null){
				if (masterCard.CardCategory == MasterCardTableEntity.CATEGORY_HUMAN || masterCard.CardCategory == MasterCardTableEntity.CATEGORY_ANIMAL) {
					var cardRarity = CardRarity.getInstance ((byte)masterCard.Rare);
					var cardSubRarity = CardSubRarity.getInstance(masterCard.RareSub);
					var cardType = CardType.getInstance(masterCard.Type);
					Int64 baseStatus = (Int64)(cardRarity.Hp * cardSubRarity.Coefficient * cardType.HpCoefficient);
					// Pow(1, 2) − 1 is 0, so this is the level 1 value with no boost, which is
					// baseStatus itself.
					currentHP = (Int64)(baseStatus * (1.0 + CardApplicationService.STATUS_GROWTH_COEFFICIENT * (Math.Pow (1, 2) - 1.0)));
				}
			}
			return currentHP;
		}

		/// <summary>
		/// Same formula as GetCurrentHp, using the rarity's Attack, the type's AttackCoefficient
		/// and BoostAtk.
		/// </summary>
		public long GetCurrentAttack (UserCardTableEntity userCard)
		{
			Int64 currentAttack = 0;	
			var masterCard = this.GetCardMasterListJSONEntity (userCard.CardId);	
			if (masterCard != null) {
				if (masterCard.CardCategory == MasterCardTableEntity.CATEGORY_HUMAN || masterCard.CardCategory == MasterCardTableEntity.CATEGORY_ANIMAL) {
					var cardRarity = CardRarity.getInstance ((byte)masterCard.Rare);
					var cardSubRarity = CardSubRarity.getInstance(masterCard.RareSub);
					var cardType = CardType.getInstance(masterCard.Type);
					Int64 baseStatus = (Int64)(cardRarity.Attack * cardSubRarity.Coefficient * cardType.AttackCoefficient);
					Int64 statusGrowth = (Int64)(baseStatus * (1.0 + CardApplicationService.STATUS_GROWTH_COEFFICIENT * (Math.Pow (userCard.Level, 2) - 1.0))) + (userCard.Level - 1);
					currentAttack = statusGrowth + userCard.BoostAtk;
				}
			}
			return currentAttack;
		}

		public long GetCurrentAttack (MasterCardTableEntity masterCard)
		{
			Int64 currentAttack = 0;	
		

			if (masterCard.CardCategory == MasterCardTableEntity.CATEGORY_HUMAN || masterCard.CardCategory == MasterCardTableEntity.CATEGORY_ANIMAL) {
				var cardRarity = CardRarity.getInstance ((byte)masterCard.Rare);
				var cardSubRarity = CardSubRarity.getInstance(masterCard.RareSub);
				var cardType = CardType.getInstance(masterCard.Type);
				Int64 baseStatus = (Int64)(cardRarity.Attack * cardSubRarity.Coefficient * cardType.AttackCoefficient);
				currentAttack = (Int64)(baseStatus * (1.0 + CardApplicationService.STATUS_GROWTH_COEFFICIENT * (Math.Pow (1, 2) - 1.0)));
			}
			return currentAttack;
		}

		/// <summary>
		/// With onSkillCollection set, a special-effect skill of category SPECIAL_COST on this card
		/// replaces the master cost with its EffectValue1. Otherwise the master cost is used, or 0
		/// for an unknown card.
		/// </summary>
		public int GetCost (UserCardTableEntity userCard, bool onSkillCollection, EventBaseEntity eventData = null)
		{
			if (onSkillCollection) {
				var cardCtx = ObjectAccess.getCardContext ();
				SkillTableEntity entity = SpecialEffectSkillManager.Instance.getSpecialEffectSkillDataInUserCard (cardCtx, userCard, eventData);
				if (entity != null && entity.Category == (byte)SkillTableEntity.CATEGORY.SPECIAL_COST) { //特殊効果スキル
					//属性スキルと属性上昇は非対応
					return entity.EffectValue1;
				}
			}
			MasterCardTableEntity masterCard = this.GetCardMasterListJSONEntity (userCard.CardId);
			if (masterCard == null) {
				return 0;
			}
			return masterCard.Cost;
		}

		/// <summary>
		/// This and the following getters return the card's master value, or an empty string or 0
		/// when the card has no master row; the MasterCardTableEntity overload of GetDescription
		/// reads the row directly.
		/// </summary>
		public string GetName (UserCardTableEntity userCard)
		{
			string name = string.Empty;
			var masterCard = this.GetCardMasterListJSONEntity (userCard.CardId);	
			if (masterCard != null) {
				name = masterCard.Name;
			}
			return name;
		}

		public string GetDescription(UserCardTableEntity userCard) {
			string description = string.Empty;
			var masterCard = this.GetCardMasterListJSONEntity (userCard.CardId);
			if (masterCard != null) {
				description = masterCard.Descrpition;
			}
			return description;
		}

		public string GetDescription(MasterCardTableEntity masterCard) {
			string description = string.Empty;
			description = masterCard.Descrpition;
			return description;
		}

		public int GetRarity (UserCardTableEntity userCard)
		{
			int rarity = 0;
			var masterCard = this.GetCardMasterListJSONEntity (userCard.CardId);	
			if (masterCard != null) {
				rarity = masterCard.Rare;
			}
			return rarity;
		}

		public SByte GetElement (UserCardTableEntity userCard)
		{
			SByte element = 0;
			var masterCard = this.GetCardMasterListJSONEntity (userCard.CardId);	
			if (masterCard != null) {
				element = masterCard.Attribute;
			}
			return element;
		}

		public int GetWorldId (UserCardTableEntity userCard)
		{
			int worldId = 0;
			var masterCard = this.GetCardMasterListJSONEntity (userCard.CardId);	
			if (masterCard != null) {
				worldId = masterCard.WorldId;
			}
			return worldId;
		}



		/// <summary>
		/// Sums synthesis exp over the materials. Each material gives its own SyntheticExp when
		/// positive, or else rarity SyntheticExp × material level. That amount is multiplied by 1.5
		/// and rounded up for the same card id, or failing that for the same attribute. Example:
		/// 101 exp from a same-attribute material becomes 152.
		/// </summary>
		public long CalculateExpFromCards (UserCardTableEntity baseCard, IList<UserCardTableEntity> materialCardList)
		{
			long totalExp = 0;
			foreach (UserCardTableEntity materialCard in materialCardList) {
				long synthecticExp = 0;
				// Indexes the dictionary directly, so an unknown id throws instead of being
				// skipped as in the getters above.
				MasterCardTableEntity masterCard = this.masterCardDictionary [materialCard.CardId];
				if (masterCard.SyntheticExp > 0) {
					synthecticExp = masterCard.SyntheticExp;
				} else {
					CardRarity cardRarity = CardRarity.getInstance ((byte)masterCard.Rare);
					synthecticExp = cardRarity.SyntheticExp * materialCard.Level;
				}
				var baseMasterCard = this.masterCardDictionary [baseCard.CardId];
				if (baseCard.CardId == materialCard.CardId) {
					synthecticExp = (long)Math.Ceiling(synthecticExp * CardApplicationService.SAME_CARD_ADDITIONAL_EXP);
				} else if (baseMasterCard.Attribute == masterCard.Attribute) {
					synthecticExp = (long)Math.Ceiling(synthecticExp * CardApplicationService.SAME_ELEMENT_ADDITIONAL_EXP);
				}
				totalExp = totalExp + synthecticExp;
			}
			return totalExp;
		}



		/// <summary>
		/// Predicts the level after synthesis by walking up from the current level to the first
		/// level whose absolute required exp exceeds current exp plus material exp. Example with
		/// BaseExp 10 and unit growth coefficients: the thresholds for levels 2 to 4 are 40, 90 and
		/// 160, so a level 2 card reaching 100 total exp lands at level 4.
		/// </summary>
		public uint CalculateLevelFromCards (UserCardTableEntity baseCard, IList<UserCardTableEntity> materialCardList)
		{
			uint level = baseCard.Level;
			uint exp = baseCard.Exp;
			Int64 addedExp = this.CalculateExpFromCards (baseCard, materialCardList);
			Int64 totalExp = exp + addedExp;

			MasterCardTableEntity card = this.masterCardDictionary [baseCard.CardId];
			CardRarity cardRarity = CardRarity.getInstance ((byte)card.Rare);

			Int64 necessaryExp = 0;
			// The walk stops at the rarity's base cap, not the boosted cap from GetMaxLevel; if
			// the current level is already above that cap, the loop does not run and the level is
			// unchanged.
			for (uint growingLevel=baseCard.Level; growingLevel<=cardRarity.MaxLevel; growingLevel++) {
				necessaryExp = this.CalculateAbsoluteNecessaryExp (baseCard, growingLevel);
				if (totalExp < necessaryExp) {
					level = growingLevel;
					break;
				}
				else if (growingLevel >= cardRarity.MaxLevel) {
					level = cardRarity.MaxLevel;
					break;
				}
			}
			return level;
		}


		/// <summary>
		/// Adds one boost point for every material that shares the base card's id, so each
		/// duplicate in the list counts.
		/// </summary>
		public uint CalculateBoostSameSync (UserCardTableEntity baseCard, IList<UserCardTableEntity> materialCardList)
		{
			uint boostSameSync = baseCard.BoostSameSync;
			foreach (var materialCard in materialCardList) {
				if (baseCard.CardId == materialCard.CardId) {
					boostSameSync++;
				}
			}
			return boostSameSync;
		}

		public Int64 CalculateAbsoluteNecessaryExp (UserCardTableEntity userCard)
		{
			return CalculateAbsoluteNecessaryExp (userCard, userCard.Level);
		}
		/// <summary>
		/// Total exp needed to clear growingLevel is BaseExp × (growingLevel × coefficient1 /
		/// coefficient2)², truncated; growingLevel + 1 − 1 is just growingLevel. Example: BaseExp
		/// 10 and coefficients of 1 give 90 at level 3. Returns 0 for an unknown card.
		/// </summary>
		public Int64 CalculateAbsoluteNecessaryExp (UserCardTableEntity userCard, uint growingLevel)
		{
			Int64 absoluteExp = 0;
			MasterCardTableEntity masterCard = this.GetCardMasterListJSONEntity (userCard.CardId);
			if (masterCard != null) {
				CardRarity cardRarity = CardRarity.getInstance ((byte)masterCard.Rare);
				CardCategory cardCategory = CardCategory.getInstance (masterCard.CardCategory);
				absoluteExp = (Int64)(cardRarity.BaseExp * Math.Pow ((growingLevel + 1 - 1) * cardCategory.GrowingCoefficient1 / cardCategory.GrowingCoefficient2, 2));
			}
			return absoluteExp;
		}
		public Int64 CalculateAbsoluteNecessaryExp (MasterCardTableEntity masterCard, uint growingLevel)
		{
			Int64 absoluteExp = 0;
			CardRarity cardRarity = CardRarity.getInstance ((byte)masterCard.Rare);
			CardCategory cardCategory = CardCategory.getInstance (masterCard.CardCategory);
			absoluteExp = (Int64)(cardRarity.BaseExp * Math.Pow ((growingLevel + 1 - 1) * cardCategory.GrowingCoefficient1 / cardCategory.GrowingCoefficient2, 2));
			return absoluteExp;
		}



		public Int64 CalculateRelativeNecessaryExp (UserCardTableEntity userCard)
		{
			return CalculateRelativeNecessaryExp (userCard, userCard.Level);
		}

		/// <summary>
		/// Exp span of a single level, taken as the difference of consecutive absolute totals; with
		/// the figures above, level 3 spans 90 − 40 = 50.
		/// </summary>
		public Int64 CalculateRelativeNecessaryExp (UserCardTableEntity userCard, uint growingLevel)
		{
			Int64 relativeExp = 0;
			var masterCard = this.GetCardMasterListJSONEntity (userCard.CardId);
			if (masterCard != null) {
				relativeExp = this.CalculateAbsoluteNecessaryExp (userCard, growingLevel) - this.CalculateAbsoluteNecessaryExp (userCard, growingLevel - 1);
			}
			return relativeExp;
		}

		/// <summary>
		/// Span of level 1, which equals the absolute total at level 1 because level 0 yields 0.
		/// </summary>
		public Int64 CalculateRelativeNecessaryExp (MasterCardTableEntity masterCard)
		{
			Int64 relativeExp = 0;

			relativeExp = this.CalculateAbsoluteNecessaryExp (masterCard, 1) - this.CalculateAbsoluteNecessaryExp (masterCard, 0);
			return relativeExp;
		}

		public Int64 CalculateRelativeCurrentExp (UserCardTableEntity userCard)
		{
			return CalculateRelativeCurrentExp (userCard, null);
		}
		/// <summary>
		/// Exp already earned within the current or predicted level, computed as span − (absolute
		/// total − earned exp). Continuing the example, a card predicted at level 4 with 100 exp
		/// gives 70 − (160 − 100) = 10, which equals 100 − 90.
		/// </summary>
		public Int64 CalculateRelativeCurrentExp (UserCardTableEntity baseCard, IList<UserCardTableEntity> materialCardList)
		{
			uint currentLevel = baseCard.Level;
			if (materialCardList != null && materialCardList.Count > 0) {
				//強化素材ベースに計算してしまう
				currentLevel = this.CalculateLevelFromCards (baseCard, materialCardList);
			}

			Int64 relativeNecessaryExp = this.CalculateRelativeNecessaryExp (baseCard, currentLevel);
			Int64 addExp = 0;
			if (materialCardList != null && materialCardList.Count > 0) {
				addExp = this.CalculateExpFromCards (baseCard, materialCardList);
			}
			return relativeNecessaryExp - (this.CalculateAbsoluteNecessaryExp (baseCard, currentLevel) - (baseCard.Exp + addExp));
		}


		/// <summary>
		/// Entries whose UniqueCardId is 0 add nothing; each other card adds its GetCost, including
		/// any special cost override.
		/// </summary>
		public int CalculateCostInDeck (IList<UserCardTableEntity> userCardList, bool onSkillCollection = false, EventBaseEntity eventData = null)
		{
			int totalCost = 0;
			foreach (var userCard in userCardList) {
				if (userCard.UniqueCardId == 0) {
					continue;
				}
				totalCost += this.GetCost (userCard, onSkillCollection, eventData);
			}
			return totalCost;
		}

		/// <summary>
		/// Sums each card's HP after applying its position skill from pskl's parallel array,
		/// indexed by the card's list position. When onSkillCollection is set, it then adds HP_UP
		/// or ATKHP_UP special-effect bonuses.
		/// </summary>
		public long CalculateHpInDeck (IList<UserCardTableEntity> userCardList, int maxCost, bool onSkillCollection = false, EventBaseEntity eventData = null)
		{
			Int64 totalHp = 0;

			// SetSkill is rerun here because the pskl instance is shared with
			// CalculateAttackInDeck.
			pskl.SetSkill (userCardList);
			PotisionSkill[] parallel = pskl.GetParallel();
			var cardCtx = ObjectAccess.getCardContext ();

			for (int i = 0; i < userCardList.Count; i++) {
				UserCardTableEntity userCard = userCardList [i];
				if (userCard.UniqueCardId == 0) {
					continue;
				}
				// The stat is truncated to int before the position and special skills use it.
				int userCardHp = (int)this.GetCurrentHp (userCard);
				totalHp += parallel[i].CalculationAddingValue (userCardHp);
				if (onSkillCollection) {
					SkillTableEntity entity = SpecialEffectSkillManager.Instance.getSpecialEffectSkillDataInUserCard (cardCtx, userCard, eventData);
					if (entity != null && entity.Category == (byte)SkillTableEntity.CATEGORY.SPECIAL_STATUS) { //特殊効果スキル
						if (entity.Type == (byte)SkillTableEntity.STATUS_TYPE.HP_UP || entity.Type == (byte)SkillTableEntity.STATUS_TYPE.ATKHP_UP) { 
							totalHp += SpecialEffectSkillManager.Instance.getStatusUpCollectionValue (entity, userCardHp);
						}
					}

				}
			}
			// Going over maxCost halves the total with integer division, so 1001 becomes 500; a
			// deck exactly at maxCost keeps its full total.
			int currentCost = this.CalculateCostInDeck (userCardList, onSkillCollection, eventData);	
			if (currentCost > maxCost) {
				totalHp /= 2;
			}

			return totalHp;
		}

		/// <summary>
		/// Mirrors CalculateHpInDeck using attack, pskl's combo array and ATK_UP or ATKHP_UP
		/// bonuses, including the halving above maxCost.
		/// </summary>
		public long CalculateAttackInDeck (IList<UserCardTableEntity> userCardList, int maxCost, bool onSkillCollection = false, EventBaseEntity eventData = null)
		{
			Int64 totalAtk = 0;
			pskl.SetSkill (userCardList);
			PotisionSkill[] combo = pskl.GetCombo();
			var cardCtx = ObjectAccess.getCardContext ();
			for (int i = 0; i < userCardList.Count; i++) {
				UserCardTableEntity userCard = userCardList [i];
				if (userCard.UniqueCardId == 0) {
					continue;
				}
				int userCardAtk = (int)this.GetCurrentAttack (userCard);
				totalAtk += combo [i].CalculationAddingValue (userCardAtk);
				if (onSkillCollection) {
					SkillTableEntity entity = SpecialEffectSkillManager.Instance.getSpecialEffectSkillDataInUserCard (cardCtx, userCard, eventData);
					if (entity != null && entity.Category == (byte)SkillTableEntity.CATEGORY.SPECIAL_STATUS) { //特殊効果スキル
						if (entity.Type == (byte)SkillTableEntity.STATUS_TYPE.ATK_UP || entity.Type == (byte)SkillTableEntity.STATUS_TYPE.ATKHP_UP) { 
							totalAtk += SpecialEffectSkillManager.Instance.getStatusUpCollectionValue (entity, userCardAtk);
						}
					}
				}
			}
			int currentCost = this.CalculateCostInDeck (userCardList, onSkillCollection, eventData);	
			if (currentCost > maxCost) {
				totalAtk /= 2;
			}
			return totalAtk;
		}
	}
}
