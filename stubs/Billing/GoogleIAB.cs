// Stands in for the Google Play in-app billing plug-in (GoogleIAB): a store that lists the game's products and answers unpaid. Nothing is owned and no purchase completes,
// except what a test itself sets with TestOnlyCompletePurchase.
using System.Collections.Generic;

public static class GoogleIAB
{
	static readonly List<string> owned = new List<string>();
	/// <summary>The store's listing (its console's set-up): the game's products at their prices.</summary>
	static readonly Dictionary<string, string> listed = new Dictionary<string, string> { ["bucks_20"] = "0.99", ["bucks_120"] = "4.99", ["coin_doubler"] = "2.99", ["mlbuck_doubler"] = "2.99" };

	public static void init(string publicKey) { GoogleIABManager.RaiseBillingSupported(); }

	public static void queryInventory(string[] skus)
	{
		List<GooglePurchase> purchases = new List<GooglePurchase>();
		foreach (string sku in owned) if (System.Array.IndexOf(skus, sku) >= 0) purchases.Add(new GooglePurchase { productId = sku });
		List<GoogleSkuInfo> products = new List<GoogleSkuInfo>();
		foreach (string sku in skus) if (listed.TryGetValue(sku, out string price)) products.Add(new GoogleSkuInfo { productId = sku, price = price });
		GoogleIABManager.RaiseQueryInventorySucceeded(purchases, products);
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
