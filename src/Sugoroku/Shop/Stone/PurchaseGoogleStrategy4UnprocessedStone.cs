/*
 * Completes a Google stone purchase that was left unprocessed. It takes the same steps as the
 * normal Google path: delete the stored purchase by OrderId, apply the server result to the user's
 * stone data, refresh the header, and report the payment and event to Partytrack. It then ends
 * with the unprocessed-stone completion screen instead of the regular one. Fail shows the
 * exception message as a purchase failure.
 */
using UnityEngine;
using System.Collections;

using Sugoroku.Api.Purchase;

namespace Sugoroku.Shop.Stone
{
	public class PurchaseGoogleStrategy4UnprocessedStone : IPurchaseGoogleStrategy
	{
		public PurchaseGoogleStrategy4UnprocessedStone ()
		{
		}
		public void Execute (IDictionary result)
		{
			GameObject gameObject = GameObject.Find("Shop Stone Controller");
			var shopStoneController = gameObject.GetComponent<ShopStoneController>();	
			shopStoneController.DeleteGooglePurchase(ShopStoneController.OrderId);

			GameObject gameObject2 = GameObject.Find("User Api Stone");
			var userStoneApiBroker = gameObject2.GetComponent<UserStoneApiBroker>();
			userStoneApiBroker.SetUserStone(result);
			
			GameObject gameObject3 = GameObject.Find("MainHeader");
			var headerConfig = gameObject3.GetComponent<HeaderConfig>();
			headerConfig.SetParameter();
			
			Log.i("*** PurchaseGoogleStrategy4UnprocessedStone.Execute() --- buy stone, sendEvent and sendPayment for PartyTrack!");
			// Amount and Price come from static fields, so they must still describe this purchase
			// when Execute runs.
			uint amount = ShopStoneController.Amount;
			uint price  = ShopStoneController.Price;
			Partytrack.sendPayment("異空石", (int)amount, "JPY", (double)price);
			Partytrack.sendEvent(Partytrack.EVENT_ID_BUY_STONE);

			shopStoneController.ShowDone4UnprocessedStone();
		}
		public void Fail (Api.ApiException apiException)
		{
			Debug.Log ("PurchaseGoogleStrategy Fail !");

			GameObject gameObject = GameObject.Find ("Shop Stone Controller");
			var shopStoneController = gameObject.GetComponent<ShopStoneController> ();	

			shopStoneController.ShowPurchaseFailure (apiException.Message);
		}
	}
}
