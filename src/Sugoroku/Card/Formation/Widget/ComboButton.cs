/*
 * Start finds the combo rows of the skill window and fills them for the main deck with no fade.
 * Later SetFormationSkill calls refill them from another deck and fade the button in or out.
 * OnClick opens the shared skill window on the combo type.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Sugoroku.Card.Formation.Widget
{
	/// <summary>
	/// コンボボタン: shows the combo skills of a deck in the skill window, as ParallelButton does
	/// for the parallel ones; hidden when the deck has no combo.
	/// </summary>
	public class ComboButton : ButtonFade
	{
		FormationSkillView skillView;
		PositionSFormation pskl = new PositionSFormation();

		void Start()
		{
			CardFormationContext context = SingletonMonoBehaviour<CardFormationContext>.Instance;
			this.skillView = GameObject.Find("SkillInfoWindow/Combo/Skills").GetComponent<FormationSkillView>();
			// skillView is only set here, so SetFormationSkill needs Start to have run first.
			this.SetFormationSkill(context.MainDeckId, true);
		}

		void OnClick()
		{
			SkillInfoWindow window = GameObject.Find("SkillInfoWindow").GetComponent<SkillInfoWindow>();
			window.SetSkillType(SkillInfoWindow.SKILL_TYPE.COMBO);
			window.SetSkillDetail(string.Empty);
			window.Open();
		}

		public void SetFormationSkill(sbyte deckId)
		{
			this.SetFormationSkill(deckId, false);
		}

		public void SetFormationSkill(sbyte deckId, bool fNoFade)
		{
			CardFormationContext context = SingletonMonoBehaviour<CardFormationContext>.Instance;
			pskl.SetSkill(context.GetDeck(deckId));
			List<PotisionSkill> skills = pskl.GetComboDrawContents();
			// nu counts only named skills, so the rows stay packed: with names "A", "" and "B",
			// rows 0 and 1 get A and B.
			int nu = 0;
			for (int index = 0; index < skills.Count; index++)
			{
				if (skills[index].Name == string.Empty)
				{
					continue;
				}
				this.skillView.setFormationSkillData(nu, skills[index].Name, "発動メンバーの攻撃力" + skills[index].Val + "%UP");
				nu += 1;
			}
			// When no skill has a name, nu stays 0 and the button is hidden and disabled.
			this.setView(nu > 0, fNoFade);
		}
	}
}
