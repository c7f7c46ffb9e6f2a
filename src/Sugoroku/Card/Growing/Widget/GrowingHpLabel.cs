using UnityEngine;
using Sugoroku.Api.Db.User;

namespace Sugoroku.Card.Growing.Widget{
	/// <summary>
	/// Growing hp label.
	/// </summary>
	public class GrowingHpLabel : MonoBehaviour {

		// Use this for initialization
		void Start () {
				// Get card application context;
				CardApplicationContext cardApplicationContext	= GameObject.Find("Card Application Context").GetComponent<CardApplicationContext>();
				// Get card growing context
				CardGrowingContext cardGrowingContext			= cardApplicationContext.GetComponent<CardGrowingContext>();
				// Get grow flag
				int cnt = cardGrowingContext.GetMaterialCardCount();

					// With no materials the label keeps the text it has in the scene.
					if(cnt >= 1){
						// Initialize card growing service
						CardGrowingService cardGrowingService		= new CardGrowingService(cardApplicationContext.MasterCardDictionary);
						//Calculate level from grow exp.
						uint nextLevel                              = cardGrowingService.CalculateLevelFromCards(cardGrowingContext.BaseCard, cardGrowingContext.MaterialCardList);
				 		// Get next value
				 		long next                                   = cardGrowingService.CalculateHpFromLevel(cardGrowingContext.BaseCard, nextLevel);
				 		// Get max hp label
				 		UILabel hpLabel                       		= base.gameObject.GetComponent<UILabel>();
				 		// Shows the HP at the level reached after fusion, formatted with group
				 		// separators and no decimals.
				 		hpLabel.text                          		= next.ToString("#,0");
						}
				}

		// Update is called once per frame
		void Update () {

				}
		}
}
