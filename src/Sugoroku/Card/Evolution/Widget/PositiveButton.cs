/*
 * Drives the evolve confirm button. Start disables the button when the service reports the base
 * card not ready to evolve with medals left out of the check. OnClick compares the user's medals
 * with the number shown in the "Necessary Medal Panel/Value Label" label and shows a warning when
 * they are short. Otherwise it turns off colliders under UI Root and sends the base card's unique
 * id, with the unique ids of every held material card, to RequestCardEvolution through a
 * CardEvolutionStrategy component on the card API broker.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Sugoroku.Api.Card;
using Sugoroku.Api.Db.User;
using Sugoroku.Api.Db.Master;
namespace Sugoroku.Card.Evolution.Widget
{
		public class PositiveButton : MonoBehaviour
		{
				void Start ()
				{
						// CardApplicationContextを取得
			CardApplicationContext cardApplicationContext = GameObject.Find("Card Application Context").GetComponent<CardApplicationContext>();
			
						// CardEvolutionContexを取得
			CardEvolutionContext context = GameObject.Find("Card Application Context").GetComponent<CardEvolutionContext>();
			
						CardEvolutionService service = new CardEvolutionService(cardApplicationContext.MasterCardDictionary);
						
						// 選択したベースカード
						UserCardTableEntity baseCard = context.BaseCard;
			
						// 進化情報
						CardEvolutionTableEntity cardEvolution = cardApplicationContext.GetCardEvolution(baseCard.CardId);
						
						// Medals are left out of this check, so a medal shortage leaves the button
						// enabled and is handled by the warning in OnClick instead.
						if (!service.IsReadyEvolutionWithoutMedal(baseCard, cardEvolution, cardApplicationContext.UserCardDictionary)) {
								
								UIButton button = this.gameObject.GetComponent<UIButton> ();
					        	button.isEnabled = false;
						}

				}
		
				void Update ()
				{
		
				}
		
				void OnClick ()
				{
						Debug.Log ("Clicked --> " + this.gameObject.name);
			
			UserApiBroker userApiBroker = GameObject.Find("User Api Broker").GetComponent<UserApiBroker>();
			
			long havingMedal = userApiBroker.userStatusTableEntity.Medal;
			
			Debug.Log ("havingMedal --> " + havingMedal);
			
						UILabel label = GameObject.Find("Necessary Medal Panel/Value Label").GetComponent<UILabel>();
						
						// The cost is read back from the label text, so that text must be plain
						// digits. Anything else makes long.Parse throw a FormatException.
						long necessaryMedal = long.Parse(label.text);

			Debug.Log ("necessaryMedal --> " + necessaryMedal);
			
			if (havingMedal < necessaryMedal) {
								Debug.Log("Not enough medal !");
								
				CardConfirmationViewHelper cardConfirmationViewHelper = GameObject.Find("Card Confirmation View Helper").GetComponent<CardConfirmationViewHelper> ();
				cardConfirmationViewHelper.ShowWarning();
								
			} else {
			
							GameObject root = GameObject.Find("UI Root");
							// The colliders are switched off before the request goes out, and
							// nothing in this method turns them back on.
							if(root != null)
							{
								// Tween終了までクリックを無効にする。
								SceneTransit.SetAllCollider(root, false);
							}

				CardApiBroker broker = GameObject.Find("Card Api Broker").GetComponent<CardApiBroker> ();
				
				ICardEvolutionStrategy strategy = broker.gameObject.GetComponent<CardEvolutionStrategy> ();

				// An existing strategy component on the broker is reused, so repeated clicks do
				// not stack extra components.
				if (strategy == null) {
						strategy = broker.gameObject.AddComponent<CardEvolutionStrategy> ();
				}
	
				// CardEvolutionContexを取得
							CardEvolutionContext context = GameObject.Find ("Card Application Context").GetComponent<CardEvolutionContext> ();
				
							// 選択したベースカード
							UserCardTableEntity baseCard = context.BaseCard;
	
							uint baseCardId = baseCard.UniqueCardId;  // ユニークカードID
				
							IDictionary<int, List<UserCardTableEntity>> havingMaterialCardDictionary = context.HavingMaterialCardDictionary;
				
							List<uint> materialCardIdList= new List<uint>();
				
							// Every held card under every material id is sent, not only the
							// required count. Example: needing 2 of an id while holding 3 sends
							// all 3 unique ids.
							foreach (int key in havingMaterialCardDictionary.Keys) {
									
									List<UserCardTableEntity> materialCardList = havingMaterialCardDictionary[key];
									
									foreach (UserCardTableEntity materialCard in materialCardList) {
											materialCardIdList.Add(materialCard.UniqueCardId);  // ユニークカードID
									}							
				
				}
	
							// APIをコール
							broker.RequestCardEvolution (strategy,baseCardId, materialCardIdList);
			}
		}
	}
}
