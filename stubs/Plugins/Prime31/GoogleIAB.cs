// Stand-in for Prime31's Google Play billing plug-in (GoogleIAB, GoogleIABManager,
// GooglePurchase). The store answers as it would for a user who does not pay: a purchase request
// fails through purchaseFailedEvent, and an inventory query lists only purchases that a test
// completed with GoogleIABManager.CompletePurchaseForTest (nothing else calls it) and that were
// not consumed since.
using System;
using System.Collections.Generic;
using System.Linq;

public static class GoogleIAB
{
	public static void init(string publicKey) { GoogleIABManager.Record("init"); }

	public static void unbindService() { GoogleIABManager.Record("unbindService"); }

	public static void purchaseProduct(string sku)
	{
		GoogleIABManager.Record("purchaseProduct " + sku);
		GoogleIABManager.RaisePurchaseFailed("the user cancelled the purchase");
	}

	public static void consumeProduct(string sku)
	{
		GoogleIABManager.Record("consumeProduct " + sku);
		GoogleIABManager.owned.RemoveAll(p => p.productId == sku);
	}

	public static void queryInventory(string[] skus)
	{
		GoogleIABManager.Record("queryInventory " + string.Join(",", skus));
		GoogleIABManager.RaiseInventory(GoogleIABManager.owned.Where(p => skus.Contains(p.productId)).ToList());
	}
}

/// <summary>A purchase as the store reports it.</summary>
public class GooglePurchase
{
	public string productId { get; set; }
	public string orderId { get; set; }
	public string originalJson { get; set; }
	public string signature { get; set; }
}

public static class GoogleIABManager
{
	public static event Action<GooglePurchase> purchaseSucceededEvent;
	public static event Action<string> purchaseFailedEvent;
	/// <summary>The owned, unconsumed purchases among the products asked for.</summary>
	public static event Action<List<GooglePurchase>> queryInventorySucceededEvent;

	/// <summary>Every billing call made, in order.</summary>
	public static readonly List<string> Calls = new List<string>();
	internal static readonly List<GooglePurchase> owned = new List<GooglePurchase>();

	internal static void Record(string call) { Calls.Add(call); }
	internal static void RaisePurchaseFailed(string error) { if (purchaseFailedEvent != null) purchaseFailedEvent(error); }
	internal static void RaiseInventory(List<GooglePurchase> purchases) { if (queryInventorySucceededEvent != null) queryInventorySucceededEvent(purchases); }

	/// <summary>For tests only: the store completes a purchase the test made, as if the user paid.</summary>
	public static void CompletePurchaseForTest(GooglePurchase purchase)
	{
		owned.Add(purchase);
		if (purchaseSucceededEvent != null) purchaseSucceededEvent(purchase);
	}
}
