using System;
using System.Collections.Generic;
using System.Collections;
using System.Text;
using UnityEngine;
using System.Globalization;



public class Util
{
	public static void EnableDisableObject(GameObject go, bool enable)
	{
		go.SetActive (enable);
	}
	///Disable or enable GO and its children
	public static void EnableDisableObjectRecursive(GameObject go, bool enable)
	{
		// Deactivating the root already hides every descendant, so the loop below only changes
		// each direct child's own active flag; grandchildren keep theirs.
		go.SetActive (enable);
		// Only direct children are visited; this is not a deep walk of the hierarchy.
		foreach(Transform t in go.transform) {
			t.gameObject.SetActive(enable);
		}
	}

	/// ///////////////////
	///CHECK SCREEN SIZE ///
	/// ///////////////////
	public static bool IsHD()
	{
		// The shorter screen side decides, so portrait and landscape give the same answer. A
		// 1080x1920 screen has 1080 >= 921.6 and counts as HD.
		float shortSide = Mathf.Min (Screen.width, Screen.height); 
		if (shortSide >= 921.6f) {
			return true;
		} else {
			return false;
		}
	}
	
	public static bool IsBigScreen()
	{
		// Currently identical to IsHD; any extra big-screen rule would go here.
		if (IsHD ())
			return true;
		return false;
	}

	//platform

	public static Hashtable GetDeviceInfo()
	{
		Hashtable data = new Hashtable();
		data.Add ("device_model", SystemInfo.deviceModel);
		data.Add ("device_os", SystemInfo.operatingSystem);
		return data;
	}

	public static string GetAppVersion()
	{
		// Any exception from the plugin yields an empty string, which CheckNewVersion treats as
		// "no update needed".
		try{
			UniRatePlugin.InitUniRateAndroid();
			string bundleVersion =  UniRatePlugin.GetApplicationVersion();
			return bundleVersion;
		}catch(Exception)
		{
			return string.Empty;
		}
	}

	private static List<string> ListWrongVersion()
	{
		List<string> listWrongVersion = new List<string>();
		// Empty entries are dropped, so a blank setting gives an empty list and an empty current
		// version matches nothing.
		string[] arrWrongVersion = Settings.WrongVersions.Value.ToString().Split (new char[] {','}, StringSplitOptions.RemoveEmptyEntries);
		if (arrWrongVersion!=null && arrWrongVersion.Length>0) 
		{
			listWrongVersion = new List<string>(arrWrongVersion);
		}
		return listWrongVersion;
	}
	
