/*
 * Acts on the status string that a server check returns for a pending Apple purchase. Each branch
 * finds the scene object named Shop Stone Controller to reach ShopStoneController.
 */
using UnityEngine;

using Sugoroku.Api.Purchase;
using Sugoroku.Api;



namespace Sugoroku.Shop.Stone
{
	public class PurchaseCheckAppleStrategy : IPurchaseCheckAppleStrategy
	{
		public PurchaseCheckAppleStrategy ()
		{
		}
		public void Execute (string status)
		{
			Debug.Log ("PurchaseCheckAppleStrategy Execute !");
			// "1" means completed and deletes the stored Apple purchase keyed by the static
			// TransactionId. null shows the unprocessed-stone notice, "0" shows a fixed failure
			// message, and any other value does nothing.
			if (status == "1")
			{
				Debug.Log ("Status Completed !");
				GameObject gameObject = GameObject.Find ("Shop Stone Controller");
				var shopStoneController = gameObject.GetComponent<ShopStoneController> ();
				shopStoneController.DeleteApplePurchase (ShopStoneController.TransactionId);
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
