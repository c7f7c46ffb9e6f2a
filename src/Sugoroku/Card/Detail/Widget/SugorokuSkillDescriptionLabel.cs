/*
 * Shows the description of a card's SUGOROKU category skill in the sibling UILabel, for a user
 * card or a master card. The text comes from the master skill table. When the card is unknown or
 * lacks such a skill, the label is set to an empty string.
 */
using UnityEngine;
using Sugoroku.Api.Db.Master;
using Sugoroku.Api.Db.User;

namespace Sugoroku.Card.Detail.Widget
{
	public class SugorokuSkillDescriptionLabel : SkillLabel
	{
		public void SetSugorokuSkillDescription (UserCardTableEntity userCard)
		{
			string value = GetSkillDescription (userCard, SkillTableEntity.CATEGORY.SUGOROKU);

			var label = this.gameObject.GetComponent <UILabel> ();
			label.text = value;
			
			Debug.Log ("Sugoroku skill description --> " + label.text);
		}
		
		public void SetSugorokuSkillDescription (MasterCardTableEntity masterCard)
		{
			string value = GetSkillDescription (masterCard, SkillTableEntity.CATEGORY.SUGOROKU);

			var label = this.gameObject.GetComponent <UILabel> ();
			label.text = value;
			
			Debug.Log ("Sugoroku skill description --> " + label.text);
		}
	}
}
