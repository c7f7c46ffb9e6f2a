/*
 * Shows the turn count of a card's SUGOROKU category skill in the sibling UILabel, for a user card
 * or a master card. SkillLabel's lookup returns 0 when the card is unknown or has no such skill,
 * so the label then reads 0.
 */
using UnityEngine;
using Sugoroku.Api.Card;
using Sugoroku.Api.Db.Master;
using Sugoroku.Api.Db.User;

namespace Sugoroku.Card.Detail.Widget
{
	public class SugorokuSkillCandyLabel : SkillLabel
	{		
		public void SetSugorokuSkillCandy (UserCardTableEntity userCard)
		{
			byte turn = GetSkillCandy (userCard, SkillTableEntity.CATEGORY.SUGOROKU);

			var label = this.gameObject.GetComponent <UILabel> ();
			label.text = turn.ToString ();
			
			Debug.Log ("Sugoroku skill candy --> " + label.text);
		}
		
		public void SetSugorokuSkillCandy (MasterCardTableEntity masterCard)
		{
			byte turn = GetSkillCandy (masterCard, SkillTableEntity.CATEGORY.SUGOROKU);

			var label = this.gameObject.GetComponent <UILabel> ();
			label.text = turn.ToString ();
			
			Debug.Log ("Sugoroku skill candy --> " + label.text);
		}
	}
}
