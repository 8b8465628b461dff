/*
 * Sends a record of each completed purchase to DataAPI. The transaction id is dug out of the
 * receipt in layers: the receipt is decoded as JSON, its "purchase-info" value is Base64-decoded
 * and parsed as JSON again, and its "transaction-id" is prefixed with "android-".
 */
using UnityEngine;
using System;
using System.Collections;

public class PurchaseLogger : Singleton<PurchaseLogger>, DataAPI.DataListener
{

	void Start () {

	}

    public void AddPurchasedItem(string uuid, string receiptRawData, string storeItemKey, float price)
    {
        // No record is sent when any layer of the receipt cannot be read.
        string transactionId = GetTransactionId(receiptRawData);
        if (transactionId == null) {
            return;
        }

        Hashtable data = new Hashtable();
        data.Add("transaction_id", transactionId);
        data.Add("transaction_raw", receiptRawData);
        data.Add(UserData.UUID.Key, uuid);
        data.Add("store_item_key", storeItemKey);
        data.Add("price", price);

        // The transaction id and UUID are passed alongside the data, with this object registered
        // as the listener for the response.
        DataAPI.AddPurchasedItem(this, data, transactionId, uuid);
    }

    /// <summary>
    /// Returns null when the outer JSON fails to decode or lacks "purchase-info", or when the inner
    /// JSON lacks "transaction-id".
    /// </summary>
    public string GetTransactionId(string data)
    {
        string json = ConvertToJsonFormat(data);
        if (json == null) {
            return null;
        }

        bool success = false;
        Hashtable jsonData = (Hashtable)JSON.JsonDecode(json, ref success);

        string key = "purchase-info";
        if (success && jsonData.ContainsKey(key)) {
            string value = Util.Base64Decode(jsonData[key].ToString().Trim());

            string purchaseInfoJson = ConvertToJsonFormat(value);
            if(purchaseInfoJson == null) {
                return null;
            }
            // The flag is reset so the second decode's outcome is judged on its own.
            success = false;
            Hashtable purchaseInfo = (Hashtable)JSON.JsonDecode(purchaseInfoJson, ref success);

            if (success && purchaseInfo.ContainsKey("transaction-id")) {
                string transactionId = purchaseInfo["transaction-id"].ToString().Trim();
                transactionId = "android-" + transactionId;

                return transactionId;
            }
        }
        return null;
    }

    public string ConvertToJsonFormat(string rawData)
    {
        try {
            return rawData;
        }catch (Exception) {
            return string.Empty;
        }
    }

    public void OnDataReceive(DataAPI.ActionType action, int status, string data)
    {
       
    }
}
