/*
 * Handles the status the same way as the Apple check, but for Google purchases. "1" deletes the
 * stored Google purchase by the static OrderId, null shows the unprocessed-stone notice, and "0"
 * shows a fixed failure message.
 */
using UnityEngine;

using Sugoroku.Api.Purchase;
using Sugoroku.Api;



namespace Sugoroku.Shop.Stone
{
	public class PurchaseCheckGoogleStrategy : IPurchaseCheckGoogleStrategy
	{
		public PurchaseCheckGoogleStrategy ()
		{
		}
		/// <summary>
		/// A status other than "1", null or "0" matches no branch, so nothing on screen changes.
		/// </summary>
		public void Execute (string status)
		{
			Debug.Log ("PurchaseCheckGoogleStrategy Execute !");
			if (status == "1")
			{
				Debug.Log ("Status Completed !");
				GameObject gameObject = GameObject.Find ("Shop Stone Controller");
				var shopStoneController = gameObject.GetComponent<ShopStoneController> ();
				shopStoneController.DeleteGooglePurchase (ShopStoneController.OrderId);
			}
			else if (status == null)
			{
				Debug.Log ("Status Unprocessed !");
				GameObject gameObject = GameObject.Find ("Shop Stone Controller");
				var shopStoneController = gameObject.GetComponent<ShopStoneController> ();
				shopStoneController.ShowUnprocessedStoneInfo ();
			}
			else if (status == "0")
			{
				Debug.Log ("Status Abort !");
				GameObject gameObject = GameObject.Find ("Shop Stone Controller");
				var shopStoneController = gameObject.GetComponent<ShopStoneController> ();
				
				shopStoneController.ShowPurchaseFailure ("Internal server error .\nPurchase is abort .");
			}
		}
	}
}
