/*
 * Shows how many levels a card gains from growing. On Start it reads the stored Level of the base
 * card and of the grown card from the growing context and writes their difference to the level
 * growing label.
 */
using UnityEngine;
using Sugoroku.Card.Growing;
using Sugoroku.Card;

/**
 * 強化カードのレベルの上昇量を取得し、成長ラベルに設定します。
 */
public class GrowingLevelLabel : MonoBehaviour {
	private void Start() {
		CardApplicationController cardApplicationController = GameObject.Find("Card Application Controller").GetComponent<CardApplicationController>();
		CardApplicationContext cardApplicationContext = GameObject.Find("Card Application Context").GetComponent<CardApplicationContext>();
		CardGrowingContext cardGrowingContext = cardApplicationContext.GetComponent<CardGrowingContext>();
		CardGrowingService cardGrowingService = new CardGrowingService(cardApplicationContext.MasterCardDictionary);

		// level
		long befoorLevel = cardGrowingContext.BaseCard.Level;
		long afterLevel  = cardGrowingContext.GrowingCard.Level;
		UILabel levelLabel = GameObject.Find("Level Panel/Growing Panel/Growing Label").GetComponent<UILabel>();
		// A rise from level 12 to 15 shows "+3".
		levelLabel.text = "+" + (afterLevel - befoorLevel).ToString("#,0");
	}
	
	// Update is called once per frame
	private void Update () {
	}
}
