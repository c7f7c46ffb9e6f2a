/*
 * Builds, for one party and event, an index of the special-effect skills held by the party's
 * cards, grouped by skill category and then by type. It also keeps a cut-in flag for each
 * (category, type) pair. setSpecialEffectSkillListInParty rebuilds both tables from scratch and
 * must run before the query and flag methods, which otherwise report nothing. Stateless helpers
 * decide whether a skill is active in any running event and compute status bonuses. The single
 * instance is created on first access, and delete discards it along with its tables.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Sugoroku.Api.Db.Master;
using Sugoroku.Api.Db.User;
using Sugoroku.Card;
using Sugoroku.Api.Card;

public class SpecialEffectSkillManager
{
	/// <summary>
	/// One party member's special-effect skill. partyIndex is the card's position in the deck list,
	/// counting the friend slot.
	/// </summary>
	public class SimpleSpecialSkillSet
	{
		public SimpleSpecialSkillSet(int index, uint cid, SkillTableEntity s){
			this.partyIndex = index;
			this.cardId = cid;
			this.skill = s;
		}
		public int					partyIndex;
		public uint					cardId;
		public SkillTableEntity		skill;
	}
	public class CategorySet
	{
		public SkillTableEntity.CATEGORY							category;
		/// <summary>
		/// Keyed by skill type. Each list holds every party member whose skill has this category
		/// and type, in party order.
		/// </summary>
		public IDictionary<byte, List<SimpleSpecialSkillSet>>		skillSet;
	}

	private IDictionary<SkillTableEntity.CATEGORY, CategorySet>		specialEffectSkillDict		= null;
	private IDictionary<uint, bool>									specialEffectSkillCutinOn	= null;

	private static SpecialEffectSkillManager instance = null;
	public static SpecialEffectSkillManager Instance{
		get {
			if (instance == null){
				instance = new SpecialEffectSkillManager();
			}
			return instance;
		}
	}
	
	public static void delete(){
		if (instance != null){
			instance.clearSpecialEffectSkillListInParty();
			instance = null;
		}
	}

	/// <summary>
	/// Packs category and type into one key; for example, category 12 and type 3 give 12003. Type
	/// is a byte, at most 255, so keys from different categories cannot collide.
	/// </summary>
	private static uint getSpecialEffectCutinKey(byte category, byte type){
		return ((uint)category * 1000u) + (uint)type;	
	}

	/// <summary>
	/// Returns true only when the skill is a special-effect skill, is allowed for friends if
	/// checkFriend is set, and matches at least one event from getAllEventData(false). A null skill
	/// or a null event list gives false.
	/// </summary>
	public bool isEnableSpecialEffectSkillInActiveEvent(SkillTableEntity skill, bool checkFriend){
		// スペシャルエフェクトスキルかどうかのチェック
		if (skill == null){
			return false;
		}
		if (!skill.IsSpecialEffectSkill){
			return false;
		}
		if(checkFriend && !skill.FriendEnable){
			return false;
		}
		// 開催中のイベントで該当するものがあるかどうかのチェック
		IList<EventBaseEntity> eventList = EventBaseEntity.getAllEventData(false);
		if (eventList == null){
			return false;
		}
		for (int i = 0 ; i < eventList.Count ; i++){
			EventBaseEntity eventData = eventList[i];
			if (eventData != null){
				if(skill.IsEnableSpecialEffectSkill(eventData)){
					return true;
				}
			}
		}
		return false;
	}

	public int getStatusUpCollectionValue(SkillTableEntity skill, int value){
		if (skill != null && skill.Category == (byte)SkillTableEntity.CATEGORY.SPECIAL_STATUS){
			// Only category SPECIAL_STATUS gives a bonus. EffectValue1 is a percentage, rounded
			// up: 255 at 10 gives ceil(25.5) = 26.
			return Mathf.CeilToInt (value * (skill.EffectValue1 * 0.01f));
		}
		return 0;
	}

	public int getStatusUpValue(SkillTableEntity skill, int value){
		// Adds the rounded-up bonus to the base value; for example, 255 with EffectValue1 10 gives
		// 281. Other categories return the value unchanged.
		return value + this.getStatusUpCollectionValue(skill, value);
	}

	public SkillTableEntity getSpecialEffectSkillDataInUserCard(CardApplicationContext cardContext, UserCardTableEntity userCard, EventBaseEntity eventData){
		if (cardContext == null || userCard == null){
			return null;
		}
		return this.getSpecialEffectSkillData (cardContext, (uint)userCard.CardId, eventData);
	}
	/// <summary>
	/// Scans the card's master skill list in order and returns the first skill found in
	/// SkillDictionary that qualifies. With eventData it must be active in that event; without it,
	/// being a special-effect skill is enough. Skill IDs missing from the dictionary are skipped,
	/// and no match gives null.
	/// </summary>
	public SkillTableEntity getSpecialEffectSkillData(CardApplicationContext cardContext, uint cardId, EventBaseEntity eventData = null){
		
		CardMasterListJSONEntity cardMasterSkillList = cardContext.GetMasterCardWithSkillIdList((int)cardId);
		if (cardMasterSkillList == null){
			return null;
		}
		IList<CardSkillTableEntity> masterSkillList = cardMasterSkillList.SkillList;
		foreach (CardSkillTableEntity masterSkillData in masterSkillList) {
			if (!cardContext.SkillDictionary.ContainsKey(masterSkillData.SkillId)) {
				continue;
			}
			SkillTableEntity skillData = cardContext.SkillDictionary[masterSkillData.SkillId];
			if (eventData != null){
				if (skillData.IsEnableSpecialEffectSkill(eventData)){
					return skillData;
				}
			}
			else if (skillData.IsSpecialEffectSkill){
				return skillData;
			}
		}

		return null;
	}

	private void clearSpecialEffectSkillListInParty(){
		if (specialEffectSkillDict != null){
			// The per-type tables of categories 11 to 16 are emptied. The outer table is then
			// cleared whatever categories it holds.
			for (byte b = 11; b < 17; b++) {
				SkillTableEntity.CATEGORY category = (SkillTableEntity.CATEGORY)b;
				if (specialEffectSkillDict.ContainsKey(category)) {
					specialEffectSkillDict[category].skillSet.Clear();
					specialEffectSkillDict[category].skillSet = null;
				}
			}
			specialEffectSkillDict.Clear();
			specialEffectSkillDict = null;
		}

		if (specialEffectSkillCutinOn != null){
			specialEffectSkillCutinOn.Clear();
			specialEffectSkillCutinOn = null;
		}
	}

	public void setSpecialEffectSkillListInParty(int partyIndex, UserCardTableEntity friendCard, EventBaseEntity eventData){
		// Clearing first means a null event or missing card data leaves no entries, so every query
		// returns false or null.
		clearSpecialEffectSkillListInParty();

		if (eventData == null){
			return;
		}
		
		CardApplicationContext cardContext = ObjectAccess.getCardContext();
		if (cardContext == null){
			return;
		}
		if (cardContext.SkillDictionary == null){
			return;
		}

		// Deck keys are one-based, so party index 0 reads deck 1.
		DeckTableEntity deckData = cardContext.DeckDictionary[(partyIndex+1)];
		IList<UserCardTableEntity> userCardList = cardContext.GetUserCardListInDeckAddingFriend(deckData);
		if (userCardList != null){
			specialEffectSkillDict = new Dictionary<SkillTableEntity.CATEGORY, CategorySet>();
			specialEffectSkillCutinOn = new Dictionary<uint, bool>();
			for (int j = 0, cLenj = userCardList.Count; j < cLenj; j++) {
				UserCardTableEntity userCard = userCardList[j];
				bool			isFriend = false;
				// A slot with UniqueCardId 0 stands for the friend slot and is swapped for
				// friendCard; it is skipped if that card is not flagged as a friend. When
				// friendCard is null, the slot keeps its own card.
				if (userCard.UniqueCardId == 0 && friendCard != null){
					userCard = friendCard;
					isFriend = userCard.isFriend;
					if (isFriend == false){
						continue;
					}
				}
				// 該当スキルのもつスペシャルエフェクトスキル（カテゴリ：11～16）があるかどうか
				SkillTableEntity skillData = this.getSpecialEffectSkillDataInUserCard(cardContext, userCard, eventData);
				if (skillData != null){
					if (isFriend == true && skillData.FriendEnable == false){
						continue;
					}
					CategorySet categorySet = null;
					if (specialEffectSkillDict.ContainsKey((SkillTableEntity.CATEGORY)skillData.Category)){
						categorySet = specialEffectSkillDict[(SkillTableEntity.CATEGORY)skillData.Category];
					}
					if (categorySet == null){
						categorySet = new CategorySet();
						categorySet.category = (SkillTableEntity.CATEGORY)skillData.Category;
						categorySet.skillSet = new Dictionary<byte, List<SimpleSpecialSkillSet>>();
						specialEffectSkillDict[(SkillTableEntity.CATEGORY)skillData.Category] = categorySet;
					}
					// The first card with a given category and type also registers that pair's
					// cut-in flag as off. Later cards with the same pair are only appended to the
					// list.
					if (!categorySet.skillSet.ContainsKey(skillData.Type)){
						categorySet.skillSet.Add(skillData.Type, new List<SimpleSpecialSkillSet>());
						specialEffectSkillCutinOn.Add(getSpecialEffectCutinKey(skillData.Category, skillData.Type), false);
					}
					categorySet.skillSet[skillData.Type].Add(new SimpleSpecialSkillSet(j, (uint)userCard.CardId, skillData));
				}
			}
		}

		// Logs each category with its types and the party indexes behind them, for example
		// "[TYPE:2]=,0,3".
		Log.i (" ++++ setSpecialEffectSkillListInParty ++++ ");
		foreach(SkillTableEntity.CATEGORY key in specialEffectSkillDict.Keys){
			string text = "CATEGORY : " + key + "\n";
			foreach(byte key2 in specialEffectSkillDict[key].skillSet.Keys){
				text = text + "[TYPE:" + key2 + "]=";
				for (int j = 0 ; j < specialEffectSkillDict[key].skillSet[key2].Count ; j++){
					text = text + "," + specialEffectSkillDict[key].skillSet[key2][j].partyIndex;
				}
				text += "\n";
			}
			Log.i (text);
		}
	}

	public bool isExistSpecialEffectSkill(SkillTableEntity.CATEGORY category){
		if (specialEffectSkillDict == null){
			return false;
		}
		return specialEffectSkillDict.ContainsKey(category);
	}
	public bool isExistSpecialEffectSkill(SkillTableEntity.CATEGORY category, byte type){
		if (!this.isExistSpecialEffectSkill(category)){
			return false;
		}
		return specialEffectSkillDict[category].skillSet.ContainsKey(type);
	}
	/// <summary>
	/// Returns the stored list itself, so changes made by the caller alter the table. Returns null
	/// when the pair is absent.
	/// </summary>
	public List<SimpleSpecialSkillSet> getSpecialEffectSkillSetInParty(SkillTableEntity.CATEGORY category, byte type){
		if (!this.isExistSpecialEffectSkill(category, type)){
			return null;
		}
		return specialEffectSkillDict[category].skillSet[type];
	}

	/// <summary>
	/// Only flags registered during the party build are updated. An unknown pair is ignored rather
	/// than added.
	/// </summary>
	public void setSpecialEffectCutinStatus(SkillTableEntity.CATEGORY category, byte type, bool flag){
		if (specialEffectSkillCutinOn == null){
			return;
		}
		uint key = getSpecialEffectCutinKey((byte)category, type);
		if (specialEffectSkillCutinOn.ContainsKey(key)) {
			specialEffectSkillCutinOn[key] = flag;
		}
	}
	/// <summary>
	/// Applies the flag to every type registered under the category.
	/// </summary>
	public void setSpecialEffectCutinStatus(SkillTableEntity.CATEGORY category, bool flag){
		if (!this.isExistSpecialEffectSkill(category)){
			return;
		}
		foreach(byte key2 in specialEffectSkillDict[category].skillSet.Keys){
			setSpecialEffectCutinStatus(category, key2, flag);
		}
	}

	/// <summary>
	/// Unregistered pairs and an unbuilt table both read as off.
	/// </summary>
	public bool isSpecialEffectCutinOn(SkillTableEntity.CATEGORY category, byte type){
		if (specialEffectSkillCutinOn == null){
			return false;
		}
		uint key = getSpecialEffectCutinKey((byte)category, type);
		if (specialEffectSkillCutinOn.ContainsKey(key)){
			return specialEffectSkillCutinOn[key];
		}
		return false;
	}
}
