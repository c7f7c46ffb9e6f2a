/*
 * Shows the name of a card's SUGOROKU category skill in the sibling UILabel, for a user card or a
 * master card. The name comes from the card's own skill entry, and falls back to SKILL_NO_NAME
 * when the card or skill is missing.
 */
using UnityEngine;
using Sugoroku.Api.Db.Master;
using Sugoroku.Api.Db.User;

namespace Sugoroku.Card.Detail.Widget
{
	public class SugorokuSkillNameLabel : SkillLabel
	{
		public void SetSugorokuSkillName (UserCardTableEntity userCard)
		{
			string value = GetSkillName (userCard, SkillTableEntity.CATEGORY.SUGOROKU);

			var label = this.gameObject.GetComponent <UILabel> ();
			label.text = value;
			
			Debug.Log ("Sugoroku skill name --> " + label.text);
		}
		
		public void SetSugorokuSkillName (MasterCardTableEntity masterCard)
		{
			string value = GetSkillName (masterCard, SkillTableEntity.CATEGORY.SUGOROKU);

			var label = this.gameObject.GetComponent <UILabel> ();
			label.text = value;
			
			Debug.Log ("Sugoroku skill name --> " + label.text);
		}
	}
}
