/*
 * Shows the medal cost of the pending evolution and, while the user holds fewer medals than that,
 * makes the label pulse red. Start computes the cost once with CardEvolutionService from the
 * context's base card and required materials, writes it, and sizes the label and shifts the
 * sibling caption by the digit count. Update compares the user's medal count with the stored cost
 * every frame. When medals are short, it fades the green and blue channels down and back up, so
 * the text swings between white and red.
 */
using UnityEngine;
using Sugoroku.Api.Card;
using Sugoroku.Api.Db.User;

namespace Sugoroku.Card.Evolution.Widget
{
		public class NecessaryMedalLabel : MonoBehaviour
	{		
				/// <summary>
				/// Seconds elapsed in the current fade leg, reset to 0 whenever the direction
				/// flips.
				/// </summary>
				private float		waitTime;
				
				/// <summary>
				/// True while fading toward red (value falling), false while fading back toward
				/// white.
				/// </summary>
				private bool		redText = true;
				
				// 必要メダルを計算
				private long necessaryMedal;
		
				void Start ()
				{
						// CardApplicationContextの取得
			CardApplicationContext cardApplicationContext = GameObject.Find("Card Application Context").GetComponent<CardApplicationContext>();
						
						CardEvolutionService service = new CardEvolutionService(cardApplicationContext.MasterCardDictionary);
				
						// CardEvolutionContextの取得
			CardEvolutionContext context = GameObject.Find("Card Application Context").GetComponent<CardEvolutionContext>();
			
			necessaryMedal = service.CalculateMedalFromCards(context.BaseCard, context.NecessaryMaterialCardDictionary);
			
						UILabel label = this.gameObject.GetComponent<UILabel>();
						label.text = necessaryMedal.ToString();
			
			Debug.Log("Necessary Medal --> " + necessaryMedal);
			
			// Example: a cost of 1200 has 4 digits, so the label is 80 wide and the caption moves
			// left by 0.16 units.
			int numDigits = necessaryMedal.ToString().Length;
			label.width = numDigits * 20;
						
						Transform trans = this.gameObject.transform.parent.FindChild("Caption Label");
						
						trans.position = new Vector2(trans.position.x - (numDigits * 0.04f), trans.position.y);
				}
		
				void Update ()
				{
						UserApiBroker userApiBroker = GameObject.Find("User Api Broker").GetComponent<UserApiBroker>();
			
			long havingMedal = userApiBroker.userStatusTableEntity.Medal;
			
						UILabel label = this.gameObject.GetComponent<UILabel>();

						if (havingMedal < necessaryMedal) {
								waitTime += Time.deltaTime;
			
								float value = 1f;
			
				if (redText) {
										// With a 1.5 divisor, value drops from 1 to 0.3 in about
										// 1.05 seconds (1 - 1.05/1.5 = 0.3), then climbs from 0.3
										// back to 1 in the same time.
										value = 1f - waitTime / 1.5f;
								} else {
										value = 0.3f + (waitTime / 1.5f);
				}
								
				if (value < 0.3f && redText) {
										redText = false;
										value = 0.3f;
										waitTime = 0;
								} else if (1f < value && !redText) {
										redText = true;
										value = 1f;
										waitTime = 0;
	
								}
			
								// Red stays at 1, so value 1 gives white and 0.3 gives a strong
								// red. Once medals suffice, the colour stays wherever it was last
								// set.
								label.color = new Color (1f, value, value, 1f);
						}
				}
		}
}
