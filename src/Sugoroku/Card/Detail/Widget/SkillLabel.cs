/*
 * Base for labels that show one skill of a card, picked by category. The three lookups share one
 * path. A negative card id, a missing context or a card absent from MasterCardDictionary gives a
 * fallback. Otherwise the card's SkillList is scanned, and the first entry whose master skill has
 * the requested category wins. The user and master card overloads only forward CardId. Both
 * BlinkDetailLabel overrides do nothing and return an empty string.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Sugoroku.Api.Card;
using Sugoroku.Api.Db.Master;
using Sugoroku.Api.Db.User;

namespace Sugoroku.Card.Detail.Widget
{
	public class SkillLabel : BlinkDetailLabel
	{
		protected const string SKILL_NO_NAME = "なし";
		
		protected override void ChangeViewMode() 
		{ 
			// nonthing ..
		}
		
		protected override string GetViewText()
		{
			return string.Empty;
		}
		
		/// <summary>
		/// Returns the SkillTurn of the first matching skill, or 0. For example, a card listing a
		/// SPECIAL_STATUS skill and then a SUGOROKU skill with turn 5 gives 5 for SUGOROKU, and 0
		/// for a category it lacks.
		/// </summary>
		protected byte GetSkillCandy (int cardId, SkillTableEntity.CATEGORY category)
		{
			if (cardId < 0)
				return 0;
			
			CardApplicationContext Context = 
				GameObject.Find ("Card Application Context").GetComponent <CardApplicationContext> ();
			if( Context == null ) return (byte)0;

			if( Context.MasterCardDictionary == null || !Context.MasterCardDictionary.ContainsKey( cardId ) ) {
				return (byte)0;
			}
			CardMasterListJSONEntity card = Context.MasterCardDictionary[ cardId ];
			IList<CardSkillTableEntity> skills = card.SkillList;
			foreach( CardSkillTableEntity skill in skills ) {
				// The indexer is used, so every SkillId on the card must be present in
				// SkillDictionary or a KeyNotFoundException is thrown.
				SkillTableEntity skillMaster = Context.SkillDictionary[ skill.SkillId ];
				if( skillMaster.Category == (byte)category ) {
					return skill.SkillTurn;
				}
			}
			return (byte)0;
		}
		
		protected byte GetSkillCandy (UserCardTableEntity userCard, SkillTableEntity.CATEGORY category)
		{
			return GetSkillCandy( userCard.CardId, category );
		}
		
		protected byte GetSkillCandy (MasterCardTableEntity masterCard, SkillTableEntity.CATEGORY category)
		{
			return GetSkillCandy( masterCard.CardId, category );
		}
		
		/// <summary>
		/// Same scan as GetSkillCandy, but returns the master skill's Description, or an empty
		/// string when nothing matches.
		/// </summary>
		protected string GetSkillDescription (int cardId, SkillTableEntity.CATEGORY category)
		{
			if (cardId < 0)
				return string.Empty;

			CardApplicationContext Context = 
				GameObject.Find ("Card Application Context").GetComponent <CardApplicationContext> ();
			if( Context == null ) return string.Empty;

			if( Context.MasterCardDictionary == null || !Context.MasterCardDictionary.ContainsKey( cardId ) ) {
				return string.Empty;
			}
			CardMasterListJSONEntity card = Context.MasterCardDictionary[ cardId ];
			IList<CardSkillTableEntity> skills = card.SkillList;
			foreach( CardSkillTableEntity skill in skills ) {
				SkillTableEntity skillMaster = Context.SkillDictionary[ skill.SkillId ];
				if( skillMaster.Category == (byte)category ) {
					return skillMaster.Description;
				}
			}
			return string.Empty;
		}

		protected string GetSkillDescription (UserCardTableEntity userCard, SkillTableEntity.CATEGORY category)
		{
			return GetSkillDescription( userCard.CardId, category );
		}
		
		protected string GetSkillDescription (MasterCardTableEntity masterCard, SkillTableEntity.CATEGORY category)
		{
			return GetSkillDescription( masterCard.CardId, category );
		}
		
		/// <summary>
		/// Same scan again, except the name comes from the card's own skill entry rather than the
		/// master skill, and the fallback is SKILL_NO_NAME.
		/// </summary>
		protected string GetSkillName (int cardId, SkillTableEntity.CATEGORY category)
		{
			if (cardId < 0)
				return SKILL_NO_NAME;

			CardApplicationContext Context = 
				GameObject.Find ("Card Application Context").GetComponent <CardApplicationContext> ();
			if( Context == null ) return SKILL_NO_NAME;

			if( Context.MasterCardDictionary == null || !Context.MasterCardDictionary.ContainsKey( cardId ) ) {
				return SKILL_NO_NAME;
			}
			CardMasterListJSONEntity card = Context.MasterCardDictionary[ cardId ];
			IList<CardSkillTableEntity> skills = card.SkillList;
			foreach( CardSkillTableEntity skill in skills ) {
				SkillTableEntity skillMaster = Context.SkillDictionary[ skill.SkillId ];
				if( skillMaster.Category == (byte)category ) {
					return skill.SkillName;
				}
			}
			return SKILL_NO_NAME;
		}
		
		protected string GetSkillName (UserCardTableEntity userCard, SkillTableEntity.CATEGORY category)
		{
			return GetSkillName (userCard.CardId, category);
		}
		
		protected string GetSkillName (MasterCardTableEntity masterCard, SkillTableEntity.CATEGORY category)
		{
			return GetSkillName (masterCard.CardId, category);
		}
	}
}
