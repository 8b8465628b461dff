/// <summary>
/// Declares sixteen named DataField entries for four ad networks, each tracked under four headings
/// (normal, bonus, total normal and total bonus), and gathers them into one array. Every entry is
/// built from its own string key together with 0 and false. A nested class holds two preference key
/// strings.
/// </summary>
public class AdsData
{

	public static readonly DataField NormalUnityAds = new DataField ("normal_unityads", 0, false);
	public static readonly DataField NormalAdcolony = new DataField ("normal_adcolony", 0, false);
	public static readonly DataField NormalVungle = new DataField ("DataFiledormal_vungle", 0, false);
	public static readonly DataField NormalSuperSonicAds = new DataField ("normal_supersonicads", 0, false);

	public static readonly DataField BonusUnityAds = new DataField ("bonus_unityads", 0, false);
	public static readonly DataField BonusAdColony = new DataField ("bonus_adcolony", 0, false);
	public static readonly DataField BonusAdVungle = new DataField ("bonus_vungle", 0, false);
	public static readonly DataField BonusSuperSonicAds = new DataField ("bonus_supersonicads", 0, false);

	public static readonly DataField TotalNormalUnityAds = new DataField ("total_normal_unityads", 0, false);
	public static readonly DataField TotalNormalAdcolony = new DataField ("total_normal_adcolony", 0, false);
	public static readonly DataField TotalNormalVungle = new DataField ("total_normal_vungle", 0, false);
	public static readonly DataField TotalNormalSuperSonicAds = new DataField ("total_normal_supersonicads", 0, false);

	public static readonly DataField TotalBonusUnityAds = new DataField ("total_bonus_unityads", 0, false);
	public static readonly DataField TotalBonusAdColony = new DataField ("total_bonus_adcolony", 0, false);
	public static readonly DataField TotalBonusAdVungle = new DataField ("total_bonus_vungle", 0, false);
	public static readonly DataField TotalBonusSuperSonicAds = new DataField ("total_bonus_supersonicads", 0, false);

	/// <summary>
	/// Lists all sixteen fields grouped in declaration order. A field declared above is left out of
	/// this array unless it is also added here.
	/// </summary>
	public static readonly DataField[] DataFields = {
		NormalUnityAds,
		NormalAdcolony,
		NormalVungle,
		NormalSuperSonicAds,

		BonusUnityAds,
		BonusAdColony,
		BonusAdVungle,
		BonusSuperSonicAds,

		TotalNormalUnityAds,
		TotalNormalAdcolony,
		TotalNormalVungle,
		TotalNormalSuperSonicAds,

		TotalBonusUnityAds,
		TotalBonusAdColony,
		TotalBonusAdVungle,
		TotalBonusSuperSonicAds
	};

	public static class PlayerPref
	{
		/// <summary>
		/// These two values equal Vars.PlayerPref.VIDEO_ADS_WILL_PLAY and VIDEO_ADS_ALGO, so either
		/// class names the same key, and changing one without the other splits them apart.
		/// </summary>
		public const string VIDEO_ADS_WILL_PLAY = "video_ads_will_play";
		public const string VIDEO_ADS_ALGO = "video_ads_algo";
	}
}
