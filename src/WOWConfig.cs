/*
 * Holds the string constants the app shares: scene names, forced-update keys, tags, categories,
 * menu entries, PlayerPrefs keys, URL templates and file extensions. It also has helpers that
 * choose storage folders by Application.platform. Android and iPhone resolve under
 * persistentDataPath, while the macOS player and every other platform resolve into a
 * StreamingAssets folder under dataPath. GetOfflinePath builds on GetThumbTexPath, and
 * GetOfflinePathSA instead points at the StreamingAssets copy shipped inside the build.
 */
using System;
using System.IO;
using UnityEngine;

public static class WOWConfig {
    #region Scene
    /// <summary>
    /// Unity scene names, which have to match the scene names in the build for any loader that uses
    /// them.
    /// </summary>
    public const string SCENE_SPLASH = "loadScreen";
    public const string SCENE_ARMODE = "Wow4DPlus";
	public const string SCENE_VRMODE = "VRModeScn";
    public const string SCENE_HOLOMODE = "HoloMode";
    public const string SCENE_LOCKMODE = "CameraFeature";
    #endregion

    #region Update
	/// <summary>
	/// Keys for a forced-update check, one set of three per platform: a required flag, the current
	/// version and the store URL.
	/// </summary>
	public const string ANDROID_UPDATE_REQUIRED = "android_force_update_required";
	public const string ANDROID_UPDATE_VERSION = "android_force_update_current_version";
    public const string ANDROID_UPDATE_STORE = "android_force_update_store_url";

    public const string IOS_UPDATE_REQUIRED = "ios_force_update_required";
    public const string IOS_UPDATE_VERSION = "ios_force_update_current_version";
    public const string IOS_UPDATE_STORE = "ios_force_update_store_url";
	#endregion

    #region Tag
    public const string TAG_SCENE_CONTROLLER = "SceneController";
    public const string TAG_OBJECT_FOUND = "found";
    public const string TAG_OBJECT_LOST = "lost";
	public const string TAG_OBJECT_ROTATE = "ObjectRotate";
	#endregion

    #region Group UI
	public const string GROUP_UI_TCC = "TCC";
	public const string GROUP_UI_JW = "JW";
	#endregion

    #region Category
    /// <summary>
    /// CATEGORY_JW is the same literal that downloadlanguage compares maindata.Category against
    /// when it picks a font.
    /// </summary>
    public const string CATEGORY_DINO = "dino";
    public const string CATEGORY_SPACE = "space";
    public const string CATEGORY_ANIMAL = "animal";
    public const string CATEGORY_JW = "jw";
    public const string CATEGORY_FOOD = "food";
    #endregion

    #region Sub Menu
    public const string SUB_MENU_PLAY = "Play";
    public const string SUB_MENU_SKELETON = "Skeleton";
    public const string SUB_MENU_DRIVE = "Driver";
    public const string SUB_MENU_LOCK = "Lock";
    public const string SUB_MENU_HOLO = "HoloMode";
    public const string SUB_MENU_VRAR = "VRAR";
    public const string SUB_MENU_VR = "VRMode";
    #endregion

    #region Reseller
    public const string RESELLER_ES = "ES";
    public const string RESELLER_FR = "FR";
    public const string RESELLER_CARE = "care";
    public const string RESELLER_MELLERO = "mellero";
    public const string RESELLER_NL = "NL";
    public const string RESELLER_VAR = "VAR";
    #endregion

    #region Product
    public const string PRODUCT_MOSASAURUS = "Mosasaurus";
    public const string PRODUCT_TYRANNOSAURUS = "Tyrannosaurus";
    #endregion

    #region Player Prefs
    public const string PLAYER_HAS_PLAYED = "HasPlayed-28";
    public const string PLAYER_IS_FIRST_TIME = "isFirstTime";
    public const string PLAYER_MUTE = "audio";
    /// <summary>
    /// Boolean-like preference values are stored as text, so comparisons have to use these exact
    /// lowercase strings.
    /// </summary>
    public const string PLAYER_TRUE = "true";
    public const string PLAYER_FALSE = "false";
    public const string PLAYER_IP_CONSENT = "isIPAllowed";
    /// <summary>
    /// Same key string that CrashlyticConsentPanel sets on accept and deletes on decline.
    /// </summary>
    public const string PLAYER_CRASHLYTIC_CONSENT = "isCrashlyticAllowed";
    public const string PLAYER_CURRENT_LANGUAGE = "currentLanguage";
    public const string PLAYER_CURRENT_CATEGORY = "currentCategory";
    public const string PLAYER_DOWNLOAD_PERMISSION = "downloadPermission";
    #endregion

