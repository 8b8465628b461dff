/// <summary>
/// Declares the game's tunable settings as static DataFields. Each has a key and a default whose
/// runtime type fixes how the field parses and stores writes. Each passes readOnly false, so
/// assigned values are saved through ExtendedPlayerPrefs. The arrays at the end group the fields so
/// that callers can walk a whole set at once.
/// </summary>
public static class Settings
{
	/// <summary>
	/// The literal false makes this a bool field, stored as 1 or 0. UserDataSynchronizer.SyncDB
	/// reads it and skips any data push while it is true and Util.NewUpdateAvailable reports a
	/// newer version.
	/// </summary>
	public static DataField ForceAppUpdate = new DataField("force_app_update", false, false);
	
	//show login button
	public static DataField ForceFBLogin = new DataField("force_fb_login", false, false);

	//ShowAd controller
	public static DataField PrioMopub = new DataField("prio_mopub", 1, false);
	
	//ShowAd controller 
	public static DataField PrioUnityAds = new DataField("prio_unityads", 1, false);
	
	//ShowAd controller
	public static DataField PrioAdColony = new DataField("prio_adcolony", 2, false);
	
	//ShowAd controller
	public static DataField PrioVungle = new DataField("prio_vungle", 3, false);
	
	/// <summary>
	/// The int default makes this an int field, like the other priorities above. A written value
	/// must parse as a whole number, or SetValue drops it and the stored priority stays as it was.
	/// </summary>
	public static DataField PrioSuperSonicads = new DataField("prio_supersonicads", 4, false);


    //Auto show Ads after end game ?
	public static DataField VideoAdsAlgo = new DataField("video_ads_algo", 1, false);
	
	//login.cs
	public static DataField SyncSettingsInterval = new DataField("sync_settings_interval", 3600, false);
	
	//login.cs
	public static DataField SyncDataInterval  = new DataField("sync_data_interval", 10, false);
	//Time to show videoads after completing level
	public static DataField ShowVideoadsInterval = new DataField("show_videoads_interval", 10, false);
	
	//Time to show rating app after completing level
	public static DataField ShowRatingInterval = new DataField("show_rating_interval", 8, false);
	
	/// <summary>
	/// An empty-string default still sets Type to string, so unlike a null default this field stays
	/// writable.
	/// </summary>
	public static DataField MinVersion = new DataField("min_version", string.Empty, false);
	
	public static DataField WrongVersions = new DataField("wrong_versions", string.Empty, false);
	
	//not allow to sync data to server with this version
	public static DataField NoDataSyncVersions = new DataField("no_data_sync_versions", Util.GetAppVersion(), false);

	//Landing page ULR
	public static DataField LandingPageUrl = new DataField("landing_page_url", string.Empty, false);
    
    
    //PlayWithMe Page
    public static DataField FBUrl = new DataField("fb_url", "https://www.facebook.com/ExampleStudio", false);
    /// <summary>
    /// These URL fields all default to an empty string and are string fields, so any text written
    /// to them is stored as given.
    /// </summary>
    public static DataField AndroidProUrl = new DataField("android_pro_url", string.Empty, false);
    public static DataField IOSProUrl = new DataField("ios_pro_url", string.Empty, false);
    public static DataField AmazonProUrl = new DataField("amazon_pro_url", string.Empty, false);
    public static DataField AndroidUrl = new DataField("android_url", string.Empty, false);
    public static DataField IOSUrl = new DataField("ios_url", string.Empty, false);
    public static DataField AmazonUrl = new DataField("amazon_url", string.Empty, false);
    

    /// <summary>
    /// Int field; writes are parsed with Int32.TryParse, so "75" is stored as 75 while "75.5" is
    /// rejected.
    /// </summary>
    public static DataField VideoAdsBonus = new DataField("video_ads_bonus", 50, false);
	public static DataField FinishLevelBonus = new DataField("finish_level_bonus", 5, false);
	
	//Referral bonus (coins) for both player and referrer.
	public static DataField ReferralBonus = new DataField("referral_bonus", 100, false);
	
	//Check the inviter when player get bonus from referral.
	public static DataField CheckReferralInterval  = new DataField("check_referral_interval", 3600, false); //3600secs = 1 hour

	//api.cs
	public static DataField PrivateDomain = new DataField("private_domain", "https://gameapi.gamestudio.example", false);
	
	//api.cs
	public static DataField PublicDomain = new DataField("public_domain", "http://games.gamestudio.example", false);
	
	//check SpecialBall.cs
	public static DataField SyncStoreItemsInterval  = new DataField("sync_storeitems_interval", 3600, false);
	
	
	/// <summary>
	/// Int field, like the bonus and interval fields above; the bare literal 2000 fixes its type as
	/// int.
	/// </summary>
	public static DataField UnlockLevelCoins = new DataField("unlock_level_coins", 2000, false);
	
