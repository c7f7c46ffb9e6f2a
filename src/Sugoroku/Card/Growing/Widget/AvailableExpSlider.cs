using UnityEngine;
using Sugoroku.Api.Db.User;

namespace Sugoroku.Card.Growing.Widget{
	/// <summary>
	/// Available exp slider.
	/// </summary>
	public class AvailableExpSlider : MonoBehaviour {

		// Use this for initialization
		void Start () {
				// Get card application context
				CardApplicationContext cardApplicationContext	= GameObject.Find("Card Application Context").GetComponent<CardApplicationContext>();
				// Get card growing context
				CardGrowingContext cardGrowingContext			= cardApplicationContext.GetComponent<CardGrowingContext>();
				// Initialize card growing service
				CardGrowingService cardGrowingService			= new CardGrowingService(cardApplicationContext.MasterCardDictionary);

				// Get avaiable exp slider
				UISlider availableExpSlider						= base.gameObject.GetComponent<UISlider>();
				// Get material card length
				int materialCardCount							= cardGrowingContext.GetMaterialCardCount();
				// With no materials, the bar is full at maximum level; otherwise it shows progress
				// within the current level.
				if (materialCardCount <= 0) {
					// Set slider value
					if (cardGrowingService.IsMaxLevel(cardGrowingContext.BaseCard)) {
							availableExpSlider.value	= 1.0f;
							} else {
						// Get necessary exp.
						float relativeNecessaryExp		= cardGrowingService.CalculateRelativeNecessaryExp(cardGrowingContext.BaseCard);
						Debug.Log("Calculate necessary exp --> " + relativeNecessaryExp);

						// Get current exp.
						float relativeCurrentExp		= cardGrowingService.CalculateRelativeCurrentExp(cardGrowingContext.BaseCard);
						Debug.Log("Calculate current exp --> " + relativeCurrentExp);

						// The bar shows the fraction of the current level, e.g. 300 of 1000 gives
						// 0.3. A necessary exp of 0 gives Infinity or NaN, not an exception.
						availableExpSlider.value		= relativeCurrentExp / relativeNecessaryExp;
						}
					}else{
						// Get next base card
						uint level							= cardGrowingContext.BaseCard.Level + 1;
						uint maxLevel						= cardGrowingService.GetMaxLevel(cardGrowingContext.BaseCard);
						// Set slider value
						if (level > maxLevel) {
								availableExpSlider.value	= 1.0f;
								} else {
									// Get necessary exp.
									float necessaryExp				= cardGrowingService.CalculateRelativeNecessaryExp(cardGrowingContext.BaseCard);
									Debug.Log("Calculate necessary exp --> " + necessaryExp);

									// Get gained exp.
									long availableExp				= cardGrowingService.CalculateExpFromCards(cardGrowingContext.BaseCard, cardGrowingContext.MaterialCardList);
									// Get current exp.
									float relativeCurrentExp		= cardGrowingService.CalculateRelativeCurrentExp(cardGrowingContext.BaseCard) + availableExp;
									Debug.Log("Calculate current exp --> " + relativeCurrentExp);

									availableExpSlider.value		= relativeCurrentExp / necessaryExp;
									}
						}

				Debug.Log("Available exp slider --> " + availableExpSlider.value);
				}

		// Update is called once per frame
		void Update () {

				}
		}
}
