/*
 * Grants coins for referrals and offers the player a link to share. On each resume it asks the
 * server whether others joined through the player's link, and whether this install came from a
 * referral, until that answer has been recorded. OnDataReceive turns successful replies into coins
 * through IncreaseReferralCoin and records that a check happened. The install check waits in a
 * coroutine for network access and for SettingSynchronizer's first completed settings sync.
 * SendReferral opens a native dialog whose buttons name CopyLink, ShareLink and Close.
 */
using System;
using System.Collections;
using UnityEngine;
using dfScriptLite;

public class ReferralController : Singleton<ReferralController>, DataAPI.DataListener
{

    // ------------------------------------------------
    public void Init()
    {
    }

    void Start()
    {
        DontDestroyOnLoad(gameObject);
    }

    void OnApplicationPause(bool pauseStatus)
    {
        // These checks run only on resume, not from Start.
        if (!pauseStatus)
        {
            CheckReceiveReferral();
            CheckInstalledReferral();
        }
    }


    private void CheckInstalledReferral()
    {
        bool installedReferralChecked = ExtendedPlayerPrefs.GetInt(Vars.PlayerPref.REFERRAL_CHECKED, 0) != 0;
        if (!installedReferralChecked)
        {
            // The coroutine is started by name, so renaming IeCheckInstalledReferral breaks this
            // call without a compile error.
            StartCoroutine("IeCheckInstalledReferral");
        }
    }

    IEnumerator IeCheckInstalledReferral()
    {
        // Polls up to 12 times. Attempts 1 to 5 wait 10 s and attempts 6 to 12 wait 60 s, so at
        // most 470 s pass. The request is then sent even if the network or the settings flag never
        // became ready.
        int count = 0;
        while (count < 12)
        {
            count++;
            // SettingSynchronizer sets this flag after it first stores game settings.
            bool settingsSynced = ExtendedPlayerPrefs.GetInt(Vars.PlayerPref.SETTING_FIRST_TIME_SYNCED, 0) == 1;

            if (NativeUtil.IsNetworkAvaiable() && settingsSynced)
            {
                break;
            }
            int delayTime = 10;
            if (count > 5)
            {
                delayTime = 60;
            }
            yield return new WaitForSeconds(delayTime);
        }

        // Check if user uuid has not loaded
        string uuid = ExtendedPlayerPrefs.GetString(UserData.UUID.Key, string.Empty);
        // Falls back to the stored user table. If neither source holds a uuid, the request is
        // still sent with an empty one.
        if (uuid.Equals(string.Empty))
        {
            Hashtable userData = DataUtil.GetUser();
            if (userData.ContainsKey(UserData.UUID.Key))
            {
                uuid = userData[UserData.UUID.Key].ToString();
            }
        }
        DataAPI.GetInstalledReferral(this, uuid);
    }

    private void CheckReceiveReferral()
    {
        if (Util.IsCheckReferral() && NativeUtil.IsNetworkAvaiable())
        {
            string uuid = DataUtil.GetUUID();
            DataAPI.GetReceiveReferral(this, uuid);
        }
    }

    private void IncreaseReferralCoin(int count, bool installedReferral)
    {
        // A zero or negative count, including a count that failed to parse, grants nothing and
        // shows no dialog.
        if (count <= 0)
        {
            return;
        }
        int coin = (int)UserData.Coins.Value;
        // The reward scales with the count: a bonus of 50 and a count of 3 add 150 coins. The
        // dialog text receives the reward as {0} and the count as {1}.
        int reward = (int)Settings.ReferralBonus.Value * count;
        coin += reward;

        UserData.Coins.Value = coin;

        if (installedReferral)
        {
            string message = string.Format(Strings.Get("msg_installed_referral_reward"), reward, count);
            string title = Strings.Get("title_installed_referral_reward");
            NativeUtil.ShowDialog(title, message);
        }
        else
        {
            string message = string.Format(Strings.Get("msg_referral_reward_coin"), reward, count);
            string title = Strings.Get("title_referral_reward_coin");
            NativeUtil.ShowDialog(title, message);

        }
    }

