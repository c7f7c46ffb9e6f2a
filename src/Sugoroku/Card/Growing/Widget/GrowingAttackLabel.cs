using UnityEngine;
using Sugoroku.Api.Db.User;

namespace Sugoroku.Card.Growing.Widget{
	/// <summary>
	/// Growing attack label.
	/// </summary>
	public class GrowingAttackLabel : MonoBehaviour {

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
						// Calculate level from grow exp.
						uint nextLevel                              = cardGrowingService.CalculateLevelFromCards(cardGrowingContext.BaseCard, cardGrowingContext.MaterialCardList);
						// Get attack after growing
						long nextAttack                             = cardGrowingService.CalculateAttackFromLevel(cardGrowingContext.BaseCard, nextLevel);
						// Get growing attack
						UILabel attackLabel				 			= base.gameObject.GetComponent<UILabel>();
						// Shows the attack at the level reached after fusion, formatted with group
						// separators and no decimals.
						attackLabel.text 							= nextAttack.ToString("#,0");
					}
				}

		// Update is called once per frame
		void Update () {

				}
		}
}
