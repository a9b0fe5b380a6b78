// Stand-in for Prime31's GoogleIAB (Android in-app billing plugin): a store that answers unpaid. Answers come on a later frame.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class GoogleIAB
{
	static GoogleIAB() { Host.Resetting += () => { bound = false; orders = 0; owned.Clear(); TestAnswerPaid = false; }; }

	private const string PRICE = "$0.99";

	private static bool bound;
	private static int orders;
	private static readonly List<GooglePurchase> owned = new List<GooglePurchase>();

	// FOR TESTS ONLY: makes purchases get paid. Nothing the Player or a setting does reaches it (this is no component).
	public static bool TestAnswerPaid { get; set; }

	public static void init(string publicKey)
	{
		// publicKey is ignored here, so no purchase signature is checked.
		bound = true;
		Debug.Log("[GoogleIAB] billing service bound");
	}

	public static void unbindService()
	{
		bound = false;
		Debug.Log("[GoogleIAB] billing service unbound");
	}

	public static void queryInventory(string[] skus)
	{
		if (!bound)
		{
			NextFrame.Run(() => GoogleIABManager.InventoryFailed("Billing service not bound"));
			return;
		}
		List<GooglePurchase> purchases = new List<GooglePurchase>(owned);
		// Every SKU gets the same fixed price here, while the store returns each product's listed
		// price.
		List<GoogleSkuInfo> infos = skus.Select(s => new GoogleSkuInfo(s, PRICE)).ToList();
		NextFrame.Run(() => GoogleIABManager.InventoryQueried(purchases, infos));
	}

	public static void purchaseProduct(string sku)
	{
		if (!bound || !TestAnswerPaid)
		{
			Debug.Log("[GoogleIAB] purchase of " + sku + " not paid");
			NextFrame.Run(() => GoogleIABManager.PurchaseFailed("Purchase not paid: " + sku, 3));
		}
		else if (owned.Any(p => p.productId == sku))
		{
			NextFrame.Run(() => GoogleIABManager.PurchaseFailed("Item already owned: " + sku, 7));
		}
		else
		{
			GooglePurchase purchase = new GooglePurchase(sku, "GPA.test-" + (++orders));
			owned.Add(purchase);
			NextFrame.Run(() => GoogleIABManager.Purchased(purchase));
		}
	}

	public static void consumeProduct(string sku)
	{
		GooglePurchase purchase = owned.FirstOrDefault(p => p.productId == sku);
		owned.Remove(purchase);
		if (purchase == null)
		{
			NextFrame.Run(() => GoogleIABManager.ConsumeFailed("Item not owned: " + sku));
		}
		else
		{
			NextFrame.Run(() => GoogleIABManager.Consumed(purchase));
		}
	}

	public static void consumeProducts(string[] skus)
	{
		foreach (string sku in skus)
		{
			consumeProduct(sku);
		}
	}
}
