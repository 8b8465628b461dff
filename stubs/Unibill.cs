// Stand-in for the Unibill billing plugin. There is no store here, so it answers unpaid: a purchase
// fails and a restore finds nothing. Only a test's own call (PayNextPurchase) makes the next
// purchase go through, with a receipt that carries its transaction id.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public enum UnibillState
{
    SUCCESS
}

public class PurchasableItem
{
    public string Id { get; internal set; }
    public string name { get; internal set; }
}

public class PurchaseEvent
{
    public PurchasableItem PurchasedItem { get; internal set; }
    public string Receipt { get; internal set; }
}

public static class Unibiller
{
    static List<PurchasableItem> items = new List<PurchasableItem>();
    static readonly List<PurchaseEvent> purchases = new List<PurchaseEvent>();
    static bool payNext;

    public static event Action<UnibillState> onBillerReady;
    public static event Action<PurchaseEvent> onPurchaseCompleteEvent;
    public static event Action<PurchasableItem> onPurchaseFailed;
#pragma warning disable CS0067 // nobody cancels a purchase here
    public static event Action<PurchasableItem> onPurchaseCancelled;
#pragma warning restore CS0067
    public static event Action<bool> onTransactionsRestored;

    // The items come from the inventory in Resources/unibillInventory.json.
    public static void Initialise()
    {
        TextAsset inventory = (TextAsset)Resources.Load("unibillInventory.json");
        bool success = false;
        Hashtable data = (Hashtable)JSON.JsonDecode(inventory.text, ref success);
        items = ((ArrayList)data["purchasableItems"]).Cast<Hashtable>()
            .Select(i => new PurchasableItem { Id = (string)i["id"], name = (string)i["name"] }).ToList();
        onBillerReady?.Invoke(UnibillState.SUCCESS);
    }

    public static PurchasableItem GetPurchasableItemById(string id)
    {
        return items.FirstOrDefault(i => i.Id == id);
    }

    public static void initiatePurchase(PurchasableItem item)
    {
        if (!payNext)
        {
            Debug.Log("[Unibill] Purchase of " + item.Id + " not paid.");
            onPurchaseFailed?.Invoke(item);
            return;
        }
        payNext = false;
        string info = JSON.JsonEncode(new Hashtable { { "transaction-id", Guid.NewGuid().ToString("N") } });
        Hashtable receipt = new Hashtable { { "purchase-info", Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(info)) } };
        PurchaseEvent e = new PurchaseEvent { PurchasedItem = item, Receipt = JSON.JsonEncode(receipt) };
        purchases.Add(e);
        onPurchaseCompleteEvent?.Invoke(e);
    }

    public static void restoreTransactions()
    {
        foreach (PurchaseEvent e in purchases.ToList())
            onPurchaseCompleteEvent?.Invoke(e);
        onTransactionsRestored?.Invoke(purchases.Count > 0);
    }

    public static int GetPurchaseCount(PurchasableItem item)
    {
        return purchases.Count(e => e.PurchasedItem == item);
    }

    // For tests only: the next purchase is paid.
    internal static void PayNextPurchase()
    {
        payNext = true;
    }
}
