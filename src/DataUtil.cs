using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// The user's table, the request signature and the checks that decide when a sync may run.
/// </summary>
public static class DataUtil
{
    /// <summary>
    /// When each sync key last passed CanSync in this run.
    /// </summary>
    private static Dictionary<string, int> lastSyncTimes = new Dictionary<string, int>();

    public static string GetUUID()
    {
        string uuid = UserData.UUID.Value.ToString();
        if (uuid.Equals(string.Empty))
        {
            uuid = Guid.NewGuid().ToString();
            UserData.UUID.Value = uuid;
        }
        return uuid;
    }

    public static Hashtable GetUser()
    {
        Hashtable user = new Hashtable();
        foreach (DataField field in UserData.DataFields)
        {
            user[field.Key] = field.Value;
        }
        user[UserData.UUID.Key] = GetUUID();
        return user;
    }

    public static void StoreData(Hashtable data, DataField[] fields)
    {
        foreach (DataField field in fields)
        {
            if (data.ContainsKey(field.Key) && data[field.Key] != null)
            {
                field.Value = data[field.Key];
            }
        }
    }

    /// <summary>
    /// Lowercase hex HMAC-SHA256, keyed with the secret, of the pairs written key=value and joined
    /// by '&amp;', in list order.
    /// </summary>
    public static string GenSignature(List<KeyValuePair<string, object>> data, string secret)
    {
        List<string> pairs = new List<string>();
        foreach (KeyValuePair<string, object> pair in data)
        {
            pairs.Add(pair.Key + "=" + pair.Value);
        }
        using (HMACSHA256 hmac = new HMACSHA256(Encoding.UTF8.GetBytes(secret)))
        {
            byte[] hash = hmac.ComputeHash(Encoding.UTF8.GetBytes(string.Join("&", pairs)));
            return BitConverter.ToString(hash).Replace("-", string.Empty).ToLower();
        }
    }

    /// <summary>
    /// False when the same key passed less than SyncDataInterval seconds ago, so that Start and the
    /// resume that Unity sends as an object starts do not send the same request twice.
    /// </summary>
    public static bool CanSync(string key)
    {
        int now = Util.GetCurrentSecondTime();
        int last;
        if (lastSyncTimes.TryGetValue(key, out last) && now - last < (int)Settings.SyncDataInterval.Value)
        {
            return false;
        }
        lastSyncTimes[key] = now;
        return true;
    }

    public static bool APISyncAvailable()
    {
        return SyncIntervalPassed(ExtendedPlayerPrefs.GetInt(Vars.PlayerPref.API_SETTING_LAST_SYNC_TIME, 0), (int)Settings.SyncSettingsInterval.Value);
    }

    public static bool SettingsSyncAvailable()
    {
        return SyncIntervalPassed(ExtendedPlayerPrefs.GetInt(Vars.PlayerPref.SETTING_LAST_SYNC_TIME, 0), (int)Settings.SyncSettingsInterval.Value);
    }

    public static bool IAPDataSyncAvailable()
    {
        return SyncIntervalPassed(IAPUtil.IAPLastSyncTime, (int)Settings.SyncStoreItemsInterval.Value);
    }

    private static bool SyncIntervalPassed(int lastTime, int interval)
    {
        return NativeUtil.IsNetworkAvaiable() && Util.GetCurrentSecondTime() - lastTime >= interval;
    }

    /// <summary>
    /// True when forced or after Logout; otherwise false while this version is one of the
    /// comma-separated NoDataSyncVersions.
    /// </summary>
    public static bool DataSyncAvailable(bool force)
    {
        if (force || ExtendedPlayerPrefs.GetInt(Vars.PlayerPref.FORCE_UPDATE_DATA, 0) == 1)
        {
            return true;
        }
        string version = Util.GetAppVersion();
        foreach (string noSyncVersion in Settings.NoDataSyncVersions.Value.ToString().Split(','))
        {
            if (noSyncVersion.Trim().Equals(version))
            {
                return false;
            }
        }
        return true;
    }
}
