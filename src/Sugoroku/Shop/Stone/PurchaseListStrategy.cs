/*
 * Receives the stone shop's product table, keyed by int. It stores the table on
 * ShopStoneController, runs CheckPurchase, and then passes the same dictionary to the Stone Grid
 * widget's SetStones.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using Sugoroku.Api.Purchase;
using Sugoroku.Api.Db.Master;
using Sugoroku.Shop.Stone.Widget;

namespace Sugoroku.Shop.Stone
{
	public class PurchaseListStrategy : IPurchaseListStrategy
	{
		public PurchaseListStrategy ()
		{
		}
		public void Execute (IDictionary<int, PurchaseProductTableEntity> purchaseProductDictionary)
		{
			// Count is read for the log, so a null dictionary throws here before any scene lookup.
			Debug.Log ("PurchaseListStrategy Execute = " + purchaseProductDictionary.Count);

			GameObject gameObject = GameObject.Find ("Shop Stone Controller");
			var shopStoneController = gameObject.GetComponent<ShopStoneController> ();
			
			shopStoneController.PurchaseProductDictionary = purchaseProductDictionary;
			shopStoneController.CheckPurchase();
			
			GameObject gameObject2 = GameObject.Find ("Stone Grid");
			var stoneGrid = gameObject2.GetComponent<StoneGrid> ();
			
			stoneGrid.SetStones(purchaseProductDictionary);
		}
	}
}
