/*
 * Writes a card's leader-skill description into the attached UILabel, taken from
 * SkillLabel.GetSkillDescription with the LEADER category. The two overloads differ only in
 * whether an owned or a master card entity is passed.
 */
using Sugoroku.Api.Db.Master;
using Sugoroku.Api.Db.User;
using UnityEngine;
namespace Sugoroku.Card.Detail.Widget
{
	public class LeaderSkillDescriptionLabel : SkillLabel
	{
		public void SetLeaderSkillDescription(UserCardTableEntity userCard)
		{
			var skillDescription = this.GetSkillDescription(userCard, SkillTableEntity.CATEGORY.LEADER);
			UILabel label = this.gameObject.GetComponent<UILabel>();
			label.text = skillDescription;

			Debug.Log("Leader skill description --> " + label.text);
		}
		public void SetLeaderSkillDescription(MasterCardTableEntity masterCard)
		{
			var skillDescription = this.GetSkillDescription(masterCard, SkillTableEntity.CATEGORY.LEADER);
			UILabel label = this.gameObject.GetComponent<UILabel>();
			label.text = skillDescription;

			Debug.Log("Leader skill description --> " + label.text);
		}
	}
}
