/*
 * Shows how much experience the grown card still needs to reach its next level. The value is
 * computed once on Start from the grown card in the growing context.
 */
using UnityEngine;
using Sugoroku.Card;
using Sugoroku.Card.Growing;

namespace Sugoroku.Card.Improvement.Widget {
	/**
	 * 強化カードが次のレベルに上がるために必要な残りの経験値量を計算し、ラベルに表示します。
	 */
	public class NecessaryExpLabel : MonoBehaviour {
		private void Start() {
			CardApplicationContext cardApplicationContext = GameObject.Find("Card Application Context").GetComponent<CardApplicationContext>();
			CardGrowingContext cardGrowingContext = cardApplicationContext.GetComponent<CardGrowingContext>();
			CardGrowingService cardGrowingService = new CardGrowingService(cardApplicationContext.MasterCardDictionary);
			UILabel    necessaryExpLabel   = gameObject.GetComponent<UILabel>();
			
			int pickedMaterialCardSize = cardGrowingContext.GetMaterialCardCount();
			// A card at max level has no next level, so the label shows "0".
			if (cardGrowingService.IsMaxLevel(cardGrowingContext.GrowingCard)) {
				necessaryExpLabel.text = 0.ToString("#,0");
			} else {
				// The absolute exp the service returns, minus the card's current Exp, gives what
				// is left. For example, 5000 - 3200 = 1800, shown as "1,800".
				long freeNecessaryExp = cardGrowingService.CalculateAbsoluteNecessaryExp(cardGrowingContext.GrowingCard) - cardGrowingContext.GrowingCard.Exp;
				necessaryExpLabel.text = freeNecessaryExp.ToString("#,0");		
			}
		}
	}
}