	///Check new version.
	public static bool NewUpdateAvailable()
	{
		string currentVersion = GetAppVersion ();
		string stableVersion = Settings.MinVersion.Value.ToString();
		Debug.Log ("stableVersion" + stableVersion);
		Debug.Log ("currentVersion" + currentVersion);
		// A version below the configured minimum forces an update before the blacklist is checked.
		if (CheckNewVersion (currentVersion, stableVersion))
			return true;
		List<string> listWrong = ListWrongVersion ();
		if (listWrong != null && listWrong.Count > 0) {
			for (int i=0; i<listWrong.Count; i++) {
				// Exact string match, so "1.2" and "1.2.0" are different entries.
				if (listWrong[i].Equals(currentVersion))
					return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Returns true only when otherVersion is strictly greater when compared part by part as
	/// integers. Example: current "1.2.9" against "1.3" gives true at the second part because 3
	/// &gt; 2.
	/// </summary>
	private static bool CheckNewVersion(string currentVersion, string otherVersion)
	{
		try{
			if (currentVersion.Equals(string.Empty) || otherVersion.Trim().Equals (string.Empty))
				return false;
			string[] arrCurrent = currentVersion.Split('.');
			string[] arrNew = otherVersion.Split('.');

			for (int i=0; i<arrNew.Length; i++) {
				// If current has fewer parts and all shared parts are equal, it counts as not
				// older: "1.2" against "1.2.1" gives false.
				if (i>= arrCurrent.Length)
					return false;
				// A non-numeric part throws and is caught below, so malformed versions never force
				// an update.
				int newVer = int.Parse(arrNew[i]);
				int currentVer= int.Parse (arrCurrent[i]);
				if (newVer > currentVer){
					return true;
				}
				if (newVer < currentVer){
					return false;
				}
			}
		}catch(Exception ex){
			Debug.Log ("CheckNewVersion-err:" + ex.Message);
		}
		return false;
	}

	public static void ShowUpdate()
	{
		OpenGameOnStore ();
	}


	/// ////////////////
	/// Time  Util  	//
	/// ////////////////

	/// <summary>
	/// Gets the UTC time.
	/// </summary>
	/// <returns>The UTC time, in seconds since 1970.</returns>
	public static int GetCurrentSecondTime()
	{
		DateTime epochStart = new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);
		// It overflows Int32 after the year 2038.
		return Convert.ToInt32((DateTime.UtcNow - epochStart).TotalSeconds);
	}
	/// <summary>
	/// Increases the play count times.
	/// </summary>
	public static void IncreasePlayCountTimes()
	{
		int _playTime = (int)UserData.PlayTimeCount.Value;
		UserData.PlayTimeCount.Value = _playTime + 1;
	}

	public static void IncreasePlaySpendTime(int spendTime)
	{
		int _spent = (int)UserData.PlayTimeSpend.Value;
		UserData.PlayTimeSpend.Value = _spent + spendTime;
	}

	/// <summary>
	/// Determines whether this instance is show rate promt. Load
	/// </summary>
	/// <returns><c>true</c> if this instance is show rate promt; otherwise, <c>false</c>.</returns>
	public static bool IsShowRatePrompt()
	{
		Debug.Log ("--------Rate:" + UniRate.Instance.ratedThisVersion);
		if (UniRate.Instance.ratedThisVersion) return false;
		int countTimes = (int)UserData.PlayTimeCount.Value;
		int showLimitTimes = (int)Settings.ShowRatingInterval.Value;
		// A count of zero is excluded because 0 % n is 0. With an interval of 5, plays 5, 10 and
		// 15 trigger the prompt. An interval of 0 throws DivideByZeroException.
		if (countTimes > 0) {
			if (countTimes % showLimitTimes == 0) return true;
		}
		return false;
	}

	///Android app id.
	public static string GameUrl()
	{
		return (string)Settings.AndroidUrl.Value;
	}

	public static void OpenGameOnStore()
	{
		string androidAppID = (string)Settings.AndroidUrl.Value;

		if (!androidAppID.Trim ().Equals (string.Empty)) {
			UniRatePlugin.OpenAndroidRatePage(androidAppID);
		}
	}

	public static void OpenMoreGame()
	{
		Debug.Log("OpenMoreGame");
		string androidMoreGameUrl = Settings.AndroidMoreGameUrl.Value.ToString ();
		UniRatePlugin.OpenAndroidRatePage (androidMoreGameUrl);
	}

	public static void OpenLikeFB()
	{
		string fbAndroidUrl = (string)Settings.FBUrl.Value;
		UniRatePlugin.OpenAndroidRatePage(fbAndroidUrl);
	}

	/// ////////////////
	/// GAME LOGIC	  /
	/// ////////////////
	/// <summary>
	/// Increases the hint.
	/// </summary>
	public static void IncreaseHint()
	{
		int _Count = (int)UserData.UsedHint.Value;
		UserData.UsedHint.Value = (_Count + 1);
	}
	



	///<summary>
	/// Convert text encoded to Unsign Char type
	/// </summary>
	public static string ConvertToUnSign(string text)
	{
		string signs = Strings.Constants.UNICODE_FIND_TEXT_PATTERN;
		string strAfter = Strings.Constants.UNICODE_REPL_TEXT_PATTERN;
		int pos = -1;
		char[] signChars = signs.ToCharArray ();

		// Each pass replaces every occurrence of one accented character, so the loop runs at most
		// once per distinct accented character. The two strings must stay aligned index for index
		// with equal length.
		while ((pos = text.IndexOfAny(signChars)) != -1) {
			int index = signs.IndexOf(text[pos]); 
		
			text = text.Replace(text[pos], strAfter[index]);
		}
		return text;
	}	

	/// <summary>
	/// Checks the valid white space.
	/// </summary>
	/// <returns>The valid white space.</returns>
	/// <param name="text">Text.</param>
	public static string CheckValidWhiteSpace(string text)
	{
		if (text == null)
			return string.Empty;
		text = text.Trim ();
		// Collapses runs of spaces one halving at a time; tabs and other whitespace inside the
		// text are left as is.
		while (text.IndexOf ("  ") != -1) {
			text = text.Replace("  ", " ");
		}
		return text;
	}
	/// <summary>
	/// Colors to hex.
	/// </summary>
	/// <returns>The to hex.</returns>
	/// <param name="color">Color.</param>
	public static string ColorToHex(Color32 color)
	{
		// Alpha is dropped; the output is always six uppercase hex digits, such as (255,128,0)
		// giving "FF8000".
		string hex = color.r.ToString("X2") + color.g.ToString("X2") + color.b.ToString("X2");
        return hex;
    }

	/// <summary>
	/// Hexs to color.
	/// </summary>
	/// <returns>The to color.</returns>
	public static Color HexToColor(string hex)
	{
		// Expects at least six hex digits with no leading "#"; otherwise Substring or Parse
		// throws. Alpha is always 255.
		byte r = byte.Parse(hex.Substring(0,2), System.Globalization.NumberStyles.HexNumber);
		byte g = byte.Parse(hex.Substring(2,2), System.Globalization.NumberStyles.HexNumber);
		byte b = byte.Parse(hex.Substring(4,2), System.Globalization.NumberStyles.HexNumber);
		return new Color32(r,g,b, 255);
	}

	public static string GetCurrentLanguage()
	{
		return ExtendedPlayerPrefs.GetString (Strings.Constants.KEY_SELECTED_LANGUAGE, "en");
	}




	public static void DestroyAllTransformChildren(Transform parent){
		// Destroy is deferred to the end of the frame, so the children are still present while
		// this loop runs.
		foreach (Transform child in parent) {
			UnityEngine.Object.Destroy(child.gameObject);
		}
	}

	/// <summary>
	/// Gets or sets the referral last time.
	/// </summary>
	/// <value>The referral last time.</value>
	public static int ReferralLastTime
	{
		get{
			string key = "referral_last_time";
			// -1 marks "never checked" and makes IsCheckReferral return true.
			return ExtendedPlayerPrefs.GetInt(key, -1);
		}

		set{
			string key = "referral_last_time";
			ExtendedPlayerPrefs.SetInt(key, value);
		}

	}

	/// <summary>
	/// Determines whether this instance is check referral.
	/// </summary>
	/// <returns><c>true</c> if this instance is check referral; otherwise, <c>false</c>.</returns>
	public static bool IsCheckReferral(){
		int lastTime = ReferralLastTime;
		if(lastTime == -1){
			return true;
		}
		int currentTime = Util.GetCurrentSecondTime ();
		// The interval is in seconds, matching GetCurrentSecondTime.
		return  (currentTime - lastTime) > (int)Settings.CheckReferralInterval.Value;
	}

	/// <summary>
	/// Gets the referral link.
	/// </summary>
	/// <returns>The referral link.</returns>
	public static string GetReferralLink(){
		string uuid = DataUtil.GetUUID ();
		string link = null;
		if(uuid.Length >= 8){
			string code = uuid.Substring (0, 8);
			link = Settings.PublicDomain.Value + string.Format (API.Referral.REFERRAL_PATTERN, code);
		}
		Debug.Log ("Referral link:" + link);
		return link;
	}

	/// <summary>
	/// Increases the coins.
	/// </summary>
	/// <param name="coins">Coins.</param>
	public static void IncreaseCoins(int coins){
		int currentCoins = (int)UserData.Coins.Value;
		UserData.Coins.Value = (currentCoins + coins);
	}

	public static string Base64Decode(string base64EncodedData) {
		// Throws FormatException on input that is not valid Base64.
		var base64EncodedBytes = System.Convert.FromBase64String(base64EncodedData);
		return System.Text.Encoding.UTF8.GetString(base64EncodedBytes);
	}
  

}
