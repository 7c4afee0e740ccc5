// Stand-in for the OpenIAB (OnePF) in-app billing plugin: not the plugin; it reaches no store and
// takes no money, it logs what it is asked and answers through OpenIABEventManager's events on a
// later frame. A purchase is unpaid (purchaseFailedEvent) unless a test's own call to
// OpenIAB.SetTestPurchasesPaid(true) has set it to paid (purchaseSucceededEvent).
// Log lines: "OpenIAB.mapSku <sku> <store> <storeSku>", "OpenIAB.init <preferred stores>",
// "OpenIAB.purchaseProduct <sku>", "OpenIABEventManager.<event> <arguments>".
using System;
using System.Collections.Generic;
using UnityEngine;

namespace OnePF
{
    public static class OpenIAB_Android
    {
        public const string STORE_GOOGLE = "google";
        public const string STORE_YANDEX = "yandex";
        public const string STORE_SLIDEME = "slideme";
    }

    public enum OptionsVerifyMode
    {
        VERIFY_EVERYTHING,
    }

    public enum SearchStrategy
    {
        INSTALLER_THEN_BEST_FIT,
    }

    public class Options
    {
        public int checkInventoryTimeoutMs;
        public int discoveryTimeoutMs;
        public bool checkInventory;
        public OptionsVerifyMode verifyMode;
        public string[] prefferedStoreNames = new string[0];
        public string[] availableStoreNames = new string[0];
        public Dictionary<string, string> storeKeys = new Dictionary<string, string>();
        public SearchStrategy storeSearchStrategy;
    }

    // What the store says the user owns. The stand-in never queries it.
    public class Inventory
    {
    }

    public class Purchase
    {
        internal Purchase(string sku)
        {
            Sku = sku;
        }

        public string Sku { get; }

        public override string ToString()
        {
            return "Purchase " + Sku;
        }
    }

    public static class OpenIAB
    {
        // Response code of the failure: the buyer did not pay.
        private const int NotPaid = 1;

        private static bool paid;

        static OpenIAB()
        {
            Engine.Resetting += () => paid = false;
        }

        // Host side, not OpenIAB: only a test's own call may set purchases to paid; nothing else in
        // the repository calls this. Engine.Reset sets it back to unpaid.
        public static void SetTestPurchasesPaid(bool isPaid)
        {
            paid = isPaid;
        }

        public static void mapSku(string sku, string storeName, string storeSku)
        {
            Debug.Log("OpenIAB.mapSku " + sku + " " + storeName + " " + storeSku);
        }

        public static void init(Options options)
        {
            Debug.Log("OpenIAB.init " + string.Join(",", options.prefferedStoreNames));
            Engine.Later(OpenIABEventManager.RaiseBillingSupported);
        }

        public static void purchaseProduct(string sku, string developerPayload = "")
        {
            Debug.Log("OpenIAB.purchaseProduct " + sku);
            bool isPaid = paid;
            Engine.Later(() =>
            {
                if (isPaid)
                {
                    OpenIABEventManager.RaisePurchaseSucceeded(new Purchase(sku));
                }
                else
                {
                    OpenIABEventManager.RaisePurchaseFailed(NotPaid, "Not paid: " + sku);
                }
            });
        }
    }

    public static class OpenIABEventManager
    {
        public static event Action billingSupportedEvent;
        public static event Action<string> billingNotSupportedEvent;
        public static event Action<Inventory> queryInventorySucceededEvent;
        public static event Action<string> queryInventoryFailedEvent;
        public static event Action<Purchase> purchaseSucceededEvent;
        public static event Action<int, string> purchaseFailedEvent;
        public static event Action<Purchase> consumePurchaseSucceededEvent;
        public static event Action<string> consumePurchaseFailedEvent;

        static OpenIABEventManager()
        {
            Engine.Resetting += () =>
            {
                billingSupportedEvent = null;
                billingNotSupportedEvent = null;
                queryInventorySucceededEvent = null;
                queryInventoryFailedEvent = null;
                purchaseSucceededEvent = null;
                purchaseFailedEvent = null;
                consumePurchaseSucceededEvent = null;
                consumePurchaseFailedEvent = null;
            };
        }

        // The stand-in raises only these three; the others are there for the callers to subscribe.
        internal static void RaiseBillingSupported()
        {
            Debug.Log("OpenIABEventManager.billingSupportedEvent");
            billingSupportedEvent?.Invoke();
        }

        internal static void RaisePurchaseSucceeded(Purchase purchase)
        {
            Debug.Log("OpenIABEventManager.purchaseSucceededEvent " + purchase.Sku);
            purchaseSucceededEvent?.Invoke(purchase);
        }

        internal static void RaisePurchaseFailed(int code, string message)
        {
            Debug.Log("OpenIABEventManager.purchaseFailedEvent " + code + " " + message);
            purchaseFailedEvent?.Invoke(code, message);
        }
    }
}
