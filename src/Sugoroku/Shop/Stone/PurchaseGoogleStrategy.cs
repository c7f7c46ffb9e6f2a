/*
 * Completes a normal Google stone purchase. Execute deletes the stored Google purchase by the
 * static OrderId, writes the server result into the user's stone data and refreshes the main
 * header. It then reports the payment and a buy-stone event to Partytrack and shows the regular
 * completion screen. Fail passes the exception message to the failure screen.
 */
using UnityEngine;
using System.Collections;

using Sugoroku.Api.Purchase;

namespace Sugoroku.Shop.Stone
{
	public class PurchaseGoogleStrategy : IPurchaseGoogleStrategy
	{
		public PurchaseGoogleStrategy ()
		{
		}
		public void Execute (IDictionary result)
		{
			// GameObject.Find returns only active objects and gives null otherwise. Each named
			// object must therefore be active in the scene, or the following GetComponent call
			// throws.
			GameObject gameObject = GameObject.Find("Shop Stone Controller");
			var shopStoneController = gameObject.GetComponent<ShopStoneController>();	
			shopStoneController.DeleteGooglePurchase(ShopStoneController.OrderId);

			GameObject gameObject2 = GameObject.Find("User Api Stone");
			var userStoneApiBroker = gameObject2.GetComponent<UserStoneApiBroker>();
			userStoneApiBroker.SetUserStone(result);
			
			GameObject gameObject3 = GameObject.Find("MainHeader");
			var headerConfig = gameObject3.GetComponent<HeaderConfig>();
			headerConfig.SetParameter();
			
			Log.i("*** PurchaseGoogleStrategy.Execute() --- buy stone, sendEvent and sendPayment for PartyTrack!");
			uint amount = ShopStoneController.Amount;
			uint price  = ShopStoneController.Price;
			Partytrack.sendPayment("異空石", (int)amount, "JPY", (double)price);
			Partytrack.sendEvent(Partytrack.EVENT_ID_BUY_STONE);

			shopStoneController.ShowDone();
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
