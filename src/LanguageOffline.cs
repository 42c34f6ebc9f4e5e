/*
 * Resolves, per platform, the writable folder where language text files are cached and the
 * location of the bundled defaults, and creates the writable folder in Awake. Language builds all
 * its file paths from offlinethumbTexPath, so this component's Awake must have run before those
 * paths are used. Default UI scripts come from Resources/UIScripts and are either copied to disk
 * or read directly.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using System;
using System.IO;

public class LanguageOffline : MonoBehaviour
{
    [HideInInspector]
    public string offlinethumbTexPath;

    [HideInInspector]
    public string offlinePath;

    [HideInInspector]
    public string defaultpathdata;

    [HideInInspector]
    public string getdefaultdata;

    /// <summary>
    /// File names, without extension, that copi_data fetches from the default location.
    /// </summary>
    [HideInInspector]
    public string[] languageSave;

    void Awake()
    {

        LocationPath();

    }

    public void CopyDefaultUIScript()
    {
        UnityEngine.Object[] files = Resources.LoadAll("UIScripts/", typeof(TextAsset));
        try
        {
            // One IOException stops the remaining copies and shows a FAILED notification.
            foreach (TextAsset txt in files)
            {
                string name = txt.name;
                if (!Directory.Exists(offlinethumbTexPath))
                {
                    Directory.CreateDirectory(offlinethumbTexPath);
                }
                // Existing files are never overwritten, so downloaded updates survive.
                if (!File.Exists(offlinethumbTexPath + name + AppFileName.TxtExtension))
                {
                    File.WriteAllBytes(offlinethumbTexPath + name + AppFileName.TxtExtension, txt.bytes);
                }
            }
        }
        catch (IOException e)
        {
            Debug.Log(e);
            NotificationPanelController.Instance.ShowNotification(WOWEnums.NotificationType.FAILED, NotificationPanelController.Instance.HideNotification, null, false);
        }
    }

    public string GetTextFileFromResource(string filename)
    {
        Debug.Log("GET TEXT FILE FROM RESOURCE");
        string textTemplate = string.Empty;
        // Resources paths take no extension, so filename is a key such as TCCUI_english.
        TextAsset textAssets = Resources.Load<TextAsset>("UIScripts/" + filename);
        if (textAssets != null)
            textTemplate = textAssets.text;
        return textTemplate;
    }

    private void LocationPath()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            // On Android the defaults sit inside the APK and are reached through the jar:file URL
            // below rather than through File APIs.
            defaultpathdata = Application.dataPath + "!/assets" + AppFileName.FileResource;
            offlinethumbTexPath = Application.persistentDataPath + AppFileName.FileResource;
            offlinePath = Uri.EscapeUriString("file://" + offlinethumbTexPath);
            getdefaultdata = Uri.EscapeUriString("jar:file://" + defaultpathdata);
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            defaultpathdata = Application.dataPath + "/Raw" + AppFileName.FileResource;
            // Mobile builds write to persistentDataPath, separate from the bundled defaults
            // folder.
            offlinethumbTexPath = Application.persistentDataPath + AppFileName.FileResource;
            offlinePath = Uri.EscapeUriString("file://" + offlinethumbTexPath);
            getdefaultdata = Uri.EscapeUriString("file://" + defaultpathdata);
        }
        else if (Application.platform == RuntimePlatform.WindowsPlayer)
        {
            defaultpathdata = Application.dataPath + "/StreamingAssets" + AppFileName.FileResource;
            // Desktop and editor builds read and write the same StreamingAssets folder.
            offlinethumbTexPath = Application.dataPath + "/StreamingAssets" + AppFileName.FileResource;
            offlinePath = "file:" + offlinethumbTexPath;
            getdefaultdata = "file:" + defaultpathdata;
        }
        else
        {
            defaultpathdata = Application.dataPath + "/StreamingAssets" + AppFileName.FileResource;
            offlinethumbTexPath = Application.dataPath + "/StreamingAssets" + AppFileName.FileResource;
            offlinePath = "file://" + offlinethumbTexPath;
            getdefaultdata = "file://" + defaultpathdata;
        }


        if (!Directory.Exists(offlinethumbTexPath))
        {
            Directory.CreateDirectory(offlinethumbTexPath);            
        }
    }


    public IEnumerator copi_data()
    {


        for (int i = 0; i < languageSave.Length; i++)
        {
            // Each default file is fetched through WWW so the jar: URL also works; the using block
            // disposes the request on every iteration.
            using (WWW getlistlangdata = new WWW(getdefaultdata + languageSave[i] + AppFileName.TxtExtension))
            {
                yield return getlistlangdata;
                string _pathSave = offlinethumbTexPath + languageSave[i] + AppFileName.TxtExtension;
                // Writes only when no local copy exists and the request reported no error.
                if (!File.Exists(_pathSave) && getlistlangdata.error == null)
                {
                    File.WriteAllText(_pathSave, getlistlangdata.text);             
                }
            }
        }

    }

}