	//Rate x 10** convert deposit currency to coins
	public static DataField CoinRate = new DataField("coin_rate", 5f, false);

	//Urls for sharing link to Facebook, Twitter...
	//Data format: url1 + '|' + url2 + '|' + url3|
	//Note: the last url don't contain '|'
	public static DataField ShareUrls = new DataField("share_urls", "http://www.gamestudio.example|https://www.facebook.com/ExampleStudio", false);
	
	//Texts for sharing link to Facebook, Twitter...
	//Data format: text1 + '|' + text2 + '|' + text3|
	//Note: the last text don't contain '|'
	public static DataField ShareTexts = new DataField("share_texts", "Play with me!|What a cool games!", false);

    //More game URLs
    public static DataField AndroidMoreGameUrl = new DataField("android_moregames_url", "https://play.google.com/store/apps/developer?id=ExampleStudio", false);
    
    public static DataField iOSMoreGameUrl = new DataField("ios_moregames_url", "https://itunes.apple.com/artist/example-studio/id000000000", false);
    
    public static DataField AmazonMoreGameUrl = new DataField("amazon_moregames_url", string.Empty, false);

    /// <summary>
    /// The f suffix makes this a float field, so whole strings such as "30" and decimal strings
    /// such as "30.5" both parse on write.
    /// </summary>
    public static DataField FakeRate = new DataField("fake_rate", 30f, false);

    /// <summary>
    /// Float field: the default of 7f is what a read returns until a different value is stored
    /// under "fly_speed".
    /// </summary>
    public static DataField FlySpeed = new DataField("fly_speed", 7f, false);
    
    /// <summary>
    /// Float field too. A write such as "0.25" parses, so the offset can be set to fractions.
    /// </summary>
    public static DataField FlySpeedOffset = new DataField("fly_speed_offset", 0.1f, false);

    /// <summary>
    /// The cost fields default to 0 and are int fields, so a written 2.5 fails to parse and leaves
    /// the stored cost unchanged.
    /// </summary>
    public static DataField ExplosionCost = new DataField("explosion_cost", 0, false);
    public static DataField ShieldCost = new DataField("shield_cost", 0, false);
    public static DataField CoinMagnetCost = new DataField("coin_magnet_cost", 0, false);
    public static DataField DoubleCoinCost = new DataField("double_coin_cost", 0, false);
    public static DataField SpeedIncreaseCost = new DataField("speed_increase_cost", 0, false);

    /// <summary>
    /// Same int typing as the skill costs above, with a default of 0.
    /// </summary>
    public static DataField GiftCost = new DataField("gift_cost", 0, false);

    //only for debug.
    public static DataField DebugFields = new DataField("debug_fields", string.Empty, false);


    /// <summary>
    /// Static initializers run in textual order, so this array must stay below every field it
    /// lists; placed above them, it would capture nulls. The entries are the same DataField
    /// instances as the named fields, so a write through the array is seen through the named field.
    /// </summary>
    public static DataField[] GameSettingFields = new DataField[] { ForceAppUpdate, ForceFBLogin, 
                                                                    PrioMopub, PrioUnityAds, PrioAdColony, PrioVungle, PrioSuperSonicads, VideoAdsAlgo, SyncSettingsInterval, SyncDataInterval, ShowVideoadsInterval, ShowRatingInterval, MinVersion, WrongVersions, NoDataSyncVersions,
                                                                        LandingPageUrl, FBUrl, AndroidProUrl, IOSProUrl, AmazonProUrl, AndroidUrl, IOSUrl, AmazonUrl,
                                                                    VideoAdsBonus, FinishLevelBonus, ReferralBonus, CheckReferralInterval, UnlockLevelCoins, CoinRate, ShareTexts, ShareUrls, AndroidMoreGameUrl,iOSMoreGameUrl, AmazonMoreGameUrl,
                                                                    FakeRate, FlySpeed, FlySpeedOffset, ExplosionCost, ShieldCost, CoinMagnetCost, DoubleCoinCost, SpeedIncreaseCost, GiftCost,
                                                                    DebugFields};
	
	/// <summary>
	/// Holds the two domain fields, which are not in GameSettingFields, so code walking the game
	/// settings does not reach them.
	/// </summary>
	public static DataField[] APISettingFields = new DataField[] {PrivateDomain, PublicDomain};
																	
	/// <summary>
	/// Lists four of the five priority fields plus VideoAdsAlgo; PrioMopub is only in
	/// GameSettingFields.
	/// </summary>
	public static DataField[] AdsFields = new DataField[] {PrioUnityAds, PrioAdColony, PrioVungle, PrioSuperSonicads, VideoAdsAlgo};
}
