/*
 * Builds the game's HTTP calls to its backend and passes each result back to a listener. API holds
 * the endpoint paths, the version segment and the keys. Each public DataAPI method resolves a URL
 * through GetUrl, signs an Authorization header from the player's uuid with GetHeader, builds the
 * request in GetHttpRequest and routes the reply through Callback. The config request differs: it
 * uses a fixed absolute URL and a fixed header table. Every outcome reaches the listener as an
 * ActionType, an integer status and the response text, so one listener can serve several kinds of
 * request.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public static class API
{
    /// <summary>
    /// GetAPIConfig reads these static members. Header is filled once by the static constructor and
    /// reused for every config request.
    /// </summary>
    public class APIConfig {
        public static readonly Hashtable Header;
        public static readonly string GET_API_CONFIG_URL = "https://api.parse.com/1/classes/HorseAdv/";

        static APIConfig() {
            Header = new Hashtable();
            Header.Add("X-Parse-Application-Id", "YOUR_PARSE_APPLICATION_ID");
            Header.Add("X-Parse-REST-API-Key", "YOUR_PARSE_REST_API_KEY");
        }
    }

    public const string VERSION = "v1";
    public const string SECRET_KEY = "YOUR_SECRET_KEY";

    public static class User
    {
        public const string GET_SETTINGS = "/horse-adv/settings/";
        public const string GET_USER_PATTERN = "/horse-adv/stat/";
        public const string ADD_USER = "/horse-adv/stat/";
        /// <summary>
        /// Paths containing {0} are string.Format patterns that GetUrl fills in. For example,
        /// UPDATE_USER with uuid "42" yields "/horse-adv/stat/42/".
        /// </summary>
        public const string UPDATE_USER = "/horse-adv/stat/{0}/";
        public const string LINK_USER_PATTERN = "/horse-adv/stat/{0}/link-account/";
    }

    public static class Referral
    {
        public const string REFERRAL_PATTERN = "/horse-adv/?r={0}";
        public const string GET_INSTALLED_REFERRAL_PATTERN = "/horse-adv/referral/consumer/?user_uuid={0}";
        public const string GET_RECEIVE_REFERRAL_PATTERN = "/horse-adv/referral/producer/?user_uuid={0}";
    }

    public static class IAP
    {
        public const string GET_IAP_ITEMS_PATTERN = "/horse-adv/store-items/";
        public const string ADD_PURCHASED_ITEM_PATTERN = "/horse-adv/purchases/{0}/";
    }
}

public class DataAPI
{
    /// <summary>
    /// Shared by all callers, it serializes only request construction in GetHttpRequest, not the
    /// sending or the callbacks.
    /// </summary>
    private static readonly object syncLock = new object();

    /// <summary>
    /// The value is passed back in OnDataReceive, so a listener that issued several kinds of
    /// request can tell the replies apart.
    /// </summary>
    public enum ActionType
    {
        GetSettings = 0,
        AddUser = 1,
        UpdateUser = 2,
        LinkAccount = 3,
        GetUser = 4,
        GetInstalledReferal = 5,
        GetReceiveReferral = 6,
        GetAPIConfig = 7,
        GetIAPItems = 8,
        AddPurchasedItem = 9
    }

    public interface DataListener
    {
        /// <summary>
        /// status is the HTTP status, or 500 with null data when there is no request or no
        /// response.
        /// </summary>
        void OnDataReceive(ActionType action, int status, string data);
    }

    public static void GetSettings(DataListener callback, string uuid)
    {
        string URL = GetUrl(API.User.GET_SETTINGS);
        HTTP.Request request = GetHttpRequest("get", URL, GetHeader(uuid));
        // If the request could not be built, the listener is told at once with status 500 and Send
        // is never attempted.
        if (request == null) { Callback(null, ActionType.GetSettings, callback); return; }
        request.Send(
            (_request) => { Callback(_request, ActionType.GetSettings, callback); }
        );
    }

    public static void GetInstalledReferral(DataListener callback, string uuid)
    {
        string URL = GetUrl(API.Referral.GET_INSTALLED_REFERRAL_PATTERN, uuid);
        HTTP.Request request = GetHttpRequest("get", URL, GetHeader(uuid));
        if (request == null) { Callback(null, ActionType.GetInstalledReferal, callback); return; }
        request.Send(
            (_request) => { Callback(_request, ActionType.GetInstalledReferal, callback); }
        );
    }

    public static void GetReceiveReferral(DataListener callback, string uuid)
    {
        string URL = GetUrl(API.Referral.GET_RECEIVE_REFERRAL_PATTERN, uuid);
        HTTP.Request request = GetHttpRequest("get", URL, GetHeader(uuid));
        if (request == null) { Callback(null, ActionType.GetReceiveReferral, callback); return; }
        request.Send(
            (_request) => { Callback(_request, ActionType.GetReceiveReferral, callback); }
        );
    }

    public static void UpdateUser(DataListener callback, Hashtable mData, string uuid)
    {
        string URL = GetUrl(API.User.UPDATE_USER, uuid);
        Debug.Log(URL);
        HTTP.Request request = GetHttpRequest("put", URL, GetHeader(uuid), mData);
        if (request == null) { Callback(null, ActionType.UpdateUser, callback); return; }
        request.Send(
            (_request) => { Callback(_request, ActionType.UpdateUser, callback); }
        );
    }

    public static void GetIAPItems(DataListener callback, string uuid)
    {
        string URL = GetUrl(API.IAP.GET_IAP_ITEMS_PATTERN);
        HTTP.Request request = GetHttpRequest("get", URL, GetHeader(uuid));
        if (request == null) { Callback(null, ActionType.GetIAPItems, callback); return; }
        request.Send(
            (_request) => { Callback(_request, ActionType.GetIAPItems, callback); }
        );
    }

    public static void AddPurchasedItem(DataListener callback, Hashtable mData, string receiptId, string uuid)
    {
        // The path is keyed by receiptId, while the Authorization header is still signed from
        // uuid.
        string URL = GetUrl(API.IAP.ADD_PURCHASED_ITEM_PATTERN, receiptId);
        HTTP.Request request = GetHttpRequest("put", URL, GetHeader(uuid), mData);
        if (request == null) { Callback(null, ActionType.AddPurchasedItem, callback); return; }
        request.Send(
            (_request) => { Callback(_request, ActionType.AddPurchasedItem, callback); }
        );
    }

    public static void GetAPIConfig(DataListener callback)
    {
        // Skips GetUrl and GetHeader, so this request carries no uuid signature and does not
        // depend on Settings.PrivateDomain.
        string URL = API.APIConfig.GET_API_CONFIG_URL;
        Hashtable header = API.APIConfig.Header;
        HTTP.Request request = GetHttpRequest("get", URL, header);
        if (request == null) { Callback(null, ActionType.GetAPIConfig, callback); return; }
        request.Send(
            (_request) => { Callback(_request, ActionType.GetAPIConfig, callback); }
        );
    }

    /// <summary>
    /// Signs a one-entry list that holds the uuid under UserData.UUID.Key with SECRET_KEY, then
    /// packs the result as "UUID &lt;uuid&gt;:&lt;signature&gt;", for example "UUID
    /// 42:&lt;signature&gt;".
    /// </summary>
    private static Hashtable GetHeader(string uuid)
    {
        string secret = API.SECRET_KEY;
        var tmpList = new List<KeyValuePair<string, object>>();
        tmpList.Add(new KeyValuePair<string, object>(UserData.UUID.Key, uuid));
        string signature = DataUtil.GenSignature(tmpList, secret);
        string authInfo = string.Format("UUID {0}:{1}", uuid, signature);
        Hashtable header = new Hashtable();
        header.Add("Authorization", authInfo);
        return header;
    }

    private static HTTP.Request GetHttpRequest(string method, string url, Hashtable header, Hashtable data = null)
    {
        lock (syncLock)
        {
            HTTP.Request request = null;
            try
            {
                // Only "post" and "put" take a body, and for other methods the data argument is
                // ignored. The comparison is case-sensitive, so "PUT" would be built without a
                // body.
                if (method.Equals("post") || method.Equals("put"))
                {
                    request = new HTTP.Request(method, url, data);
                }
                else
                {
                    request = new HTTP.Request(method, url);
                }
                if (header != null && header.Count > 0)
                {
                    foreach (DictionaryEntry item in header)
                    {
                        // Keys and values are trimmed, and any entry whose key trims to empty is
                        // skipped.
                        string hKey = item.Key.ToString().Trim();
                        string hValue = item.Value.ToString().Trim();
                        if (!hKey.Equals(string.Empty))
                        {
                            request.AddHeader(hKey, hValue);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Errors are logged, not thrown. If construction itself failed, null is returned
                // and the caller reports status 500.
                Debug.Log("HttpRequest-err:" + e.Message);
            }
            return request;
        }
    }

    private static void Callback(HTTP.Request request, ActionType actionType, DataListener callback)
    {
        // A missing request and a missing response are both reported as status 500 with null data,
        // so listeners cannot tell a request that was never built from one that got no response.
        if (request == null || request.response == null)
        {
            Debug.Log("Callback-response=null--" + actionType);
            callback.OnDataReceive(actionType, 500, null);

        }
        else
        {
            Debug.Log("Callback-actionType:" + actionType
            	     + "  status:" + request.response.status
                     + "data:" + request.response.Text);
            callback.OnDataReceive(actionType, request.response.status, request.response.Text);
        }
    }
    private static string GetUrl(string formatter, params object[] args)
    {
        // The result is the domain, "/", VERSION, then the formatted path. With domain D,
        // UPDATE_USER and "42" give "D/v1/horse-adv/stat/42/". Patterns without {0} pass through
        // unchanged.
        string domain = Settings.PrivateDomain.Value +
            "/" + API.VERSION;
        string url = domain + string.Format(formatter, args);
        Debug.Log("GetUrl:" + url);
        return url;
    }
}
