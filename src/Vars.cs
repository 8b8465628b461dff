/*
 * Holds static state shared across the game, plus constant key strings. InputManager sets CanClick
 * back to true when focus changes and half a second after a click.
 */
using UnityEngine;

public static class Vars {

	public static bool CanClick = true;
	public static Collider CollidedObject;
	public static class Constants {
		public const bool PRO_VERSION = false;
		public const float SAVE_ME_COUNT_DOWN_TIME = 3f;
	}

	public static bool ShowTip;
	/// <summary>
	/// Being static, this count is not reset by loading a scene; it starts at 0 on each launch
	/// unless code assigns it.
	/// </summary>
	public static int  SaveMeUsedCount = 0;
	public static class PlayerPref {
		public const string FORCE_UPDATE_DATA = "force_update_data";
		public const string SYNC = "key_sync";
		public const string REFERRAL_CHECKED = "referral_checked";
		public const string CHECK_SERVER_MAX_INDEX_TIME = "update_max_index_time";
		public const string PLAY_FIRST_TIME = "play_first_time";
		public const string LIST_DOWNLOADING_IMAGE = "list_downloading_image";
		public const string SETTING_LAST_SYNC_TIME = "setting_last_sync_time";
		public const string API_SETTING_LAST_SYNC_TIME = "api_setting_last_sync_time";
		public const string SETTING_FIRST_TIME_SYNCED = "settings_fist_time_synced";
		public const string CHECK_REFERRAL_LAST_TIME = "check_referral_last_time";
		public const string VIDEO_ADS_WILL_PLAY = "video_ads_will_play";
		public const string VIDEO_ADS_ALGO = "video_ads_algo";
	}
}
