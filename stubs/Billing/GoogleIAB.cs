// Stands in for the Google Play in-app billing plug-in (GoogleIAB): a store that answers unpaid. Nothing is owned and no purchase completes,
// except what a test itself sets with TestOnlyCompletePurchase.
using System.Collections.Generic;

public static class GoogleIAB
{
	static readonly List<string> owned = new List<string>();

	public static void init(string publicKey) { GoogleIABManager.RaiseBillingSupported(); }

	public static void queryInventory(string[] skus)
	{
		List<GooglePurchase> purchases = new List<GooglePurchase>();
		foreach (string sku in owned) if (System.Array.IndexOf(skus, sku) >= 0) purchases.Add(new GooglePurchase { productId = sku });
		GoogleIABManager.RaiseQueryInventorySucceeded(purchases, new List<GoogleSkuInfo>());
	}

	public static void purchaseProduct(string sku) { GoogleIABManager.RaisePurchaseFailed("Payment not completed"); }

	public static void consumeProduct(string sku)
	{
		if (owned.Remove(sku)) GoogleIABManager.RaiseConsumePurchaseSucceeded(new GooglePurchase { productId = sku });
		else GoogleIABManager.RaiseConsumePurchaseFailed("Item not owned");
	}

	public static void TestOnlyCompletePurchase(string sku)
	{
		owned.Add(sku);
		GoogleIABManager.RaisePurchaseSucceeded(new GooglePurchase { productId = sku });
	}
}
