/*
 * Looks up UI text by key in an XML resource, chosen by the language code saved in
 * ExtendedPlayerPrefs, with English as the fallback. getXmlResource caches the parsed document in
 * a static field. It reloads the document only when the cache is empty or the document's language
 * node no longer matches the saved code. Get then queries that document for a string element by
 * its name attribute. The nested classes hold the lookup keys, the preference key for the language
 * and the language codes.
 */
using UnityEngine;

using System.Xml;

public static class Strings
{
	/// <summary>
	/// Cached parse of the current language file, replaced as a whole when the saved language
	/// changes.
	/// </summary>
	private static XmlDocument xmlResource;

	private static XmlDocument getXmlResource()
	{
		string key = Strings.Constants.KEY_SELECTED_LANGUAGE;
		string lang = ExtendedPlayerPrefs.GetString(key, Strings.Constants.Language.ENGLISH);

        // Each call reads the saved language again, so a switch takes effect on the next Get
        // without any reset. Example: the cache holds "en" and the saved code becomes "vi", so
        // XML/values-vi is loaded from a Resources folder. The language node's text must equal the
        // file's code, or the file is parsed again on every call.
        if (xmlResource == null || (xmlResource.SelectSingleNode("/Resources/language").InnerXml.Equals(lang) == false))
        {
            string path = string.Format("XML/values-{0}", lang);
            TextAsset asset = Resources.Load(path) as TextAsset;
            string textXML = asset.text;
            xmlResource = new XmlDocument();
            xmlResource.LoadXml(textXML);  
        }
        return xmlResource;
	}

	public static string Get (string key)
	{
        // The key is placed in the XPath without escaping, so keys must not contain a single
        // quote.
        XmlNode node = getXmlResource().SelectSingleNode(string.Format("/Resources/string [@name='{0}']", key));

		if (node != null)
        {		   
			// InnerXml returns any markup inside the element as raw text, not only its text
			// content.
			return node.InnerXml;
		}
		else
		{
			// Missing keys are logged and give an empty string, so callers can format or show the
			// result without a null check.
			Debug.Log ("Err-Strings.Get Key:" + key);
			return string.Empty;
		}
	}
	
	/// <summary>
	/// Names of the string elements in the language files, used as the key argument to Get.
	/// </summary>
	public class Key
	{
		public const string BUTTON_CLOSE = "button_close";
		
		public const string BUTTON_ADD_COINS = "button_add_coins";

		public const string BUTTON_OK = "button_ok";

		public const string BUTTON_CANCEL = "button_cancel";
			
		public const string MSG_RECEIVE_COIN = "msg_receive_coin";
		public const string TITLE_RECEIVE_COIN = "title_receive_coin";
		
		public const string MSG_NOT_ENOUGH_COIN = "msg_not_enough_coin";
		public const string TITLE_NOT_ENOUGH_COIN = "title_not_enough_coin";

		public const string MSG_CHALLENGE_USER_SIGNATURE = "msg_challenge_user_signature";
		
		public const string TITLE_INPUT_WRONG = "title_input_wrong";
		
		public const string MSG_INPUT_WRONG = "msg_input_wrong";

		public const string POST_CHALLENGE_MESSAGE = "post_challenge_message";

		public const string MSG_REFERRAL_REWARD_COIN = "msg_referral_reward_coin";
		public const string TITLE_REFERRAL_REWARD_COIN = "title_referral_reward_coin";

		public const string MSG_REFERRAL_POST_FB = "msg_referral_post_fb";

		public const string TITLE_SEND_REFERRAL = "title_send_referral";
		public const string MSG_SEND_REFERRAL = "msg_send_referral";

		public const string TITLE_INSTALLED_REFERRAL_REWARD = "title_installed_referral_reward";
		public const string MSG_INSTALLED_REFERRAL_REWARD = "msg_installed_referral_reward";
		
		public const string TITLE_CHECK_NETWORK_STATE = "title_check_network_state";
		public const string MSG_CHECK_NETWORK_STATE = "msg_check_network_state";

		public const string TITLE_CHANGE_LANGUAGE = "title_change_language";
		public const string MSG_CHANGE_LANGUAGE = "msg_change_language";

		public const string TITLE_CONFIRM_LOGIN_USE_CASE4 = "title_confirm_login_use_case4";
		public const string MSG_CONFIRM_LOGIN_USE_CASE4 = "msg_confirm_login_use_case4";
		public const string BUTTON_SYNC_TO_SERVER_USE_CASE4 = "button_sync_to_server_use_case4";
		public const string BUTTON_SYNC_FROM_SERVER_USE_CASE4 = "button_sync_from_server_use_case4";
		
		public const string TITLE_CONFIRM_LOGIN_USE_CASE6 = "title_confirm_login_use_case6";
		public const string MSG_CONFIRM_LOGIN_USE_CASE6 = "msg_confirm_login_use_case6";
		
		public const string TITLE_CONFIRM_LOGIN_USE_CASE8 = "title_confirm_login_use_case8";
		public const string MSG_CONFIRM_LOGIN_USE_CASE8 = "msg_confirm_login_use_case8";

		public const string TITLE_LINK_ACC_SUCCESS = "title_link_acc_success";
		public const string MSG_LINK_ACC_SUCCESS = "msg_link_acc_success";

		public const string TITLE_LINK_ACC_FAILED = "title_link_acc_failed";
		public const string MSG_LINK_ACC_FAILED = "msg_link_acc_failed";

		public const string TITLE_INVALID_CODE = "title_invalid_code";
		public const string MSG_INVALID_CODE = "msg_invalid_code";

		public const string TITLE_RATE = "title_rate";
		public const string MSG_RATE = "msg_rate";

	}

	public static class Constants
	{
        public const string UNICODE_FIND_TEXT_PATTERN = "áàảãạâấầẩẫậăắằẳẵặđéèẻẽẹêếềểễệíìỉĩịóòỏõọôốồổỗộơớờởỡợúùủũụưứừửữựýỳỷỹỵÁÀẢÃẠÂẤẦẨẪẬĂẮẰẲẴẶĐÉÈẺẼẸÊẾỀỂỄỆÍÌỈĨỊÓÒỎÕỌÔỐỒỔỖỘƠỚỜỞỠỢÚÙỦŨỤƯỨỪỬỮỰÝỲỶỸỴ";
        public const string UNICODE_REPL_TEXT_PATTERN = "aaaaaaaaaaaaaaaaadeeeeeeeeeeeiiiiiooooooooooooooooouuuuuuuuuuuyyyyyAAAAAAAAAAAAAAAAADEEEEEEEEEEEIIIIIOOOOOOOOOOOOOOOOOUUUUUUUUUUUYYYYY"; 
		/// <summary>
		/// A static field rather than a const; getXmlResource reads it on every call as the
		/// preference key for the saved language.
		/// </summary>
		public static string KEY_SELECTED_LANGUAGE = "key_selected_language";

		public static class Language
		{
			/// <summary>
			/// Codes form the file name suffix: "vi" selects XML/values-vi and "en" selects
			/// XML/values-en.
			/// </summary>
			public const string VIETNAMESE = "vi";
			public const string ENGLISH = "en";
		}
	}
}
