/*
 * Completes an Apple stone purchase that was left unprocessed. Execute takes the server result,
 * deletes the stored Apple purchase by its transaction id, writes the result into the user's stone
 * data and refreshes the main header. It then reports the payment and a buy-stone event to
 * Partytrack and shows the completion screen for unprocessed stone. Fail passes the exception
 * message to the purchase-failure screen.
 */
using UnityEngine;
using System.Collections;

using Sugoroku.Api.Purchase;

namespace Sugoroku.Shop.Stone
{
	public class PurchaseAppleStrategy4UnprocessedStone : IPurchaseAppleStrategy
	{
		public PurchaseAppleStrategy4UnprocessedStone ()
		{
		}

		public void Execute (IDictionary result)
		{
			GameObject gameObject = GameObject.Find("Shop Stone Controller");
			var shopStoneController = gameObject.GetComponent<ShopStoneController>();	
			shopStoneController.DeleteApplePurchase(ShopStoneController.TransactionId);
			
			GameObject gameObject2 = GameObject.Find("User Api Stone");
			var userStoneApiBroker = gameObject2.GetComponent<UserStoneApiBroker>();
			userStoneApiBroker.SetUserStone(result);
			
			GameObject gameObject3 = GameObject.Find("MainHeader");
			var headerConfig = gameObject3.GetComponent<HeaderConfig>();
			headerConfig.SetParameter();
			
			Log.i("*** PurchaseAppleStrategy4UnprocessedStone.Execute() --- buy stone, sendEvent and sendPayment for PartyTrack!");
			// Amount and Price are static fields on ShopStoneController, so they must still hold
			// this purchase's values when Execute runs.
			uint amount = ShopStoneController.Amount;
			uint price  = ShopStoneController.Price;
			Partytrack.sendPayment("異空石", (int)amount, "JPY", (double)price);
			Partytrack.sendEvent(Partytrack.EVENT_ID_BUY_STONE);
			
			shopStoneController.ShowDone4UnprocessedStone();
		}
		public void Fail (Api.ApiException apiException)
		{
			Debug.Log ("PurchaseAppleStrategy Fail !");

			GameObject gameObject = GameObject.Find ("Shop Stone Controller");
			var shopStoneController = gameObject.GetComponent<ShopStoneController> ();	

			shopStoneController.ShowPurchaseFailure (apiException.Message);
		}
	}
}
