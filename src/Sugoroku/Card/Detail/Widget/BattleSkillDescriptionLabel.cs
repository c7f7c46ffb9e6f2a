/*
 * Writes the battle-category skill description of a user or master card, fetched through the
 * SkillLabel base, into this object's UILabel.
 */
using UnityEngine;
using Sugoroku.Api.Db.Master;
using Sugoroku.Api.Db.User;

namespace Sugoroku.Card.Detail.Widget
{
	public class BattleSkillDescriptionLabel : SkillLabel
	{
		public BattleSkillDescriptionLabel ()
		{
		}
		
		/// <summary>
		/// Both overloads work the same way and differ only in the card source. The text is
		/// replaced in full on each call.
		/// </summary>
		public void SetBattleSkillDescription(UserCardTableEntity userCard)
		{
			string description = GetSkillDescription(userCard, SkillTableEntity.CATEGORY.BATTLE);
			UILabel uiLabel = gameObject.GetComponent<UILabel>();
			uiLabel.text = description;
			
			Debug.Log("Battle skill description --> " + uiLabel.text);
			
		}
		
		public void SetBattleSkillDescription(MasterCardTableEntity masterCard)
		{
			string description = GetSkillDescription(masterCard, SkillTableEntity.CATEGORY.BATTLE);
			UILabel uiLabel = gameObject.GetComponent<UILabel>();
			uiLabel.text = description;
			
			Debug.Log("Battle skill description --> " + uiLabel.text);
			
		}
	}
}