    #region URL
    /// <summary>
    /// Numbered placeholders fill the app, lang and date query parameters in that order, and the
    /// product template adds {3} for product.
    /// </summary>
    public const string URL_OCTALANG_UI = "https://developer.wowcontent.example/api/user_interface_test?app={0}&lang={1}&date={2}";
    public const string URL_CLOUD_UI = "https://storage.googleapis.com/wow4d_files/UI/{0}";
    public const string URL_OCTALANG_INFO = "https://developer.wowcontent.example/api/get_product_test?app={0}&lang={1}&date={2}&product={3}";
    /// <summary>
    /// Takes two path segments under Products, {0} and then {1}.
    /// </summary>
    public const string URL_CLOUD_INFO = "https://storage.googleapis.com/wow4d_files/Products/{0}/{1}";
    /// <summary>
    /// Bundle base URLs come in three variants (default, EU and US), each paired below with a
    /// tracker URL on the storage JSON API for the same bucket.
    /// </summary>
    public const string URL_ASSET_BUNDLE = "https://storage.googleapis.com/wow4d-asia/wow4d_v3";
    public const string URL_ASSET_BUNDLE_EU = "https://storage.googleapis.com/wow4d/wow4d_v3";
    public const string URL_ASSET_BUNDLE_US = "https://storage.googleapis.com/wow4d-static/wow4d_v3";
    public const string URL_TRACKER_ASSET_BUNDLE = "https://www.googleapis.com/storage/v1/b/wow4d-asia/wow4d_v3";
    public const string URL_TRACKER_ASSET_BUNDLE_EU = "https://www.googleapis.com/storage/v1/b/wow4d/o/wow4d_v3";
    public const string URL_TRACKER_ASSET_BUNDLE_US = "https://www.googleapis.com/storage/v1/b/wow4d-static/o/wow4d_v3";
    public const string URL_RATE_ANDROID = "market://details?id=YOUR_PACKAGE_NAME";
    #endregion

    #region File Extension
    public const string FILE_EXT_ASSET_BUNDLE = ".wow4d";
    public const string FILE_EXT_TEXT = ".txt";
    #endregion

    #region Language
    public const string LANGUAGE_UKRAINE = "ukrainian";
    #endregion

    #region Optimize Texture Loader
	/// <summary>
	/// Returns a directory ending in a slash so a file name can be appended directly; on Android,
	/// for example, that is persistentDataPath followed by /Resources/.
	/// </summary>
	public static string GetThumbTexPath() {
        string path = string.Empty;
        switch (Application.platform) {
        case RuntimePlatform.Android:
            path = Application.persistentDataPath + "/Resources/";
            break;
        case RuntimePlatform.IPhonePlayer:
            path = Application.persistentDataPath + "/Resources/";
            break;
        case RuntimePlatform.OSXPlayer:
            path = Application.dataPath + "/Data/StreamingAssets/Resources/";
            break;
        default:
            path = Application.dataPath + "/StreamingAssets/Resources/";
            break;
        }
        return path;
	}

	/// <summary>
	/// Returns the same folder as GetThumbTexPath. On Android and iPhone it goes through
	/// Uri.EscapeUriString, which percent-encodes characters such as a space (turned into %20), so
	/// the path fits into a URL. Other platforms get the raw path.
	/// </summary>
	public static string GetOfflinePath () {
        string path = string.Empty;
        switch (Application.platform) {
        case RuntimePlatform.Android:
            path = Uri.EscapeUriString (GetThumbTexPath());
            break;
        case RuntimePlatform.IPhonePlayer:
            path = Uri.EscapeUriString (GetThumbTexPath());
            break;
        case RuntimePlatform.OSXPlayer:
            path = GetThumbTexPath();
            break;
        default:
            path = GetThumbTexPath();
            break;
        }
        return path;
	}

	public static string GetOfflinePathSA () {
        string path = string.Empty;
        switch (Application.platform) {
        case RuntimePlatform.Android:
		    // On Android, dataPath is the APK file, so the jar: scheme with !/assets/ addresses
		    // the StreamingAssets entries packed inside it.
		    path = "jar:" + Application.dataPath + "!/assets/Resources/";
            break;
        case RuntimePlatform.IPhonePlayer:
		    // iPhone builds keep StreamingAssets content in the Raw folder under dataPath.
		    path = Application.dataPath + "/Raw/Resources/";
            break;
        case RuntimePlatform.OSXPlayer:
		    path = Application.dataPath + "/Data/StreamingAssets/Resources/";
            break;
        default:
		    path = Application.dataPath + "/StreamingAssets/Resources/";
            break;
        }
        return path;
    }

	/// <summary>
	/// Cache subfolder of the GetThumbTexPath folder on each platform. The string is built
	/// separately, so a change to one method needs the same change here.
	/// </summary>
	public static string GetCachePath() {
        string path = string.Empty;
        switch (Application.platform) {
        case RuntimePlatform.Android:
            path = Application.persistentDataPath + "/Resources/Cache/";
            break;
        case RuntimePlatform.IPhonePlayer:
            path = Application.persistentDataPath + "/Resources/Cache/";
            break;
        case RuntimePlatform.OSXPlayer:
            path = Application.dataPath + "/Data/StreamingAssets/Resources/Cache/";
            break;
        default:
            path = Application.dataPath + "/StreamingAssets/Resources/Cache/";
            break;
        }
        return path;
	}
	#endregion

    #region Asset Bundle
    /// <summary>
    /// Returns only a relative segment with leading and trailing slashes, ready to sit between a
    /// base and a file name. Only iPhone selects the iOS folder, and every other platform, macOS
    /// included, gets the Android one.
    /// </summary>
    public static string GetAssetBundlePath() {
		string path = string.Empty;
		switch (Application.platform) {
		case RuntimePlatform.Android:
			path = "/AndroidAssets/";
			break;
		case RuntimePlatform.IPhonePlayer:
			path = "/IOSAssets/";
			break;
		case RuntimePlatform.OSXPlayer:
			path = "/AndroidAssets/";
			break;
		default:
			path = "/AndroidAssets/";
			break;
		}
		return path;
    }
    #endregion

}
