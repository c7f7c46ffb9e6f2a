using UnityEngine;

namespace Sugoroku.Card.Formation.Widget
{
	/// <summary>
	/// The list of deck skills in the skill window: row index is the child "Skill{index}", whose
	/// "Name Label" shows the skill name and "Effect Label" its effect. A row is shown when set.
	/// </summary>
	public class FormationSkillView : MonoBehaviour
	{
		public void setFormationSkillData(int index, string name, string effect)
		{
			Transform row = this.transform.Find("Skill" + index);
			if (row == null)
			{
				return;
			}
			row.gameObject.SetActive(true);
			row.Find("Name Label").GetComponent<UILabel>().text = name;
			row.Find("Effect Label").GetComponent<UILabel>().text = effect;
		}
	}
}
