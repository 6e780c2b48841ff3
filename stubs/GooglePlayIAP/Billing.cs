// Stand-in for the Google Play in-app billing plugin: connecting always works, but no purchase
// is ever paid here. Only a test may record an owned product, through AndroidInventory.AddPurchase.
using System;
using System.Collections.Generic;

namespace GooglePlayIAP
{
    public class AndroidInventory
    {
        private readonly HashSet<string> owned = new HashSet<string>();

        public bool IsProductPurchased(string sku)
        {
            lock (owned) { return owned.Contains(sku); }
        }

        // For tests only: nothing in the stand-ins calls this.
        public void AddPurchase(string sku)
        {
            lock (owned) { owned.Add(sku); }
        }

        internal bool RemovePurchase(string sku)
        {
            lock (owned) { return owned.Remove(sku); }
        }
    }
}

public class SA_Singleton<T> where T : new()
{
    public static T Instance { get; } = new T();
}

public class AndroidInAppPurchaseManager
{
    public GooglePlayIAP.AndroidInventory Inventory { get; } = new GooglePlayIAP.AndroidInventory();

    // Every purchase answers unpaid and records nothing.
    public void Purchase(string sku)
    {
        Console.WriteLine("[billing] purchase " + sku + ": not paid");
    }
}

public static class GPaymnetManagerExample
{
    public static bool isInited;

    public static void init()
    {
        isInited = true;
        Console.WriteLine("[billing] connected");
    }

    public static void consume(string sku)
    {
        bool removed = SA_Singleton<AndroidInAppPurchaseManager>.Instance.Inventory.RemovePurchase(sku);
        Console.WriteLine("[billing] consume " + sku + (removed ? ": consumed" : ": not owned"));
    }
}
