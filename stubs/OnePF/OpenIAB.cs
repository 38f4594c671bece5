// Stand-in for OpenIAB (OnePF billing, vendor library, absent): answers unpaid. Init succeeds, the inventory comes back
// empty, every purchase fails (purchaseFailedEvent). Each init (a start's) begins unpaid with an empty inventory. Only a test
// may call OpenIAB.StandInPayNext (internal, seen by the tests' assembly) to let the next one succeed.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Assets.Tests")]

namespace OnePF
{
    /// <summary>
    /// Raises the OpenIABEventManager events synchronously inside the call that causes them, where
    /// OpenIAB reports through native callbacks later, so a handler must be subscribed before init,
    /// queryInventory or purchaseProduct is called.
    /// </summary>
    public enum OptionsVerifyMode { VERIFY_SKIP }
    public enum SearchStrategy { INSTALLER_THEN_BEST_FIT }

    public class Options
    {
        public int checkInventoryTimeoutMs, discoveryTimeoutMs;
        public bool checkInventory;
        public OptionsVerifyMode verifyMode;
        public string[] prefferedStoreNames, availableStoreNames;
        public Dictionary<string, string> storeKeys;
        public SearchStrategy storeSearchStrategy;
    }

    public static class OpenIAB_Android { public const string STORE_GOOGLE = "com.google.play", STORE_AMAZON = "com.amazon.apps"; }
    public static class OpenIAB_iOS { public const string STORE = "appstore"; }

    public class SkuDetails { public string Sku, Price, Title, PriceValue, CurrencyCode; }

    public class Purchase
    {
        public string Sku, OrderId, OriginalJson, Signature, Receipt;
        public int PurchaseState;
        public long PurchaseTime;
        public string Serialize() => JsonSerializer.Serialize(this, new JsonSerializerOptions { IncludeFields = true });
        public override string ToString() => Serialize();
    }

    public class Inventory
    {
        readonly Dictionary<string, SkuDetails> details = new();
        readonly Dictionary<string, Purchase> purchases = new();
        public SkuDetails GetSkuDetails(string sku) => sku != null && details.TryGetValue(sku, out var d) ? d : null;
        public bool HasDetails(string sku) => details.ContainsKey(sku);
        public void AddSkuDetails(SkuDetails d) => details[d.Sku] = d;
        public Purchase GetPurchase(string sku) => purchases.TryGetValue(sku, out var p) ? p : null;
        public List<Purchase> GetAllPurchases() => purchases.Values.ToList();
        public void ErasePurchase(string sku) => purchases.Remove(sku);
        public override string ToString() => "Inventory: skus [" + string.Join(",", details.Keys) + "], purchases [" + string.Join(",", purchases.Keys) + "]";
    }

    public static class OpenIABEventManager
    {
        public static event Action billingSupportedEvent;
        public static event Action<string> billingNotSupportedEvent, queryInventoryFailedEvent, consumePurchaseFailedEvent;
        public static event Action<Inventory> queryInventorySucceededEvent;
        public static event Action<Purchase> purchaseSucceededEvent, consumePurchaseSucceededEvent;
        public static event Action<int, string> purchaseFailedEvent;

        internal static void Supported() => billingSupportedEvent?.Invoke();
        internal static void Queried(Inventory i) => queryInventorySucceededEvent?.Invoke(i);
        internal static void Bought(Purchase p)
        {
            if (p != null) purchaseSucceededEvent?.Invoke(p);
            else purchaseFailedEvent?.Invoke(1, "Purchase failed: billing is not available (OpenIAB stand-in)");
        }
        internal static void Consumed(Purchase p)
        {
            if (p != null) consumePurchaseSucceededEvent?.Invoke(p);
            else consumePurchaseFailedEvent?.Invoke("nothing to consume");
        }
    }

    public static class OpenIAB
    {
        static Purchase paidNext;
        static Inventory inventory = new();

        // Test hook, never called by the program: the next purchaseProduct succeeds with this purchase (its Sku defaults to
        // the one asked); details, if given, join the inventory that queryInventory hands out (the game prices from it).
        internal static void StandInPayNext(Purchase purchase, SkuDetails details = null)
        {
            paidNext = purchase;
            if (details != null) inventory.AddSkuDetails(details);
        }

        /// <summary>
        /// Ignored here: no SKU mapping is kept, so a purchase carries the SKU the game asked for
        /// or the one a test set.
        /// </summary>
        public static void mapSku(string sku, string storeName, string storeSku) { }
        public static void enableDebugLogging(bool enabled) { }
        public static void init(Options options)
        {
            paidNext = null;
            inventory = new();
            OpenIABEventManager.Supported();
        }
        public static void queryInventory() => OpenIABEventManager.Queried(inventory);
        /// <summary>
        /// The SKU list is ignored; the whole inventory is handed out as it stands.
        /// </summary>
        public static void queryInventory(string[] skus) => queryInventory();
        /// <summary>
        /// Succeeds for any non-null purchase without removing it from the inventory or contacting
        /// a store.
        /// </summary>
        public static void consumeProduct(Purchase purchase) => OpenIABEventManager.Consumed(purchase);
        public static void purchaseProduct(string sku, string developerPayload = "")
        {
            var p = paidNext;
            paidNext = null;
            if (p != null) p.Sku ??= sku;
            OpenIABEventManager.Bought(p);
        }
    }
}
