using UnityEngine;
using Sugoroku.Api.Db.User;

namespace Sugoroku.Card.Growing.Widget{
	/// <summary>
	/// Current level label.
	/// </summary>
	public class CurrentLevelLabel : MonoBehaviour {

		// Use this for initialization
		void Start () {
				// Get card application context
				CardApplicationContext cardApplicationContext	= GameObject.Find("Card Application Context").GetComponent<CardApplicationContext>();
				// Get card growing context
				CardGrowingContext cardGrowingContext			= GameObject.Find("Card Application Context").GetComponent<CardGrowingContext>();
				// Initialize card growing service
				CardGrowingService cardGrowingService			= new CardGrowingService(cardApplicationContext.MasterCardDictionary);
				// Get current level label
				UILabel currentLevelLabel						= base.gameObject.GetComponent<UILabel>();
				int materialCardCount							= cardGrowingContext.GetMaterialCardCount();

				// With no materials only the level is shown. Otherwise the text shows current and
				// next level, with an NGUI color tag turning the next level red, e.g.
				// "10→[ff0000]15".
				if(materialCardCount <= 0){
						// Get base card lv.
						currentLevelLabel.text 					= cardGrowingContext.BaseCard.Level.ToString();
						Debug.Log("Current level --> " + currentLevelLabel.text);
						}else{
								Debug.Log("materialCardCount-->"+materialCardCount);
								//Calculate level from grow exp.
								long nextLevel          = cardGrowingService.CalculateLevelFromCards(cardGrowingContext.BaseCard, cardGrowingContext.MaterialCardList);

								// Get lv label after growing.
								currentLevelLabel.text 					= cardGrowingContext.BaseCard.Level.ToString() + "→[ff0000]" + nextLevel.ToString();
								Debug.Log("nextLevel-->"+nextLevel);
								}
				}

		// Update is called once per frame
		void Update () {

				}
		}
}
