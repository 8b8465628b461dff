/*
 * Keeps the local player record in step with the server. On start and on resume it checks the
 * social sign-in, and SyncDB pushes the signed local user table to DataAPI.UpdateUser. The reply
 * comes back through OnDataReceive, whose numeric "case" field decides among three outcomes: mark
 * the data synced, record the social id, or ask the player through a native dialog. Dialog buttons
 * call back into this object by method name. The reply is kept in serverData between the dialog
 * and that callback, and SyncDataToServer or SyncDataFromServer acts on it.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Receives DataAPI replies, because UpdateData passes this object as the listener.
/// </summary>
public class UserDataSynchronizer : Singleton<UserDataSynchronizer>, DataAPI.DataListener
{
    #region define

    private string newUserData;
    /// <summary>
    /// Server reply held from the case 4 or case 8 dialog until its button callback runs; both sync
    /// callbacks clear it.
    /// </summary>
    private System.Collections.Hashtable serverData;

    #endregion

    #region Public methods


    /// <summary>
    /// Static lock, so the check-and-push sequence in SyncDB is shared by every instance.
    /// </summary>
    private static object _syncLock = new object();

    public void Init()
    {
    }

    /// <summary>
    /// Keeps this object across scene loads only if it is the instance FindObjectOfType returns;
    /// any other copy destroys itself.
    /// </summary>
    void Awake()
    {
        UserDataSynchronizer instance = FindObjectOfType(typeof(UserDataSynchronizer)) as UserDataSynchronizer;

        if (gameObject == instance.gameObject)
        {
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Checks sign-in once at startup; no sync is started here, unlike on resume.
    /// </summary>
    void Start()
    {
        DontDestroyOnLoad(gameObject);

        CheckAuthenticationStatus();
    }

    /// <summary>
    /// A pauseStatus of false means the app is resuming, so sign-in is checked again and a
    /// non-forced sync is tried.
    /// </summary>
    void OnApplicationPause(bool pauseStatus)
    {
        if (!pauseStatus)
        {
            CheckAuthenticationStatus();
            SyncDB(); 
        }
    }

    void UpdateData(bool forceUpdate = false)
    {

        // forceUpdate skips the DataUtil.CanSync gate for the "user_data_sync" key.
        if (forceUpdate || DataUtil.CanSync("user_data_sync"))
        {
            Debug.Log("-----syn db-----");
            System.Collections.Hashtable user = DataUtil.GetUser();
            string uuid = user[UserData.UUID.Key].ToString();
            // The signature covers only the UUID, level and coins from GetHashData. It is added to
            // the table after the UUID is read, and that table must not already hold the signature
            // key, since Hashtable.Add throws on a duplicate.
            string signature = DataUtil.GenSignature(GetHashData(), "YOUR_SIGNATURE_SALT");
            user.Add(UserData.Signature.Key, signature);
            DataAPI.UpdateUser(this, user, uuid);

            // Clears the force flag that Logout sets once the request is sent, not when the reply
            // arrives.
            ExtendedPlayerPrefs.SetInt(Vars.PlayerPref.FORCE_UPDATE_DATA, 0);
        }
    }

    List<KeyValuePair<String, object>> GetHashData()
    {
        List<KeyValuePair<String, object>> hashes = new List<KeyValuePair<String, object>>();
        hashes.Add(new KeyValuePair<String, object>(UserData.UUID.Key, DataUtil.GetUUID()));
        // The int casts hold because Level and Coins both default to 0 and so are int fields.
        hashes.Add(new KeyValuePair<String, object>(UserData.Level.Key, (int)UserData.Level.Value));
        hashes.Add(new KeyValuePair<String, object>(UserData.Coins.Key, (int)UserData.Coins.Value));

        return hashes;
    }

    public void SyncDB(bool forceUpdate = false)
    {
        lock (_syncLock)
        {
            // When a forced app update is on and a newer version exists, nothing is pushed, even
            // with forceUpdate.
            if ((bool)Settings.ForceAppUpdate.Value && Util.NewUpdateAvailable())
            {
                return;
            }

            // DataUtil.DataSyncAvailable and the network check must both pass before UpdateData
            // applies its own CanSync gate.
            if (DataUtil.DataSyncAvailable(forceUpdate) && NativeUtil.IsNetworkAvaiable())
            {
                UpdateData(forceUpdate);
            }

        }

    }
        
    void CheckAuthenticationStatus()
    {
        // Read before the sign-in check, from the id that cases 3 and 5 store when the player is
        // signed in.
        string gamerId = UserData.AndroidGamerId.Value.ToString();

        string lastAsk = "last_check_account_time";


        if (!Social.localUser.authenticated)
        {
            return;
        }
       
        // Warns only when a stored id exists and differs from the currently signed-in one.
        if (!gamerId.Equals(string.Empty) && !gamerId.Equals(Social.localUser.id))
        {
            int current = Util.GetCurrentSecondTime();
            // On first run the default is the current time, so the difference is 0 and the toast
            // is skipped. Each check stores its time, so the toast shows only when the previous
            // check was at least 60 seconds earlier. Example: last 1000 and current 1030 give 30,
            // so no toast.
            int last = ExtendedPlayerPrefs.GetInt(lastAsk, Util.GetCurrentSecondTime());
            int minInterval = 60;
            ExtendedPlayerPrefs.SetInt(lastAsk, current);

            if (current - last < minInterval)
            {
                return;
            }

            NativeUtil.ToastMessage("Sign-In failed! Your Google account is already associalted with another game account.", 1);
        }
    }

    #endregion

    #region Interface DataListener

    /// <summary>
    /// Handles only UpdateUser replies; null data, undecodable JSON, a missing "case" or a
    /// non-numeric case all return without effect.
    /// </summary>
    public void OnDataReceive(DataAPI.ActionType action, int status, String data)
    {

        Debug.Log("DataController-OnDataReceive-action:" + action + " status:"+ status + "  data:"+data);


        if (action == DataAPI.ActionType.UpdateUser)
        {

            if (data == null)
            {
                return;
            }

            bool decoded = false;

            System.Collections.Hashtable jsonData = (System.Collections.Hashtable)JSON.JsonDecode(data, ref decoded);

            if (!decoded)
            {
                return;
            }

            if (jsonData.ContainsKey("case"))
            {
                int useCase = -1;
                bool parsed = Int32.TryParse(jsonData["case"].ToString(), out useCase);

                if (!parsed)
                {
                    return;
                }

                Debug.Log("ms-case:" + useCase);

                string key = string.Empty;

                int level = 0;

                string nickname = string.Empty;

                string title = string.Empty;

                string userPath;

                // Cases 1, 2 and 7 only mark the data synced; any other unlisted number leaves the
                // switch with no effect.
                switch (useCase)
                {
                    case 1:
                        SyncDataComplete(true);
                        break;
                    case 2:
                        SyncDataComplete(true);
                        break;

                    //USE CASE 3: iOS game_center/android account/Facebook account exist in server, But this account(device) was start new game.(iOS and Android platform)
                    case 3:
                        SyncDataComplete(true);

                        //Set AndroidGamerId
                        key = UserData.AndroidGamerId.Key;

                        // Records the signed-in social id, so later CheckAuthenticationStatus
                        // calls compare against it.
                        if (Social.localUser.authenticated)
                        {
                            ExtendedPlayerPrefs.SetString(key, Social.localUser.id);
                        }                            
                        break;

                    case 4:
                        //USE CASE 4: this user_data same iOS game_center/android account/Facebook account, But lost(or change device) or new start new game
                        //=> User choose and synchronize data: login account(iOS)

                        if (!jsonData.ContainsKey(UserData.UUID.Key))
                        {
                            return;
                        }

                        title = Strings.Get(Strings.Key.TITLE_CONFIRM_LOGIN_USE_CASE4);

                        string message = Strings.Get(Strings.Key.MSG_CONFIRM_LOGIN_USE_CASE4);

                        nickname = (string)jsonData[UserData.UserName.Key];

                        // The reply must carry the nickname and level keys here, as well as the
                        // UUID checked above.
                        level = int.Parse(jsonData[UserData.Level.Key].ToString());

                        // Example: nickname "hero" and level 12 give "nickname hero, level 12",
                        // which fills {0} in the localized message.
                        if (!nickname.Trim().Equals(string.Empty))
                        {
                            userPath = "nickname " + nickname + ", level " + level;
                        }
                        else
                        {
                            userPath = "level " + level;
                        }

                        message = string.Format(message, userPath);

                        string buttonSync = Strings.Get(Strings.Key.BUTTON_SYNC_TO_SERVER_USE_CASE4);

                        string buttonLocal = Strings.Get(Strings.Key.BUTTON_SYNC_FROM_SERVER_USE_CASE4);

                        // Kept so the dialog callback, which runs later by name, can read this
                        // reply.
                        this.serverData = jsonData;

                        // A true force flag from the server skips the dialog and adopts the server
                        // data at once.
                        if (jsonData.ContainsKey(UserData.ForceUpdate.Key))
                        {
                            bool force = false;
                            bool.TryParse(jsonData[UserData.ForceUpdate.Key].ToString(), out force);
                            if (force)
                            {
                                SyncDataFromServer();
                                return;
                            }
                        }

                        // Change: local and server
                        NativeUtil.ShowDialog(title, message, buttonSync, buttonLocal, "SyncDataToServer", "SyncDataFromServer", this.name);
                        break;

                    //USE CASE 5: iOS game_center/android account was lost(of change device) and new start new game.
                    case 5:
                        if (Social.localUser.authenticated)
                        {
                            key = UserData.AndroidGamerId.Key;
                            ExtendedPlayerPrefs.SetString(key, Social.localUser.id);
                        }
                        SyncDataComplete(true);
                        break;

                    //USE CASE 6: Platform social account logged in but previously linked with another account of the same platform.
                    case 6:
                        // The signed-in social name fills {0}, and the local nickname and level
                        // fill {1}.
                        nickname = Social.localUser.userName;

                        title = Strings.Get(Strings.Key.TITLE_CONFIRM_LOGIN_USE_CASE6);

                        string msgConfirmLogin6 = Strings.Get(Strings.Key.MSG_CONFIRM_LOGIN_USE_CASE6);

                        if (!UserData.UserName.Value.ToString().Trim().Equals(string.Empty))
                        {
                            userPath = "nickname " + UserData.UserName.Value.ToString() + ", level " + UserData.Level.Value.ToString();
                        }
                        else
                        {
                            userPath = "level " + UserData.Level.Value.ToString();
                        }

                        msgConfirmLogin6 = string.Format(msgConfirmLogin6, nickname, userPath);

                        // These labels are fixed English text, not looked up through Strings; the
                        // dialog names Cancel and Logout as its callbacks.
                        string buttonReset = "Reset it";
                        string buttonUserData = "Reuse old data";
                        //delete data and set as new game
                        NativeUtil.ShowDialog(title, msgConfirmLogin6, buttonUserData, buttonReset, "Cancel", "Logout", this.name);

                        break;

                    //USE CASE 7: User login the same facebook account on another Android or iOS device
                    case 7:
                        SyncDataComplete(true);
                        break;
                    //USE CASE 8: User login the same Google account on Google Android another device and that device played with previous device
                    case 8:
                        // Like case 4 but without the force check; the dialog names Cancel and
                        // SyncDataFromServer as its callbacks.
                        if (!jsonData.ContainsKey(UserData.UUID.Key))
                        {
                            return;
                        }

                        string buttonOk = Strings.Get(Strings.Key.BUTTON_OK);
                        string buttonCancel = Strings.Get(Strings.Key.BUTTON_CANCEL);

                        string msgConfirmLogin = Strings.Get(Strings.Key.MSG_CONFIRM_LOGIN_USE_CASE8);

                        nickname = (string)jsonData[UserData.UserName.Key];

                        level = int.Parse(jsonData[UserData.Level.Key].ToString());

                        if (!nickname.Trim().Equals(string.Empty))
                        {
                            userPath = "nickname " + nickname + ", level " + level;
                        }
                        else
                        {
                            userPath = "level " + level;
                        }

                        msgConfirmLogin = string.Format(msgConfirmLogin, userPath);

                        string titleConfirmLogin = Strings.Get(Strings.Key.TITLE_CONFIRM_LOGIN_USE_CASE8);

                        this.serverData = jsonData;                    

                        NativeUtil.ShowDialog(titleConfirmLogin, msgConfirmLogin, buttonCancel, buttonOk, "Cancel", "SyncDataFromServer", this.name);

                        break;
                }
            }
        }
    }

    /// <summary>
    /// Dialog callback that only logs; serverData is left as it is.
    /// </summary>
    private void Cancel()
    {
        Debug.Log("Canceled");
    }

    private void Login()
    {
        if (newUserData != null)
        {
            bool found = false;
            bool decode = false;

            Hashtable decodedData = (Hashtable)JSON.JsonDecode(newUserData, ref decode);

            if (!found) NativeUtil.ShowDialog(string.Empty, "Login failed");
        }
        newUserData = null;
    }

    private void OnSettingsUpdateComplete()
    {
        
    }

    /// <summary>
    /// Deletes all PlayerPrefs, then sets the FORCE_UPDATE_DATA flag that UpdateData clears after a
    /// push, and reloads the current scene.
    /// </summary>
    private void Logout ()
    {
        PlayerPrefs.DeleteAll();

        ExtendedPlayerPrefs.SetInt(Vars.PlayerPref.FORCE_UPDATE_DATA, 1);
        Application.LoadLevel(Application.loadedLevel);

    }


    /// <summary>
    /// Adopts the server's gamer id and UUID locally, then forces a push of local progress under
    /// that UUID. UUID is a writable string field, so the assignment is saved. Without the gamer id
    /// key in the reply nothing is pushed, and serverData is cleared either way.
    /// </summary>
    private void SyncDataToServer()
    {
        string key = UserData.AndroidGamerId.Key;

        if (serverData.Contains(key))
        {
            ExtendedPlayerPrefs.SetString(key, serverData[key].ToString());
            UserData.UUID.Value = serverData[UserData.UUID.Key].ToString();

            UpdateData(true);
        }

        serverData.Clear();
    }

    /// <summary>
    /// Stores the reply's values for UserData.DataFields, then loads scene 0 so the game restarts
    /// on the new data. Without the gamer id key, a warning is shown instead.
    /// </summary>
    private void SyncDataFromServer()
    {
        string key = UserData.AndroidGamerId.Key;

        if (serverData.Contains(key))
        {
            DataField[] fields = UserData.DataFields;

            DataUtil.StoreData(serverData, fields);

            Application.LoadLevel(0);
        }
        else
        {
            NativeUtil.ShowDialog("Warning", "Update data failed!");
        }

        serverData.Clear();
    }

    /// <summary>
    /// Marks the local data as synced, whatever status is passed.
    /// </summary>
    private void SyncDataComplete(bool status)
    {
        UserData.Sync.Value = true;
    }

    #endregion

}
