/// <summary>
/// Declares the player's stored profile and progress as static DataFields, typed by their defaults.
/// Each is saved through ExtendedPlayerPrefs unless marked read-only. DataFields lists the subset
/// that UserDataSynchronizer.SyncDataFromServer passes to DataUtil.StoreData when it adopts server
/// data.
/// </summary>
public static class UserData
{        
	public static readonly DataField UUID = new DataField("user_uuid", string.Empty);
	
	/// <summary>
	/// Read-only, so assignments stay in memory and never reach prefs. UpdateData sends its
	/// signature under this field's key in the request table instead.
	/// </summary>
	public static readonly DataField Signature = new DataField("signature", string.Empty, true);
	
	public static readonly DataField UserName = new DataField("nickname", string.Empty);
	
	public static readonly DataField Email = new DataField("email", string.Empty);
	
	public static readonly DataField iOSGamerId = new DataField("ios_gamer_id", string.Empty);
	
	public static readonly DataField AndroidGamerId = new DataField("android_gamer_id", string.Empty);

	/// <summary>
	/// Int field: writes go through Int32.TryParse, so "120" is stored as 120 and "1.5" is dropped.
	/// </summary>
	public static readonly DataField Score = new DataField("score", 0);
	
	public static readonly DataField Level = new DataField("level", 0);
		
	public static readonly DataField Coins = new DataField("coins", 0);

	public static readonly DataField UsedHint = new DataField("used_hint", 0);
		
	/// <summary>
	/// The default is the running app version, taken once when the class is initialized. Read-only,
	/// so the value is kept in memory only.
	/// </summary>
	public static readonly DataField CurrentVersion = new DataField("current_ver", Util.GetAppVersion(), true);

	public static readonly DataField UnityVersion = new DataField("unity_version", string.Empty);

	public static readonly DataField PlayTimeCount = new DataField("play_count", 0);

	/// <summary>
	/// Int field; a write that does not parse as a whole number is dropped by SetValue.
	/// </summary>
	public static readonly DataField PlayTimeSpend = new DataField("play_time", 0);
		
	public static readonly DataField ForceUpdate = new DataField("force_update", false);
			
	//safe data
	public static readonly DataField ExtraData = new DataField("extra", string.Empty);

	//####Account current state####
	public static readonly DataField HasDoubleCoin = new DataField("has_double_coins", false);

	public static readonly DataField HasRemoveAds = new DataField("has_remove_ads", false);

	public static readonly DataField CountIAP = new DataField("count_iap", 0);

	/// <summary>
	/// Float default, so decimal amounts such as 4.99 are stored, unlike the int counters.
	/// </summary>
	public static readonly DataField SpentIAP = new DataField("spent_iap", 0f);

	public static readonly DataField CountReferral = new DataField("count_referral", 0);

	/// <summary>
	/// Set true by UserDataSynchronizer.SyncDataComplete after a reply that ends a sync; it is a
	/// bool field stored as 1 or 0.
	/// </summary>
	public static readonly DataField Sync = new DataField("user_data_has_sync", false);
	//####

    public static readonly DataField LifeStars = new DataField("life_stars", 5);

    public static readonly DataField ExplosionSkills = new DataField("explosion_skills", 3);
    public static readonly DataField ShieldSkills = new DataField("shield_skills", 3);

    public static readonly DataField DoubleCoinLevel = new DataField("double_coin_level", 0);
    public static readonly DataField CoinMagnetLevel = new DataField("coin_magnet_level", 0);
    public static readonly DataField SpeedIncreaseLevel = new DataField("speed_increase_level", 1);

    public static readonly DataField Characters = new DataField("characters", string.Empty);
		
	/// <summary>
	/// Declared after every field it lists, since static initializers run in textual order. It
	/// leaves out Signature, UsedHint, UnityVersion, ForceUpdate, ExtraData and Sync, so
	/// SyncDataFromServer never hands those to DataUtil.StoreData.
	/// </summary>
	public static readonly DataField[] DataFields = new DataField[] {UUID, UserName, Email, iOSGamerId, AndroidGamerId,
		Score, Level, Coins, CurrentVersion, PlayTimeCount, PlayTimeSpend, 
		HasDoubleCoin, HasRemoveAds, CountIAP, SpentIAP, CountReferral,
        LifeStars, ExplosionSkills, ShieldSkills, Characters,  DoubleCoinLevel, CoinMagnetLevel, SpeedIncreaseLevel};
}
