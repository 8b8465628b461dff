/*
 * Fetches two groups of settings from the server on start and on each resume: the API config and
 * the game settings. Each fetch is gated by DataUtil's availability check and its own throttle
 * key. OnDataReceive takes the first entry of the reply's list, hands it to DataUtil.StoreData
 * with the matching field list, then records the sync time. A completed game-settings sync also
 * sets the first-time flag that ReferralController waits for.
 */
using System.Collections;
using UnityEngine;
using dfScriptLite;

public class SettingSynchronizer : Singleton<SettingSynchronizer>, DataAPI.DataListener
{

    // ------------------------------------------------
    public void Init()
    {
    }

    void Start()
    {
        DontDestroyOnLoad(gameObject);
        SyncAPISettings();
        SyncGameSettings();

    }

    void OnApplicationPause(bool pauseStatus)
    {

        if (!pauseStatus)
        {
            SyncAPISettings();
            SyncGameSettings();
        }
    }

    public void SyncGameSettings()
    {
        if (DataUtil.SettingsSyncAvailable())
        {
            if (DataUtil.CanSync("settings_sync"))
            {
                DataAPI.GetSettings(this, DataUtil.GetUUID());
            }
        }
    }

    private void SyncAPISettings()
    {
        if (DataUtil.APISyncAvailable())
        {
            if (DataUtil.CanSync("api_sync"))
            {
                DataAPI.GetAPIConfig(this);
            }
        }
    }

    private void StoreGameSettings(Hashtable data)
    {
        DataUtil.StoreData(data, Settings.GameSettingFields);
    }

    private void StoreAPISettings(Hashtable data)
    {
        DataUtil.StoreData(data, Settings.APISettingFields);
    }

    private void OnSettingsUpdateComplete()
    {
        // Runs only after the settings were stored, so the timestamps never mark a sync whose data
        // was not saved.
        ExtendedPlayerPrefs.SetInt(Vars.PlayerPref.SETTING_LAST_SYNC_TIME, Util.GetCurrentSecondTime());
        ExtendedPlayerPrefs.SetInt(Vars.PlayerPref.SETTING_FIRST_TIME_SYNCED, 1);
    }

    private void OnAPISettingsUpdateComplete()
    {
        ExtendedPlayerPrefs.SetInt(Vars.PlayerPref.API_SETTING_LAST_SYNC_TIME, Util.GetCurrentSecondTime());
    }

    #region DataAPI.DataListener Members...

    public void OnDataReceive(DataAPI.ActionType action, int status, string data)
    {
        if (action == DataAPI.ActionType.GetSettings)
        {
            if (status == 200)
            {
                if (data == null)
                {
                    return;
                }
                Debug.Log("DataAPI.ActionType.GetSettings");
                try
                {
                    bool dataParseSuccess = false;
                    Hashtable settingResponse =
                    (Hashtable)JSON.JsonDecode(data, ref dataParseSuccess);
                    if (!dataParseSuccess)
                    {
                        return;
                    }
                    if (settingResponse.ContainsKey("objects"))
                    {
                        // Game settings arrive under "objects" and the API config under "results".
                        // In both cases only element 0 is stored, and an empty list changes
                        // nothing.
                        ArrayList objects = (ArrayList)settingResponse["objects"];
                        if (objects != null && objects.Count > 0)
                        {
                            Hashtable settings = (Hashtable)objects[0];
                            StoreGameSettings(settings);
                            OnSettingsUpdateComplete();
                        }
                    }
                }
                catch (System.Exception e)
                {
                    // Parse and cast errors are only logged, and neither the timestamp nor the
                    // flag is set.
                    Debug.Log("ms-err:" + e.Message);
                }
            }
        }
        else if (action == DataAPI.ActionType.GetAPIConfig)
        {
            // Any non-200 status, including the 500 reported for a failed request, is dropped
            // without logging.
            if (status != 200)
            {
                return;
            }

            bool dataParseSuccess = false;
            Hashtable apiConfigResponse =
            (Hashtable)JSON.JsonDecode(data, ref dataParseSuccess);
            if (!dataParseSuccess)
            {
                // Unparseable text is logged and nothing is stored.
                Debug.Log(data);
                return;
            }
            if (apiConfigResponse.ContainsKey("results"))
            {
                ArrayList objects = (ArrayList)apiConfigResponse["results"];
                if (objects != null && objects.Count > 0)
                {
                    Hashtable apiConfigs = (Hashtable)objects[0];
                    StoreAPISettings(apiConfigs);
                    OnAPISettingsUpdateComplete();
                }
            }
        }
    }
    #endregion
}
