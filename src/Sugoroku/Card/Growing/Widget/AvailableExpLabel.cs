using UnityEngine;
using Sugoroku.Api.Db.User;


namespace Sugoroku.Card.Growing.Widget{
	/// <summary>
	/// Available exp label.
	/// </summary>
	public class AvailableExpLabel : MonoBehaviour {

		// Use this for initialization
		void Start () {
				// Get card application context
				CardApplicationContext cardApplicationContext	= GameObject.Find("Card Application Context").GetComponent<CardApplicationContext>();
				// Get card growing context
				CardGrowingContext cardGrowingContext			= cardApplicationContext.GetComponent<CardGrowingContext>();
				// Initialize card growing service
				CardGrowingService cardGrowingService			= new CardGrowingService(cardApplicationContext.MasterCardDictionary);

				// Get material card length
				int materialCardCount							= cardGrowingContext.GetMaterialCardCount();
				// Get available exp label
				UILabel availableExpLabel						= base.gameObject.GetComponent<UILabel>();
				// With no materials, the label appears only to show "MAX" for a card already at
				// its maximum level; otherwise it is hidden.
				if(materialCardCount <= 0){

						if (cardGrowingService.IsMaxLevel(cardGrowingContext.BaseCard)) {
								base.gameObject.SetActive(true);
								availableExpLabel.text = "MAX";
								} else {
									base.gameObject.SetActive(false);
								}
						}else{
								// Enable available exp label
								base.gameObject.SetActive(true);

								// Get available exp.
								long availableExp		= cardGrowingService.CalculateExpFromCards(cardGrowingContext.BaseCard, cardGrowingContext.MaterialCardList);
								// Prefixes the gained experience with a plus sign, with no
								// thousands separator, e.g. 1200 shows "+1200".
								availableExpLabel.text	= "+" + availableExp;
								Debug.Log("Available Exp --> " + availableExpLabel.text);
								}
				}

		// Update is called once per frame
		void Update () {

				}
		}
}
