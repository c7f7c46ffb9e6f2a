/*
 * Adds a skill list to the card master entity and filters that list by skill category.
 */
using Sugoroku.Api.Db.Master;
using Sugoroku.Card;
using System.Collections.Generic;

namespace Sugoroku.Api.Card
{
	public class CardMasterListJSONEntity : MasterCardTableEntity
	{
		public CardMasterListJSONEntity()
		{
			this.SkillList = new List<CardSkillTableEntity>();
		}
		
		public IList<CardSkillTableEntity> SkillList { get; set; }
		
		/// <summary>
		/// Returns a new list in SkillList order. It is empty when SkillList is null, when the
		/// CardApplicationContext singleton is missing, or when nothing matches. Skills whose
		/// master record cannot be found are skipped.
		/// </summary>
		public List<CardSkillTableEntity> GetCardSkillListByCategory(SkillTableEntity.CATEGORY cat)
		{
			List<CardSkillTableEntity> retSkillList = new List<CardSkillTableEntity>();
			
			if (this.SkillList != null)
			{
				CardApplicationContext context = SingletonMonoBehaviour<CardApplicationContext>.Instance;
				if (context != null)
				{
					for (int i = 0, num = this.SkillList.Count; i < num; i++)
					{
						SkillTableEntity skill = this.SkillList[i].GetMasterData();
						if (skill == null)
						{
							continue;
						}
						
						if( skill.Category == (byte)cat )
						{
							retSkillList.Add( this.SkillList[i] );
						}
					}
				}
			}
			
			return (retSkillList);
		}
	}
}
