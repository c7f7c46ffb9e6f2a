/*
 * Shows the skill level a card gains from growing: on Start it subtracts the base card's
 * BoostSkillLv from the grown card's and writes the difference to the skill level growing label.
 */
using UnityEngine;
using Sugoroku.Card.Growing;
using Sugoroku.Card;

namespace Sugoroku.Card.Improvement.Widget {
	/**
	 * 強化カードのスペシャルスキルレベルの上昇量を取得し、成長ラベルに設定します。
	 */
	public class GrowingSkillLevelLabel : MonoBehaviour {
		private void Start() {
			// The growing context sits on the same scene object as the application context.
			CardGrowingContext cardGrowingContext = GameObject.Find("Card Application Context").GetComponent<CardGrowingContext>();
			
			// skill lv
			long befoorSkillLV = cardGrowingContext.BaseCard.BoostSkillLv;
			long afterSkillLV  = cardGrowingContext.GrowingCard.BoostSkillLv;
			UILabel skillLevelLabel = GameObject.Find("Skill Level Panel/Growing Panel/Growing Label").GetComponent<UILabel>();
			skillLevelLabel.text = "+" + (afterSkillLV - befoorSkillLV).ToString("#,0");
		}
		
		// Update is called once per frame
		private void Update () {
		}
	}
}
