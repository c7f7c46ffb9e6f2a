/*
 * Writes the battle-category skill name of a user or master card, fetched through the SkillLabel
 * base, into this object's UILabel.
 */
using UnityEngine;
using Sugoroku.Api.Db.Master;
using Sugoroku.Api.Db.User;

namespace Sugoroku.Card.Detail.Widget
{
	public class BattleSkillNameLabel : SkillLabel
	{
		public BattleSkillNameLabel ()
		{
		}
		
		/// <summary>
		/// Replaces any previous text at once; the master overload does the same for a master table
		/// card.
		/// </summary>
		public void SetBattleSkillName(UserCardTableEntity userCard)
		{
			string name = GetSkillName(userCard, SkillTableEntity.CATEGORY.BATTLE);
			UILabel uiLabel = gameObject.GetComponent<UILabel>();
			uiLabel.text = name;
			
			Debug.Log("Battle skill name --> " + uiLabel.text);
			
		}
		
		public void SetBattleSkillName(MasterCardTableEntity masterCard)
		{
			string name = GetSkillName(masterCard, SkillTableEntity.CATEGORY.BATTLE);
			UILabel uiLabel = gameObject.GetComponent<UILabel>();
			uiLabel.text = name;
			
			Debug.Log("Battle skill name --> " + uiLabel.text);
			
		}
	}
}