    public void SendReferral()
    {

        string referralLink = Util.GetReferralLink();
        int reward = (int)Settings.ReferralBonus.Value;
        string message = Strings.Get("msg_send_referral");
        // Appends a {1} slot so the link follows the localized text, whose {0} is filled with the
        // bonus.
        message += "\n{1}";
        string content = string.Format(message, reward, referralLink);
        // The strings "Close", "CopyLink" and "ShareLink" match the private methods below, and
        // this.name is this object's name. Renaming either side separates them.
        NativeUtil.ShowDialog(Strings.Get("title_send_referral"),
        		content,
        		Strings.Get("button_close"),
        		"Copy link",
        		"Share link",
        		"Close",
        		"CopyLink",
        		"ShareLink",
        		this.name
        	);

    }

    private void Close()
    {
    }

    private void CopyLink()
    {
        string referralLink = Util.GetReferralLink();
        NativeUtil.CopyToCLipboard(referralLink);
    }

    private void ShareLink()
    {
        string message = string.Format(Strings.Get(Strings.Key.MSG_REFERRAL_POST_FB), (int)Settings.ReferralBonus.Value, Util.GetReferralLink());
        NativeUtil.FBPostImage(message, string.Empty, string.Empty, string.Empty);
    }

    #region DataAPI.DataListener Members...

    public void OnDataReceive(DataAPI.ActionType action, int status, string data)
    {
        Debug.Log("ReferralController:" + action.ToString() + " status:" + status);
        switch (action)
        {
            case DataAPI.ActionType.GetInstalledReferal:
                if (status == 200)
                {
                    // The check is marked done before the body is parsed, so a 200 reply ends the
                    // install check even if the body cannot be read. A 404 also ends it, while any
                    // other status, including the 500 reported on failure, leaves it to retry on a
                    // later resume.
                    ExtendedPlayerPrefs.SetInt(Vars.PlayerPref.REFERRAL_CHECKED, 1);
                    if (data != null)
                    {
                        bool dataParseSuccess = false;
                        Hashtable referralResponse =
                          (Hashtable)JSON.JsonDecode(data, ref dataParseSuccess);
                        if (dataParseSuccess)
                        {
                            if (referralResponse.ContainsKey("status"))
                            {
                                // Only a status of exactly "success", after trimming, grants one
                                // referral's bonus.
                                bool rewarded =
                                       referralResponse["status"].ToString().Trim().Equals("success");
                                if (rewarded)
                                {
                                    IncreaseReferralCoin(1, true);
                                }
                            }
                        }

                    }
                }
                else if (status == 404)
                {
                    ExtendedPlayerPrefs.SetInt(Vars.PlayerPref.REFERRAL_CHECKED, 1);
                }
                break;
            case DataAPI.ActionType.GetReceiveReferral:
                if (status == 200)
                {
                    // The time is stamped on both 200 and 404, and other statuses leave it
                    // unchanged.
                    Util.ReferralLastTime = Util.GetCurrentSecondTime();
                    if (data != null)
                    {
                        bool dataParseSuccess = false;
                        Hashtable receiveResponse =
                            (Hashtable)JSON.JsonDecode(data, ref dataParseSuccess);
                        if (dataParseSuccess)
                        {
                            if (receiveResponse.ContainsKey("status"))
                            {
                                bool rewarded =
                                    receiveResponse["status"].ToString().Trim().Equals("success");
                                if (rewarded)
                                {
                                    if (receiveResponse.ContainsKey("count"))
                                    {
                                        int count = 0;
                                        // A non-numeric count leaves 0, which IncreaseReferralCoin
                                        // ignores.
                                        int.TryParse(receiveResponse["count"].ToString(), out count);
                                        IncreaseReferralCoin(count, false);
                                    }
                                }

                            }
                        }
                    }
                }
                else if (status == 404)
                {
                    Util.ReferralLastTime = Util.GetCurrentSecondTime();
                }
                break;
        }
    }
    #endregion
}
