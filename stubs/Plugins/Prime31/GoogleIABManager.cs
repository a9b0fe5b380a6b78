// Stand-in for Prime31's GoogleIABManager (Android in-app billing plugin): the events the billing service answers through.
using System;
using UnityEngine;
using System.Collections.Generic;

public static class GoogleIABManager
{
	static GoogleIABManager() { Host.Resetting += () => { queryInventorySucceededEvent = null; queryInventoryFailedEvent = null; purchaseSucceededEvent = null; purchaseFailedEvent = null; consumePurchaseSucceededEvent = null; consumePurchaseFailedEvent = null; }; }

	public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
	public static event Action<string> queryInventoryFailedEvent;
	public static event Action<GooglePurchase> purchaseSucceededEvent;
	public static event Action<string, int> purchaseFailedEvent;
	public static event Action<GooglePurchase> consumePurchaseSucceededEvent;
	public static event Action<string> consumePurchaseFailedEvent;

	internal static void InventoryQueried(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus) { queryInventorySucceededEvent?.Invoke(purchases, skus); }
	internal static void InventoryFailed(string error) { queryInventoryFailedEvent?.Invoke(error); }
	internal static void Purchased(GooglePurchase purchase) { purchaseSucceededEvent?.Invoke(purchase); }
	internal static void PurchaseFailed(string error, int response) { purchaseFailedEvent?.Invoke(error, response); }
	internal static void Consumed(GooglePurchase purchase) { consumePurchaseSucceededEvent?.Invoke(purchase); }
	internal static void ConsumeFailed(string error) { consumePurchaseFailedEvent?.Invoke(error); }
}
