using System.Collections;
using UnityEngine;
using Sugoroku.Card;
using Sugoroku.Card.Growing;

namespace Sugoroku.Card.Improvement.Widget {
	/**
	 * 成長後のカードを成長前のカードとして設定し、素材カードリストを初期化します。
	 */
	public class MaterialCardListClear : MonoBehaviour {
		/// <summary>
		/// Started from Awake and runs one frame later, so the reset happens after every Start in the scene.
		/// </summary>
		private void Awake() {
			StartCoroutine(ClearAfterStart());
		}

		private IEnumerator ClearAfterStart() {
			yield return null;
			CardApplicationController cardApplicationController = GameObject.Find("Card Application Controller").GetComponent<CardApplicationController>();
			CardApplicationContext cardApplicationContext = GameObject.Find("Card Application Context").GetComponent<CardApplicationContext>();
			CardGrowingContext cardGrowingContext = cardApplicationContext.GetComponent<CardGrowingContext>();
			CardGrowingService cardGrowingService = new CardGrowingService(cardApplicationContext.MasterCardDictionary);
			
			// The grown card becomes the base card, so the next fusion starts from this result.
			cardGrowingContext.BaseCard = cardGrowingContext.GrowingCard;
			// The material selection is cleared only after the base card is replaced.
			cardGrowingContext.InitializeMaterialCardList();
		}
	}
}
