/*
 * Shows how much HP a card gains from growing. On Start it finds the card context objects by scene
 * name, asks CardGrowingService for the current HP of the card before and after growing, and
 * writes the difference to the HP growing label.
 */
using UnityEngine;
using Sugoroku.Card.Growing;
using Sugoroku.Card;

/**
 * 強化カードのHPの上昇量を取得し、成長ラベルに設定します。
 */
public class GrowingHpLabel : MonoBehaviour {
	private void Start() {
		CardApplicationController cardApplicationController = GameObject.Find("Card Application Controller").GetComponent<CardApplicationController>();
		CardApplicationContext cardApplicationContext = GameObject.Find("Card Application Context").GetComponent<CardApplicationContext>();
		CardGrowingContext cardGrowingContext = cardApplicationContext.GetComponent<CardGrowingContext>();
		CardGrowingService cardGrowingService = new CardGrowingService(cardApplicationContext.MasterCardDictionary);

		// Hp
		long befoorHp  = cardGrowingService.GetCurrentHp(cardGrowingContext.BaseCard);
		long afterHp   = cardGrowingService.GetCurrentHp(cardGrowingContext.GrowingCard);
		UILabel hpLabel = GameObject.Find("Hp Panel/Growing Panel/Growing Label").GetComponent<UILabel>();
		// Format "#,0" groups thousands and drops decimals, so a gain of 1234 shows "+1,234".
		hpLabel.text = "+" + (afterHp - befoorHp).ToString("#,0");
	}
	
	// Update is called once per frame
	private void Update () {
	}
}
