/*
 * Keeps the app's current language and product category in PlayerPrefs and serves translated text
 * from two in-memory key/value tables, one for UI strings and one for product information. UI text
 * files live in the LanguageOffline folder as TCCUI_<language>.txt. A language change first
 * downloads the new file through DownloadUIScript, then SwitchLanguage and LoadUIScript rebuild
 * the UI table. Product info works the same way: CheckInfoUpdate either loads a cached file or
 * downloads one, and LoadInfoScript then fills the info table. Awake must run before any other
 * call, because it creates the tables and restores saved state.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// The attribute makes sure a LanguageOffline sits on the same GameObject; Awake fetches it, and
/// every file path here is built from its folder.
/// </summary>
[RequireComponent(typeof(LanguageOffline))]
public class Language : MonoBehaviour
{
    [HideInInspector]
    private string currentLanguage;
    /// <summary>
    /// Set by ChangeApp from the category and read only when CheckForUpdate builds its query
    /// string.
    /// </summary>
    private string currentApp;
    private string currentCategory;
    /// <summary>
    /// Holds the last parsed UI file; LoadUIScript reads its update field after filling the table.
    /// </summary>
    private NodeJSONUI jsonUI = new NodeJSONUI();
    private NodeJSONInfo jsonInfo = new NodeJSONInfo();
    /// <summary>
    /// Singleton reference set in Awake; a second instance destroys its GameObject instead of
    /// replacing this one.
    /// </summary>
    private static Language instance;

    public enum TextType
    {
        UI = 0,
        INFO = 1,
    }
    private string pathName;
    private LanguageOffline offline;

    /// <summary>
    /// Live UI translation table, rebuilt by the Load methods and read by GetTranslation.
    /// </summary>
    Dictionary<string, string> tempUIRecord;
    /// <summary>
    /// Info translation table for the last product loaded; LoadInfoScript clears it on every call.
    /// </summary>
    Dictionary<string, string> tempInfoRecord;
    /// <summary>
    /// Product keys whose info was loaded this session; UpdateInfo keeps the entries unique.
    /// </summary>
    List<string> infoProductUpdates;

    public static Language Instance
    {
        get => instance;
    }

    public string GetLanguage()
    {
        return currentLanguage;
    }

    /// <summary>
    /// Holds the requested language before a switch and the previous language after one, because
    /// ChangeLanguage swaps it with currentLanguage.
    /// </summary>
    string tempLanguage;
    /// <summary>
    /// Cleared when a download starts and set only once the new file has been loaded.
    /// </summary>
    bool isUIDownloadSucceed, isInfoDownloadSucceed;
    public void SetNextLanguage(string language)
    {
        tempLanguage = language;
    }

    public void SwitchLanguage()
    {
        // Applies tempLanguage. For example, with english current, SetNextLanguage("french")
        // followed by SwitchLanguage leaves french current and english in tempLanguage.
        ChangeLanguage(tempLanguage);
    }

    public string GetCategory()
    {
        return currentCategory;
    }

    // profile change category
    public void ChangeCategory(string category)
    {
        currentCategory = category;
        // Persisted so Awake restores it on the next launch.
        PlayerPrefs.SetString("currentCategory", currentCategory);
    }

    // check category group
    public string GetUIGroup(string category)
    {
        var result = string.Empty;
        // Every category other than "jw", including unknown ones, falls into the TCC group, so
        // those categories share the TCCINFO_ key prefix.
        switch (category)
        {
            case "dino":
            case "space":
            case "animal":
            case "food":
                result = "TCC";
                break;
            case "jw":
                result = "JW";
                break;
            default:
                result = "TCC";
                break;
        }
        return result;
    }

    public bool IsSameLanguage()
    {
        // Before a switch this tells whether the requested language is already active; after
        // SwitchLanguage, tempLanguage holds the old language instead.
        if (currentLanguage.Equals(tempLanguage))
        {
            return true;
        }
        return false;
    }

    public void TempRecord()
    {
        // Reads from the build's StreamingAssets/Resources folder, not the LanguageOffline folder,
        // and does nothing when that file is absent.
        string textPath = Application.dataPath + "/StreamingAssets/Resources/TCCUI_" + currentLanguage + AppFileName.TxtExtension;
        if (System.IO.File.Exists(textPath))
        {
            string textTemplate = System.IO.File.ReadAllText(textPath);
            jsonUI = JsonUtility.FromJson<NodeJSONUI>(textTemplate);
            for (int i = 0; i < jsonUI.ui.Length; i++)
            {
                // The table is not cleared first, so Dictionary.Add throws if a key is already
                // present from an earlier load.
                tempUIRecord.Add(jsonUI.ui[i].key, jsonUI.ui[i].value);
            }
        }
    }

    public string GetTranslation(TextType type, string key)
    {
        string text = string.Empty;
        switch (type)
        {
            case TextType.UI:
                // A missing UI key yields an empty string, while a missing INFO key yields a fixed
                // placeholder.
                if (tempUIRecord.ContainsKey(key))
                {
                    text = tempUIRecord[key];
                }
                break;
            case TextType.INFO:
                if (tempInfoRecord.ContainsKey(key))
                {
                    text = tempInfoRecord[key];
                }
                else
                {
                    text = "NO INFORMATION";
                }
                break;
        }
        return text;
    }

    public void CheckUIUpdate()
    {
        // Builds the key for the requested, not yet active, language (e.g. TCCUI_french), which is
        // also the PlayerPrefs key where LoadUIScript stores that file's update date.
        string UIfileKey = GetUIKey(tempLanguage);

        string lastUpdate = PlayerPrefs.HasKey(UIfileKey) ? PlayerPrefs.GetString(UIfileKey) : string.Empty;
        string UIfileName = UIfileKey + AppFileName.TxtExtension;
        string UIAPI = string.Format("https://storage.example/app_files/UI/{0}", UIfileName);
        isUIDownloadSucceed = false;

        // The coroutine switches the language only after the file is in place; success is reported
        // through notifications and isUIDownloadSucceed.
        StartCoroutine(DownloadUIScript(UIAPI, lastUpdate));
    }

    /// <summary>
    /// Run as a coroutine. The callback fires once loading or downloading ends and always receives
    /// true, so it marks completion, not success.
    /// </summary>
    public IEnumerator CheckInfoUpdate(string productName, string category, System.Action<bool> isFinished)
    {
        // change appName
        ChangeApp(category);

        // product name
        productName = UnityWebRequest.EscapeURL(productName);

        // The name is escaped before the key is built, so cached files and PlayerPrefs keys use
        // the escaped name; with english active, category jw and product rex, the key is
        // JWINFO_english_rex.
        string productKey = GetProductKey(productName, category);
        string lastUpdate = PlayerPrefs.HasKey(productKey) ? PlayerPrefs.GetString(productKey) : string.Empty;
        string productFileName = productKey + AppFileName.TxtExtension;
        string infoAPIurl = string.Format("https://storage.example/app_files/Products/{0}/{1}", category, productFileName);

        // WOWAppData tracks which info files were saved, so a known file is read from disk without
        // any request.
        if (WOWAppData.Instance.IsInfoDownloaded(productFileName))
        {
            LoadInfoScript(productName, category);
        }
        else
        {
            bool downloadResult = false;
            isInfoDownloadSucceed = false;

            // DownloadInfoScript invokes its callback with true on every exit path, which ends the
            // wait loop below.
            StartCoroutine(DownloadInfoScript(infoAPIurl, lastUpdate, productName, productKey, category, (result) =>
            {
                downloadResult = result;
            }));

            // Yields one frame at a time until the download reports completion.
            while (!downloadResult)
                yield return null;
        }
        isFinished.Invoke(true);
    }

    public void StopDownload()
    {
        // Stops coroutines started on this component, so an interrupted download leaves
        // isUIDownloadSucceed false and shows no result notification.
        DownloadManager.StopDownload();
        StopAllCoroutines();
    }

    public void LoadUIScript()
    {
        // With no saved language, ChangeLanguage both sets english and persists it.
        if (PlayerPrefs.HasKey("currentLanguage"))
            currentLanguage = PlayerPrefs.GetString("currentLanguage");
        else
            ChangeLanguage("english");

        // GetUIKey with an empty argument uses currentLanguage, giving e.g. TCCUI_english.txt in
        // the offline folder.
        string path = offline.offlinethumbTexPath + GetUIKey(string.Empty) + AppFileName.TxtExtension;
        if (!System.IO.File.Exists(path))
        {
            // Seeds the folder with the bundled UI scripts, writing only files that do not exist
            // yet.
            offline.CopyDefaultUIScript();
        }

        // Cleared before reading so keys from the previous language do not survive and Add does
        // not meet repeated keys.
        tempUIRecord.Clear();

        string textTemplate = System.IO.File.ReadAllText(path);
        jsonUI = JsonUtility.FromJson<NodeJSONUI>(textTemplate);
        for (int i = 0; i < jsonUI.ui.Length; i++)
        {
            tempUIRecord.Add(jsonUI.ui[i].key, jsonUI.ui[i].value);
        }

        // Stores the file's update value under TCCUI_<language>, the same key CheckUIUpdate reads.
        PlayerPrefs.SetString(GetUIKey(string.Empty), jsonUI.update);
    }

    public void LoadUIScriptFromResource()
    {
        if (PlayerPrefs.HasKey("currentLanguage"))
            currentLanguage = PlayerPrefs.GetString("currentLanguage");
        else
            ChangeLanguage("english");

        string path = GetUIKey(string.Empty);

        tempUIRecord.Clear();

        string textTemplate = offline.GetTextFileFromResource(path);
        // When the resource is missing the UI table stays empty, so every UI lookup returns an
        // empty string.
        if (textTemplate.Equals(string.Empty)) return;
        jsonUI = JsonUtility.FromJson<NodeJSONUI>(textTemplate);
        for (int i = 0; i < jsonUI.ui.Length; i++)
        {
            tempUIRecord.Add(jsonUI.ui[i].key, jsonUI.ui[i].value);
        }
    }

    public bool LoadInfoScript(string productName, string category)
    {
        string productKey = GetProductKey(productName, category);
        string path = offline.offlinethumbTexPath + productKey + AppFileName.TxtExtension;
        // Cleared before the file check, so a missing file leaves no previous product's text.
        tempInfoRecord.Clear();
        // A false return means no cached file exists; the caller decides whether to download one.
        if (!System.IO.File.Exists(path))
        {
            return false;
        }

        string textTemplate = System.IO.File.ReadAllText(path);
        jsonInfo = JsonUtility.FromJson<NodeJSONInfo>(textTemplate);
        for (int i = 0; i < jsonInfo.desc.Length; i++)
        {
            tempInfoRecord.Add(jsonInfo.desc[i].key, jsonInfo.desc[i].value);
        }

        // Marks this product key as loaded so IsInfoUpdated reports it.
        UpdateInfo(productName, category);
        return true;
    }

    public bool IsInfoUpdated(string productName, string category)
    {
        string productKey = GetProductKey(productName, category);
        // Keys include currentLanguage, so after a language change the same product counts as not
        // yet loaded.
        if (infoProductUpdates.Contains(productKey))
        {
            return true;
        }
        return false;
    }

    void Awake()
    {
        // Keeps one instance across scenes; any later copy removes its own GameObject.
        if (instance != null && instance != this)
        {
            Destroy(this.gameObject);
        }
        else
        {
            instance = this;
        }

        DontDestroyOnLoad(this.gameObject);

        if (PlayerPrefs.HasKey("currentLanguage"))
            currentLanguage = PlayerPrefs.GetString("currentLanguage");
        else
            currentLanguage = "english";
        // tempLanguage starts equal to currentLanguage, so IsSameLanguage is true until
        // SetNextLanguage is called.
        tempLanguage = currentLanguage;

        // All translation and load methods depend on these tables, so none of them should be
        // called before Awake.
        tempUIRecord = new Dictionary<string, string>();
        tempInfoRecord = new Dictionary<string, string>();

        if (PlayerPrefs.HasKey("currentCategory"))
            currentCategory = PlayerPrefs.GetString("currentCategory");
        else
            currentCategory = "dino";
        // Writes the category back, which also persists the dino default on first launch.
        ChangeCategory(currentCategory);

        offline = gameObject.GetComponent<LanguageOffline>();
        infoProductUpdates = new List<string>();
    }
    void Start()
    {
    }

    void ChangeLanguage(string language)
    {
        // Order matters: the old value goes into tempLanguage before currentLanguage is
        // overwritten.
        tempLanguage = currentLanguage;
        currentLanguage = language;

        PlayerPrefs.SetString("currentLanguage", currentLanguage);
    }

    void ChangeApp(string category)
    {
        // Unknown categories fall back to "wow", the same value as dino.
        switch (category)
        {
            case "dino":
                currentApp = "wow";
                break;
            case "space":
                currentApp = "wows";
                break;
            case "jw":
                currentApp = "wowj";
                break;
            case "animal":
                currentApp = "wowa";
                break;
            case "food":
                currentApp = "wowf";
                break;
            default:
                currentApp = "wow";
                break;
        }
    }

    string GetUIKey(string language = "")
    {
        // An empty argument, including the default, selects currentLanguage.
        if (language.Equals(string.Empty))
        {
            return "TCCUI_" + currentLanguage;
        }
        else
        {
            return "TCCUI_" + language;
        }
    }

    string GetProductKey(string productName, string category)
    {
        // Uses currentLanguage, not tempLanguage, so info keys follow the active language.
        return GetUIGroup(category) + "INFO_" + currentLanguage + "_" + productName;
    }

    IEnumerator DownloadUIScript(string url, string lastUpdate)
    {
        string result = string.Empty;
        // The target name uses the requested language. The download lands in a shared temp file
        // first, so a failed request leaves the existing file untouched.
        string filePath = offline.offlinethumbTexPath + GetUIKey(tempLanguage) + AppFileName.TxtExtension;
        string tempFilePath = offline.offlinethumbTexPath + "tempUI.txt";

        // A failed request becomes an empty string, which takes the FAILED branch below.
        yield return DownloadManager.ResultAndSave(url, tempFilePath, (response, text) => { result = response ? text : string.Empty; });

        if (!result.Equals(string.Empty))
        {
            NodeJSONUI tempJSONUI = JsonUtility.FromJson<NodeJSONUI>(result);
            // Only a file with at least one UI entry replaces the stored one; an empty list keeps
            // the old file but still switches language.
            if (tempJSONUI.ui.Length > 0)
            {
                if (System.IO.File.Exists(filePath))
                {
                    System.IO.File.Delete(filePath);
                }

                bool isFinishReplaced = false;
                // If the copy throws an IOException, FAILED is shown and the flag is set so the
                // polling loop is skipped.
                try
                {
                    System.IO.File.Copy(tempFilePath, filePath);
                }
                catch (System.IO.IOException e)
                {
                    Debug.Log(e);
                    NotificationPanelController.Instance.ShowNotification(WOWEnums.NotificationType.FAILED, NotificationPanelController.Instance.HideNotification, null, false);
                    isFinishReplaced = true;
                }

                // Polls once per frame until the copied file is visible, then loads it.
                while (!isFinishReplaced)
                {
                    bool isExist = System.IO.File.Exists(filePath);
                    if (isExist)
                    {
                        isFinishReplaced = true;
                        System.IO.File.Delete(tempFilePath);
                        // SwitchLanguage must run before LoadUIScript, which reads the file for
                        // currentLanguage; in the reverse order the old language's file would be
                        // reloaded.
                        SwitchLanguage();
                        LoadUIScript();
                        NotificationPanelController.Instance.HideNotification();
                        NotificationPanelController.Instance.ShowNotification(WOWEnums.NotificationType.SUCCESS, NotificationPanelController.Instance.HideNotification, null, false);
                        isUIDownloadSucceed = true;
                    }
                    else
                    {
                        yield return null;
                    }
                }
            }
            else
            {
                System.IO.File.Delete(tempFilePath);
                SwitchLanguage();
                // LoadUIScript copies the bundled defaults if no file exists for the new language.
                LoadUIScript();
                NotificationPanelController.Instance.HideNotification();
                NotificationPanelController.Instance.ShowNotification(WOWEnums.NotificationType.SUCCESS, NotificationPanelController.Instance.HideNotification, null, false);
                isUIDownloadSucceed = true;
            }
        }
        else
        {
            NotificationPanelController.Instance.HideNotification();
            NotificationPanelController.Instance.ShowNotification(WOWEnums.NotificationType.FAILED, NotificationPanelController.Instance.HideNotification, null, false);
        }
    }

    IEnumerator DownloadInfoScript(string url, string lastUpdate, string productName, string productKey, string productCategory, System.Action<bool> isFinished)
    {
        string result = string.Empty;
        string filePath = offline.offlinethumbTexPath + productKey + AppFileName.TxtExtension;
        string tempFilePath = offline.offlinethumbTexPath + "tempInfo.txt";

        yield return DownloadManager.ResultAndSave(url, tempFilePath, (response, text) => { result = response ? text : string.Empty; });

        if (!result.Equals(string.Empty))
        {
            NodeJSONInfo tempJSONInfo = JsonUtility.FromJson<NodeJSONInfo>(result);
            // An empty desc list discards the download and leaves any cached file unchanged.
            if (tempJSONInfo.desc.Length > 0)
            {
                if (System.IO.File.Exists(filePath))
                {
                    System.IO.File.Delete(filePath);
                }

                bool isFinishReplaced = false;
                try
                {
                    System.IO.File.Copy(tempFilePath, filePath);
                }
                catch (System.IO.IOException e)
                {
                    Debug.Log(e);
                    NotificationPanelController.Instance.ShowNotification(WOWEnums.NotificationType.FAILED, NotificationPanelController.Instance.HideNotification, null, false);
                    isFinishReplaced = true;
                    // Invoked here as well so the waiting CheckInfoUpdate loop ends.
                    isFinished.Invoke(true);
                }

                while (!isFinishReplaced)
                {
                    bool isExist = System.IO.File.Exists(filePath);
                    if (isExist)
                    {
                        isFinishReplaced = true;
                        System.IO.File.Delete(tempFilePath);
                        // Reloads from the copied file, which fills the info table and marks the
                        // product as loaded.
                        LoadInfoScript(productName, productCategory);
                        // Registers the file so later CheckInfoUpdate calls read it from disk.
                        if (!WOWAppData.Instance.IsInfoDownloaded(productKey + AppFileName.TxtExtension))
                        {
                            WOWAppData.Instance.AddInfoFiles(productKey + AppFileName.TxtExtension);
                        }
                        isFinished.Invoke(true);
                        isInfoDownloadSucceed = true;
                    }
                    else
                    {
                        yield return null;
                    }
                }
            }
            else
            {
                System.IO.File.Delete(tempFilePath);
                isFinished.Invoke(true);
            }
        }
        else
        {
            isFinished.Invoke(true);
        }
    }

    private void UpdateInfo(string productName, string category)
    {
        if (IsInfoUpdated(productName, category))
        {
        }
        else
        {
            // Added only when absent, which keeps infoProductUpdates free of duplicates.
            string productKey = GetProductKey(productName, category);
            infoProductUpdates.Add(productKey);
        }
    }

    // Check for OLD UISytem
    void CheckForUpdate(string fileName)
    {
        // The path is fileName followed by the saved language; for example, fileName TCCUI_ with
        // english gives TCCUI_english.txt.
        pathName = offline.offlinethumbTexPath + fileName + PlayerPrefs.GetString("currentLanguage") + AppFileName.TxtExtension;

        // Without a local file, no request is made.
        if (System.IO.File.Exists(pathName))
        {
            // On first run the lastUpdate pref is seeded from the file's own update field; this
            // single key is shared by all languages.
            if (!PlayerPrefs.HasKey("lastUpdate"))
            {
                string textTemplate = System.IO.File.ReadAllText(pathName);
                jsonUI = JsonUtility.FromJson<NodeJSONUI>(textTemplate);
                PlayerPrefs.SetString("lastUpdate", jsonUI.update);
            }
            // The query sends currentApp, as set by ChangeApp, plus the saved language and last
            // update date.
            StartCoroutine(GetUIResult(string.Format("https://developer.example/api/user_interface_test?app={0}&lang={1}&date={2}", currentApp, PlayerPrefs.GetString("currentLanguage"), PlayerPrefs.GetString("lastUpdate")), pathName));
        }
    }

    IEnumerator GetUIResult(string url, string pathSave)
    {
        string result = string.Empty;
        yield return DownloadManager.GetResult(url, (success, t) => { result = success ? t : string.Empty; });

        if (!string.IsNullOrEmpty(result))
        {
            jsonUI = JsonUtility.FromJson<NodeJSONUI>(result);
            // The file is overwritten only when the response parses to a non-null ui array, and
            // the new date is stored with it.
            if (jsonUI.ui != null)
            {
                System.IO.File.WriteAllText(pathSave, result);
                PlayerPrefs.SetString("lastUpdate", jsonUI.update);
            }
        }
    }
}
