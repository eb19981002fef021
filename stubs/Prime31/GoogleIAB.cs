// Stand-in for the Prime31 Google IAB plug-in (billing): it answers unpaid. A query and a purchase
// raise their failed events, unless a test has given it products or a purchase to grant.
using System;
using System.Collections.Generic;
using System.Linq;

public class GoogleSkuInfo
{
	public string productId;
	public string price;
}

public class GooglePurchase
{
	public string productId;
}

public static class GoogleIABManager
{
	public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
	public static event Action<string> queryInventoryFailedEvent;
	public static event Action<GooglePurchase> purchaseSucceededEvent;
	public static event Action<string> purchaseFailedEvent;

	internal static void Query(List<GoogleSkuInfo> found)
	{
		if (found.Count == 0)
			queryInventoryFailedEvent?.Invoke("no products");
		else
			queryInventorySucceededEvent?.Invoke(new List<GooglePurchase>(), found);
	}

	internal static void Purchase(string sku, bool granted)
	{
		if (granted)
			purchaseSucceededEvent?.Invoke(new GooglePurchase { productId = sku });
		else
			purchaseFailedEvent?.Invoke("purchase refused");
	}
}

public static class GoogleIAB
{
	/// <summary>Set by a test only: the store's products, and the skus whose purchase it grants.</summary>
	public static List<GoogleSkuInfo> products = new List<GoogleSkuInfo>();
	public static HashSet<string> purchasesToGrant = new HashSet<string>();

	public static void init(string publicKey) { }

	public static void queryInventory(string[] skus)
	{
		GoogleIABManager.Query(products.Where(p => skus.Contains(p.productId)).ToList());
	}

	public static void purchaseProduct(string sku)
	{
		GoogleIABManager.Purchase(sku, purchasesToGrant.Remove(sku));
	}
}
