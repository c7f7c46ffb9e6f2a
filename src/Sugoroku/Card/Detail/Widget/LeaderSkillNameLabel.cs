/*
 * Writes a card's leader-skill name into the attached UILabel, taken from SkillLabel.GetSkillName
 * with the LEADER category. Owned and master cards are handled the same way.
 */
using Sugoroku.Api.Db.Master;
using Sugoroku.Api.Db.User;
using UnityEngine;
namespace Sugoroku.Card.Detail.Widget
{
	public class LeaderSkillNameLabel : SkillLabel
	{
		public void SetLeaderSkillName(UserCardTableEntity userCard)
		{
			var skillName = this.GetSkillName(userCard, SkillTableEntity.CATEGORY.LEADER);
			UILabel label = this.gameObject.GetComponent<UILabel>();
			label.text = skillName;

			Debug.Log("Leader skill name --> " + label.text);
		}
		public void SetLeaderSkillName(MasterCardTableEntity masterCard)
		{
			var skillName = this.GetSkillName(masterCard, SkillTableEntity.CATEGORY.LEADER);
			UILabel label = this.gameObject.GetComponent<UILabel>();
			label.text = skillName;

			Debug.Log("Leader skill name --> " + label.text);
		}
	}
}
