/*
 * Keeps a cached UI JSON file current. If the file exists, its update value seeds the "lastUpdate"
 * preference once, then a download replaces the file and preference.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;

using UnityEngine;

public class CheckLastUpdate : MonoBehaviour
{
    string pathName = string.Empty;
    string url = string.Empty;
    SpaceInfo jsonUI = new SpaceInfo();

    void CheckForUpdate(string fileName)
    {
        if (File.Exists(pathName))
        {
            if (!PlayerPrefs.HasKey("lastUpdate"))
            {
                var storedContent = File.ReadAllText(pathName);
                jsonUI = JsonUtility.FromJson<SpaceInfo>(storedContent);
                PlayerPrefs.SetString("lastUpdate", jsonUI.update);
            }

            StartCoroutine(GetUIResult(url, pathName));
        }
    }

    IEnumerator GetUIResult(string url, string pathSave)
    {
        string result = string.Empty;
        yield return DownloadManager.GetResult(url, (bool success, string t) => { result = success ? t : string.Empty; });

        if (!string.IsNullOrEmpty(result))
        {
            jsonUI = JsonUtility.FromJson<SpaceInfo>(result);

            // A failed or empty download, or JSON without any ui entries, leaves the cached file
            // and preference unchanged.
            if (jsonUI != null && jsonUI.ui != null && jsonUI.ui.Length > 0)
            {
                File.WriteAllText(pathSave, result);
                PlayerPrefs.SetString("lastUpdate", jsonUI.update);
            }
        }
    }
}
