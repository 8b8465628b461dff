/*
 * Keeps a local copy of the store item list in step with the server. On start and on each resume
 * it requests the items, and a successful reply is re-encoded and saved to IAPUtil along with a
 * sync flag and a timestamp. DataUtil's availability and throttle checks decide whether a request
 * is sent at all.
 */
using System.Collections;
using UnityEngine;

public class IAPDataSynchronizer : Singleton<IAPDataSynchronizer>, DataAPI.DataListener
{

    public void Init()
    {
    }

    void Start()
    {
        DontDestroyOnLoad(gameObject);
        SyncIAPData();
    }

    void OnApplicationPause(bool pauseStatus)
    {
        // A pauseStatus of false means the app is resuming.
        if (!pauseStatus)
        {
            SyncIAPData();
        }
    }

    private void SyncIAPData()
    {
        if (DataUtil.IAPDataSyncAvailable())
        {
            if (DataUtil.CanSync("iap_sync"))
            {
                DataAPI.GetIAPItems(this, DataUtil.GetUUID());
            }
        }
    }

    private void StoreData(Hashtable data)
    {
    }

    private void OnSynchronizedComplete(bool status)
    {

        // The status argument is not read, so success and failure both set the flag and stamp the
        // time.
        IAPUtil.IAPSynchronized = true;
        IAPUtil.IAPLastSyncTime = Util.GetCurrentSecondTime();

    }

    #region DataAPI.DataListener Members...

    public void OnDataReceive(DataAPI.ActionType action, int status, string data)
    {
        Debug.Log("IAPDataSynchronizer: -" + action.ToString()
            	+ " status:" + status);
        if (action == DataAPI.ActionType.GetIAPItems)
        {
            // Non-200 statuses and null data leave the stored items and flags unchanged.
            if (status == 200)
            {
                if (data == null)
                {
                    return;
                }
                Debug.Log(data);
                try
                {
                    bool dataParseSuccess = false;
                    Hashtable iapItemResponse =
                    (Hashtable)JSON.JsonDecode(data, ref dataParseSuccess);
                    if (!dataParseSuccess)
                    {
                        return;
                    }
                    if (iapItemResponse.ContainsKey("objects"))
                    {
                        // Only the "objects" value is kept, serialized back to a JSON string. A
                        // missing key, or an exception such as a non-object top level failing the
                        // cast, still counts as a completed sync.
                        string storeItemsJson =
                            JSON.JsonEncode(iapItemResponse["objects"]);
                        IAPUtil.StoreItemsRawData = storeItemsJson;
                        OnSynchronizedComplete(true);  

                    }
                    else
                    {
                        OnSynchronizedComplete(false);
                    }
                }
                catch (System.Exception e)
                {
                    OnSynchronizedComplete(false);
                    Debug.Log("ms-err:" + e.Message);
                }
            }
        }
    }

    #endregion
}
