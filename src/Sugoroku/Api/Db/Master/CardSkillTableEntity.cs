/*
 * Links a card to a skill by id, and resolves the full skill record from the SkillDictionary of
 * the CardApplicationContext singleton.
 */
using UnityEngine;
using Sugoroku.Card;

namespace Sugoroku.Api.Db.Master
{
	public class CardSkillTableEntity : TableEntity
	{
		public CardSkillTableEntity()
		{
		}
		
		public uint			CardId			{get; set;}
		public uint			SkillId			{get; set;}
		public string		SkillName		{get; set;}
		public byte			SkillTurn		{get; set;}
		public ushort		SkillLevelType	{get; set;}
		
	    /// <summary>
	    /// Returns null when the context, its SkillDictionary, or the entry for SkillId is missing.
	    /// Callers must handle null, as GetCardSkillListByCategory does by skipping the skill.
	    /// </summary>
	    public SkillTableEntity GetMasterData()
	    {
			if(SingletonMonoBehaviour<CardApplicationContext>.Instance == null)
			{
				return null;
			}
			
			if (SingletonMonoBehaviour<CardApplicationContext>.Instance.SkillDictionary == null)
			{
				return null;
			}
			
			if (SingletonMonoBehaviour<CardApplicationContext>.Instance.SkillDictionary.ContainsKey (this.SkillId))
			{
				return SingletonMonoBehaviour<CardApplicationContext>.Instance.SkillDictionary [this.SkillId];
			}
			
			return null;
	    }
		
		
	}
}
