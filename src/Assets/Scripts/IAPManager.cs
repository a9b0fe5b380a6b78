/*
 * Sells coin packs through Google Play billing and passes store prices to UI listeners. Init
 * starts the billing service once and subscribes to its events. Update queries inventory when the
 * retry time arrives: at startup, 10 seconds after a failure, and also on every resume from pause.
 * A successful query fills the price catalogue, notifies all price listeners and consumes any
 * owned purchases. Each purchase is consumed as soon as it succeeds, and the coins in
 * provisionTable are granted only when a consume succeeds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Galretix.Framework.Util;
using UnityEngine;

public class IAPManager : Singleton<IAPManager> 
{
    private class ProductData
    {
        public string FormattedPrice;
    }

    private class ProvisionData
    {
        public readonly string id;
        public readonly int quantity;

        public ProvisionData(string id, int quantity)
        {
            this.id = id;
            this.quantity = quantity;
        }
    }

    private const float FAILED_QUERY_INVENTORY_INTERVAL = 10f;

    private string publicKey = "YOUR_GOOGLE_PLAY_LICENSE_PUBLIC_KEY";

    private Dictionary<string, ProductData> catalogue;
    /// <summary>
    /// Maps a store product ID to an item ID and an amount, e.g. "rollspike.coin7" grants 36000
    /// coins. Its keys are also the product list sent with every inventory query.
    /// </summary>
    private Dictionary<string, ProvisionData> provisionTable;
    /// <summary>
    /// Holds one multicast delegate per product. A listener stays until it is deregistered and runs
    /// on every successful query.
    /// </summary>
    private Dictionary<string, Action<string>> pendingPriceQueries;
    private bool isInventoryQueriedSuccessfully;
    /// <summary>
    /// Starts at 0, so the first Update sends a query. It then stays at Single.MaxValue until a
    /// failure schedules a retry.
    /// </summary>
    private float nextInventoryQueryTime;
    private bool isInitialised;
    private bool isVerbose = false;

    private void Awake()
    {
        base.Awake();

        catalogue = new Dictionary<string, ProductData>();
        pendingPriceQueries = new Dictionary<string, Action<string>>();
        provisionTable = new Dictionary<string, ProvisionData>()
        {
            { "rollspike.coin6", new ProvisionData("coins", 11000) },
            { "rollspike.coin7", new ProvisionData("coins", 36000) },
            { "rollspike.coin8", new ProvisionData("coins", 130000) },
            { "rollspike.coin9", new ProvisionData("coins", 368000) },
            { "rollspike.coin10", new ProvisionData("coins", 1288000) },
        };

        Init();
    }

    /// <summary>
    /// Only the "coins" item ID is handled, so any other ID grants nothing.
    /// </summary>
    private void ProvisionItem(string id, int quantity)
    {
        switch (id)
        {
            case "coins":
            {
                RewardSystem.Instance.AddCoins(quantity);
                CoinUISystem.Instance.SetCoinValue(RewardSystem.Instance.RealCoinsCount);

                // Skips the cloud push when the player chose to sign out of Play Games.
                if (!GoogleLoginManager.Instance.WasVoluntarySignOut)
                {
                    CloudSaveManager.Instance.PushToRemote(false);
                }
            }
            break;
        }
    }

    private void HandleconsumePurchaseSucceededEvent(GooglePurchase obj)
    {
        Log("Consume succeeded for " + obj.productId, true);
        // Statistics are logged for every consumed product, but coins are granted only for IDs in
        // provisionTable.
        StatisticsManager.Instance.LogIAPPurchaseEvent(obj.productId);
        if (provisionTable.ContainsKey(obj.productId))
        {
            var data = provisionTable[obj.productId];
            ProvisionItem(data.id, data.quantity);
        }
    }

    private void HandleconsumePurchaseFailedEvent(string obj)
    {
        Log("Consume failed: " + obj, true);
    }

    private void HandlepurchaseFailedEvent(string arg1, int arg2)
    {
        Log("Purchase failed: " + arg1 + " - " + arg2, true);
    }

    private void HandlepurchaseSucceededEvent(GooglePurchase obj)
    {
        Log("Purchase succeeded for " + obj.productId, true);
        // No coins are granted here, because they come from the consume-succeeded event.
        GoogleIAB.consumeProduct(obj.productId);
    }

    private void HandlequeryInventoryFailedEvent(string obj)
    {
        Log("Query inventory failed!", true);
        nextInventoryQueryTime = Time.realtimeSinceStartup + FAILED_QUERY_INVENTORY_INTERVAL;
    }

    private void HandlequeryInventorySucceededEvent(List<GooglePurchase> googlePurchases, List<GoogleSkuInfo> infos)
    {
        Log("Query inventory successful!", true);
        // Stays true for the session, so purchases go straight to the store and late price
        // registrations are answered at once.
        isInventoryQueriedSuccessfully = true;

        foreach (var sku in infos)
        {
            Log(sku.ToString());

            if (!catalogue.ContainsKey(sku.productId))
            {
                catalogue[sku.productId] = new ProductData();
            }

            catalogue[sku.productId].FormattedPrice = sku.price;
        }

        DispatchPendingPriceQueries();

        if (googlePurchases.Count > 0)
        {
            foreach (var purchase in googlePurchases)
            {
                Log(purchase.ToString());
            }

            // Leftover purchases go through HandleconsumePurchaseSucceededEvent, which grants
            // their coins.
            GoogleIAB.consumeProducts(googlePurchases.Select(o => o.productId).ToArray());
        }
    }

    private void QueryInventory()
    {
        if (isInitialised)
        {
            Init();
        }

        // While offline this returns before the retry time changes, so Update calls it again each
        // frame until the network is back.
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            return;
        }

        GoogleIAB.queryInventory(provisionTable.Keys.ToArray());
        // Stops Update from sending more queries until a result event arrives.
        nextInventoryQueryTime = Single.MaxValue;
    }

    private void DispatchPendingPriceQueries()
    {
        foreach (var productId in pendingPriceQueries.Keys)
        {
            if (pendingPriceQueries[productId] != null)
            {
                // A product missing from the catalogue is reported as an empty string.
                pendingPriceQueries[productId](catalogue.ContainsKey(productId) ? catalogue[productId].FormattedPrice : String.Empty);
            }
        }
    }

    private void Update()
    {
        if (Time.realtimeSinceStartup >= nextInventoryQueryTime)
        {
            QueryInventory();
        }
    }

    private void OnApplicationPause(bool state)
    {
        if (state)
        {

        }
        else
        {
            QueryInventory();
        }
    }

    private void OnApplicationQuit()
    {
        GoogleIAB.unbindService();
    }

    private void Log(string message, bool isCore = false)
    {
        if (!isCore && !isVerbose)
        {
            return;
        }

        Debug.Log("[IAPManager] " + message);
    }

    public void RegisterForPriceUpdate(string productId, Action<string> callback)
    {
        if (!pendingPriceQueries.ContainsKey(productId))
        {
            pendingPriceQueries[productId] = null;
        }

        // Removing before adding keeps a single copy of a callback that registers more than once.
        pendingPriceQueries[productId] -= callback;
        pendingPriceQueries[productId] += callback;

        // Before the first successful query, the callback waits for the next dispatch.
        if (isInventoryQueriedSuccessfully)
        {
            callback(catalogue.ContainsKey(productId) ? catalogue[productId].FormattedPrice : String.Empty);
        }
    }

    public void DeRegisterForPriceUpdate(string productId, Action<string> callback)
    {
        if (!pendingPriceQueries.ContainsKey(productId))
        {
            return;
        }

        pendingPriceQueries[productId] -= callback;
    }

    public void PurchaseProduct(string productId)
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            return;
        }

        if (isInitialised)
        {
            Init();
        }

        // Without a finished inventory query the call only starts a query, and no purchase is
        // made, so a later call is needed to buy.
        if (!isInventoryQueriedSuccessfully)
        {
            QueryInventory();
        }
        else
        {
            GoogleIAB.purchaseProduct(productId);
        }
    }

    public void Init()
    {
        // Prevents the handlers from being subscribed twice.
        if (isInitialised)
        {
            return;
        }

        GoogleIAB.init(publicKey);
        GoogleIABManager.queryInventorySucceededEvent += HandlequeryInventorySucceededEvent;
        GoogleIABManager.queryInventoryFailedEvent += HandlequeryInventoryFailedEvent;
        GoogleIABManager.purchaseSucceededEvent += HandlepurchaseSucceededEvent;
        GoogleIABManager.purchaseFailedEvent += HandlepurchaseFailedEvent;
        GoogleIABManager.consumePurchaseSucceededEvent += HandleconsumePurchaseSucceededEvent;
        GoogleIABManager.consumePurchaseFailedEvent += HandleconsumePurchaseFailedEvent;

        isInitialised = true;
    }
}
