/*
 * Drives in-app purchasing through Unibiller. Start registers handlers for readiness, restore,
 * cancel, failure and completion, then initialises the biller, and completed purchases are turned
 * into game rewards and spending records. The isRestoreItem flag is the state shared between
 * calls: Restore sets it, onTransactionsRestored clears it, and while it is set Purchase refuses
 * new purchases and OnPurchasedComplete only reapplies the permanent unlocks. IAPUtil holds the
 * product identifiers and reads the store catalogue, a JSON array kept in ExtendedPlayerPrefs,
 * decoding it into StoreItem objects on every lookup. Purchase identifiers and catalogue keys
 * differ only by a fixed prefix plus a dot, which IAPUtil adds or strips.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;

public class IAPManager : Singleton<IAPManager>
{
    GUIContent[] comboBoxList;
    GUIStyle listStyle;
    int selectedItemIndex;
    PurchasableItem[] items;
    /// <summary>
    /// True from a Restore call until the restore callback arrives; purchase completions seen in
    /// that window are treated as restored items rather than new sales.
    /// </summary>
    bool isRestoreItem;

    public Font font;

    void Start()
    {
        // Without the inventory resource the object is disabled before any handler is attached, so
        // the biller is never initialised and no purchase callbacks can arrive.
        if (Resources.Load("unibillInventory.json") == null)
        {
            Debug.LogError("You must define your purchasable inventory within the inventory editor!");
            gameObject.SetActive(false);
            return;
        }

        // The handlers are attached before Initialise so that events raised while the biller
        // starts up already reach this object.
        Unibiller.onBillerReady += onBillerReady;
        Unibiller.onTransactionsRestored += onTransactionsRestored;
        Unibiller.onPurchaseCancelled += onCancelled;
        Unibiller.onPurchaseFailed += onFailed;
        Unibiller.onPurchaseCompleteEvent += onPurchased;

        Unibiller.Initialise();
    }

    void onBillerReady(UnibillState state)
    {
        Debug.Log("onBillerReady:" + state);
    }

    void onTransactionsRestored(bool success)
    {
        Debug.Log("Transactions restored.");
        // Cleared whether or not anything was restored, which lets Purchase accept new requests
        // again.
        isRestoreItem = false;
        string message = string.Empty;
        if (success) {
            message = "Transactions restored success.";
        } else {
            message = "Nothing restored.";
        }


        NativeUtil.ShowDialog("Restore", message);



    }

    void onPurchased(PurchaseEvent e)
    {
        Debug.Log("Purchase OK: " + e.PurchasedItem.Id);
        Debug.Log("Receipt: " + e.Receipt);
        // The purchase count comes from Unibiller's own records, not from the counters kept in
        // UserData.
        Debug.Log(string.Format("{0} has now been purchased {1} times.", e.PurchasedItem.name, Unibiller.GetPurchaseCount(e.PurchasedItem)));

        string storeItemKey = e.PurchasedItem.Id;

        string receipt = e.Receipt;
        OnPurchasedComplete(storeItemKey, receipt);
    }

    void onCancelled(PurchasableItem item)
    {
        Debug.Log("Purchase cancelled: " + item.Id);
    }

    void onFailed(PurchasableItem item)
    {
        Debug.Log("Purchase failed: " + item.Id);
    }

    /// <summary>
    /// Applies the effects of one completed purchase. The permanent unlocks are checked first so
    /// they also apply during a restore; then the purchase id is mapped to a catalogue item, and
    /// for a new sale the price is added to spending, a log entry is sent, the reward is granted
    /// and the purchase count is raised.
    /// </summary>
    void OnPurchasedComplete(string purchaseId, string receipt)
    {

        Debug.Log("OnPurchasedComple:" + purchaseId + " receipt:" + receipt);

        // The permanent unlocks are also written under the purchase id itself, which is what
        // IAPUtil.IsPurchased reads back as 1.
        if (purchaseId.Trim().Equals(IAPUtil.Constants.REMOVE_ADS_PURCHASE_ID))
        {
            UserData.HasRemoveAds.Value = true;
            ExtendedPlayerPrefs.SetInt(purchaseId, 1);
        }

        if (purchaseId.Trim().Equals(IAPUtil.Constants.DOUBLE_COIN_PURCHASE_ID) || purchaseId.Trim().Equals(IAPUtil.Constants.DOUBLE_COIN_PROMO_PURCHASE_ID))
        {
            UserData.HasDoubleCoin.Value = true;
            ExtendedPlayerPrefs.SetInt(purchaseId, 1);
        }

        // During a restore only the permanent unlocks above are reapplied; consumable rewards,
        // spending and the purchase count are left untouched.
        if (isRestoreItem) {

            GUIManager.instance.loadStoreGUI();
            return;
        }

        Debug.Log("OnPurchasedComple-1");
        // The id loses its prefix and dot, so "<prefix>.coin_pack_1" becomes "coin_pack_1";
        // passing true asks the lookup to treat a promo-key match as a promotion.
        string storeItemKey = IAPUtil.GetStoreItemKeyByPurchaseId(purchaseId);
        StoreItem storeItem = IAPUtil.GetStoreItemByKey(storeItemKey, true);
        // When the key matches neither a catalogue key nor a promo key, the purchase is rewarded
        // with a flat 25 life stars instead of a catalogue quantity.
        if (storeItem == null) {

            int oldLifeStars = (int)UserData.LifeStars.Value;
            Debug.Log("currentQuantities:" + oldLifeStars);
            UserData.LifeStars.Value = oldLifeStars + 25;

            GUIManager.instance.loadStoreGUI();

            return;
        }

        Debug.Log("OnPurchasedComple-2");

        if (storeItem.IncludeRemoveAds) {
            UserData.HasRemoveAds.Value = true;
        }

        float itemPrice = storeItem.Price;

        int itemQuantity = storeItem.Quantity;
        // PromotingValidated is computed from PromoStatus and the promo date window; an item with
        // Quantity 100 and PromoQuantity 150 inside its window grants 150 and records PromoPrice
        // as the amount spent.
        if (storeItem.PromotingValidated) {
            itemQuantity = storeItem.PromoQuantity;
            itemPrice = storeItem.PromoPrice;
        }

        //store purchased data

        float oldSpentIAP = (float)UserData.SpentIAP.Value;
        // SpentIAP is a running total of recorded prices, promo price included when a promotion
        // applied.
        UserData.SpentIAP.Value = oldSpentIAP + itemPrice;

        string uuid = DataUtil.GetUUID();
        // A fresh UUID is generated for each log call; the logger drops the entry when no
        // transaction id can be read from the receipt.
        Singleton<PurchaseLogger>.Instance.AddPurchasedItem(uuid, receipt, storeItemKey, itemPrice);
        Debug.Log("OnPurchasedComple-22");

        // Unlike the unlock checks above, this comparison is made on the untrimmed id.
        if (purchaseId.Equals(IAPUtil.Constants.STAR_LIFE)) {
            UserData.LifeStars.Value = (int)UserData.LifeStars.Value + itemQuantity;
        }

        // Any catalogue key containing "coin_pack_" grants its quantity as coins.
        if (storeItem.Key.Contains("coin_pack_")) {
            Util.IncreaseCoins(itemQuantity);
        }


        GUIManager.instance.loadStoreGUI();

        // The purchase count is raised only for sales that resolved to a catalogue item; the
        // fallback and restore paths return earlier.
        int oldCountIAP = (int)UserData.CountIAP.Value;
        UserData.CountIAP.Value = oldCountIAP + 1;

    }

    /// <summary>
    /// Starts a purchase through Unibiller; it does nothing while a restore is pending or when the
    /// network check fails, and only logs when the id is not in the biller's inventory. The result
    /// arrives later through onPurchased, onCancelled or onFailed.
    /// </summary>
    public void Purchase(string productId)
    {
        Debug.Log("Purchase:" + productId + " isRestore:"+isRestoreItem);
        if(isRestoreItem)
        {
            return;
        }

        if (CheckNetwork())
        {
             
            isRestoreItem = false;
            PurchasableItem item = Unibiller.GetPurchasableItemById(productId);
            if (item != null)
            {
                Debug.Log("Purchasing...");
                Unibiller.initiatePurchase(item);
            }
            else
            {
                Debug.Log("Purchase failed");
            }
        }
    }
    /// <summary>
    /// Sets the restore flag before asking Unibiller to restore, so completions raised by the
    /// restore are recognised in OnPurchasedComplete.
    /// </summary>
    public void Restore()
    {
        Debug.Log("Restore");
        if (CheckNetwork())
        {
            isRestoreItem = true;
            Unibiller.restoreTransactions();
        }       
    }

    /// <summary>
    /// Returns false and shows an alert dialog when the device reports no network.
    /// </summary>
    bool CheckNetwork()
    {
        if (!NativeUtil.IsNetworkAvaiable())
        {
            NativeUtil.ShowDialog("Alert", "Network not available.");
            return false;
        }
        return true;
    }

}

public static class IAPUtil
{

    public static class Constants {
        public const string STAR_LIFE = "com.brimenex.horseadventure.star_life_3";
        public const string REMOVE_ADS_PURCHASE_ID = "com.brimenex.horseadventure.remove_ads_2";
        public const string DOUBLE_COIN_PURCHASE_ID = "com.brimenex.horseadventure.double_coins_2";
        public const string DOUBLE_COIN_PROMO_PURCHASE_ID = "com.brimenex.horseadventure.double_coins_promo_2";
    }

    /// <summary>
    /// Locally stored sync flag and sync timestamp, exposed as typed values through the properties
    /// below.
    /// </summary>
    private static readonly DataField _Sync = new DataField("iap_sync", false, false); 
    private static readonly DataField _LastSyncTime = new DataField("iap_last_sync_time", 0, false);

    #region Local storage data fields

    public static bool IAPSynchronized { 
        set {
            _Sync.Value = value;
        }
        get {
            bool value = false;
            // TryParse on the stored value's text gives false when the stored value is not a
            // boolean string; IAPLastSyncTime falls back to 0 in the same way.
            bool.TryParse(_Sync.Value.ToString(), out value);
            return value;
        }
    }

    public static int IAPLastSyncTime { 
        set {
            _LastSyncTime.Value = value;
        }
        get {
            int value = 0;
            int.TryParse(_LastSyncTime.Value.ToString(), out value);
            return value;
        }
    }

    /// <summary>
    /// The raw catalogue JSON is kept in ExtendedPlayerPrefs under a fixed key; the getter returns
    /// an empty string when nothing has been stored.
    /// </summary>
    public static string StoreItemsRawData { 
        set {
            string key = "store_items_raw_data";
            ExtendedPlayerPrefs.SetString(key, value.ToString());
        }
        get {
            string key = "store_items_raw_data";
            return ExtendedPlayerPrefs.GetString(key, string.Empty);
        }
    }

    #endregion

    private static string getLocalRawData() {
        string path = "Json/storeitem";
        TextAsset asset = Resources.Load(path) as TextAsset; 
        string text = asset.text;
        return text;
    }

    #region Public methods

    /// <summary>
    /// Returns null rather than an empty list when the catalogue is missing, empty or undecodable.
    /// </summary>
    public static List<StoreItem> GetStoreItems()
    {
        List<Hashtable> items = _GetStoreItems();
         
        if (items == null || items.Count == 0) {
            return null;
        }

        List<StoreItem> result = new List<StoreItem>();
        for (int i = 0; i < items.Count; i++) {
            Hashtable data = items[i];
            StoreItem storeItem = new StoreItem(data);
            if (storeItem != null) {
                result.Add(storeItem);
            }
        }

        return result;
    }

    #endregion

    /// <summary>
    /// Decodes the stored catalogue on every call, so each lookup reflects the latest stored raw
    /// data. Any exception, such as an array element that is not a JSON object failing the cast, is
    /// logged and turns into null.
    /// </summary>
    static List<Hashtable> _GetStoreItems()
    {
        try
        {

            string data = StoreItemsRawData;
            bool success = false;
            ArrayList listItems = (ArrayList)JSON.JsonDecode(data, ref success);

            Debug.Log("_GetStoreItems0");

            if (!success || listItems == null || listItems.Count == 0) {
                Debug.Log("_GetStoreItems1");
                return null;
            }

            Debug.Log("_GetStoreItems2");

            List<Hashtable> items = listItems.Cast<Hashtable>().ToList();
            return items;
        }
        catch (Exception ex)
        {
            Debug.Log("Err-GetStoreItems:" + ex.Message);

        }
        return null;
    }

    /// <summary>
    /// Searches catalogue keys first and promo keys second; a match on the regular key returns the
    /// item without the promotingValidated argument being consulted.
    /// </summary>
    public static StoreItem GetStoreItemByKey(string key, bool promotingValidated = false)
    {
        List<Hashtable> storeItems = _GetStoreItems();
        if (storeItems == null || storeItems.Count == 0) {
            return null;
        }

        int index = storeItems.FindIndex(x => x["key"].Equals(key));
        if (index != -1) {
            Hashtable data = storeItems[index];
            return new StoreItem(data);

        }

        // Only reached when no regular key matched, so an item whose key and promo key both equal
        // the argument is returned through the branch above.
        index = storeItems.FindIndex(x => x["promo_key"].Equals(key));
        if (index != -1) {
            Hashtable data = storeItems[index];
            StoreItem item = new StoreItem(data);
            if (item != null) {
                item.PromotingValidated = promotingValidated;
            }
            return item;
        }

        return null;
    }

    public static StoreItem GetStoreItemByPurchaseId(string id)
    {
        string key = GetStoreItemKeyByPurchaseId(id);
        return GetStoreItemByKey(key);
    }

    /// <summary>
    /// Compares against local time; the promotion counts only when PromoFrom is at or before now
    /// and PromoTo is strictly after now.
    /// </summary>
    public static bool CheckPromoting(StoreItem storeItem)
    {
        if (storeItem == null) {
            return false;
        }
        DateTime now = DateTime.Now;
        // A missing or unparseable promo_to yields DateTime.MinValue, which is before now, so the
        // item is never promoting.
        if (storeItem.PromoTo.CompareTo(now) < 1) {
            return false;
        }
        if (storeItem.PromoFrom.CompareTo(now) > 0) {
            return false;
        }
        return true;
    }

    public static string GetPurchaseItemIdByKey(string key)
    {
        if (key == null) {
            return string.Empty;
        }
        // GetPurchaseItemIdByKey and GetStoreItemKeyByPurchaseId are inverses: the first prepends
        // this prefix and a dot, the second removes that text wherever it occurs.
        string KEY = "com.brimenex.horseadventure"; 
        return KEY + "." + key;
    }

    public static string GetStoreItemKeyByPurchaseId(string id)
    {
        if (id == null) {
            return string.Empty;
        }
        string KEY = "com.brimenex.horseadventure"; 
        return id.Replace(KEY + ".", string.Empty);
    }

    public static bool PurchaseItemAvailable(string id)
    {
        PurchasableItem item = Unibiller.GetPurchasableItemById(id);
        return (item != null);
    }

    /// <summary>
    /// True only for ids that OnPurchasedComplete stored as 1; unknown ids read the default 0.
    /// </summary>
    public static bool IsPurchased(string purchaseId)
    {
        return ExtendedPlayerPrefs.GetInt(purchaseId, 0) == 1;
    }
}
