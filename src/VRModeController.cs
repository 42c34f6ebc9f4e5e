/*
 * Runs the VR viewing scene. It finds or downloads the asset bundle for the marker stored in
 * WOWAppData, instantiates its prefab, and then sets the Vuforia mixed reality mode. Start
 * launches CheckVRAssetBundle, which loads a cached file through ShowVRAsset or downloads it first
 * through DownloadVRAssetBundle. ShowVRAsset sets isDownloaded, and Update turns that into a
 * Vuforia-initialized callback that runs PrepareVR. The isReady flag from PrepareVR makes Update
 * hide the loading screen and choose the final mode. Escape calls GetScene, which tears all of
 * this down and loads the main scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Vuforia;

public class VRModeController : MonoBehaviour
{
    public GameObject VR;
    public GameObject back_jw;
    public GameObject back_tcc;
    public GameObject vrtcc;
    public GameObject vrjw;
    /// <summary>
    /// VRMode is static and works as a toggle input to SetViewModeVR, not as a record of the
    /// current mode. When it is false, the next call enters rotational handheld AR; when it is
    /// true, the next call enters stereo viewer AR.
    /// </summary>
    public static bool VRMode = false;

    public GameObject stereoDivision;

    public GameObject loadscene;
    public GameObject loadSceneJW;

    public GameObject downloadScreen;
    public Text downloadProgress;

    public GameObject downloadScreenJW;
    public Text downloadProgressJW;

    /// <summary>
    /// PrepareVR sets this after applying the viewer parameters. Update reacts to it a single time,
    /// guarded by isRecastPlane.
    /// </summary>
    public bool isReady = false;

    /// <summary>
    /// Kept as a field so Update can show its progress while the download runs.
    /// </summary>
    private WWW loadAssetWWW;
    private AssetBundle assetBundle;
    private GameObject VRObject;
    private string category;
    private bool isInitialized;
    private bool isDownloaded;
    private bool isRecastPlane;

    void Awake()
    {
        
    }

    /// <summary>
    /// Removes the SetViewMode callback that Update registers, so Vuforia initialization cannot
    /// call back into a destroyed controller.
    /// </summary>
    void OnDestroy()
    {
        VuforiaARController vuforia = VuforiaARController.Instance;
        vuforia.UnregisterVuforiaInitializedCallback(SetViewMode);
    }

    void Start()
    {
        // category must be set first, because ShowLoadingScreen and ShowUI both branch on it.
        category = Language.Instance.GetCategory();
        ShowLoadingScreen(true);
        ShowUI();

        StartCoroutine(CheckVRAssetBundle(WOWAppData.Instance.markerName));

        // On tablets both VR buttons stay hidden, even though ShowUI has just turned one of them
        // on.
        if(WOWAppData.Instance.isTablet)
        {
            vrtcc.SetActive(false);
            vrjw.SetActive(false);
        }

        SoundManager.Instance.PlayBGM(WOWAppData.Instance.productCategory, false);
    }

    /// <summary>
    /// Leaves VR and returns to the main scene. Unload(true) also destroys objects loaded from the
    /// bundle. Stopping coroutines keeps a pending download or PrepareVR from acting after the
    /// switch.
    /// </summary>
    public void GetScene()
    {
        if (assetBundle != null)
        {
            assetBundle.Unload(true);
        }

        StopAllCoroutines();
        NotificationPanelController.Instance.HideNotification();

        MixedRealityController.Instance.SetMode(MixedRealityController.Mode.ROTATIONAL_HANDHELD_AR);
        stereoDivision.SetActive(false);

        if (VRObject != null)
        {
            // Audio sources in the prefab, inactive ones included, are disabled so nothing keeps
            // playing during the scene load.
            AudioSource[]  audios = VRObject.GetComponentsInChildren<AudioSource>(true);

            for(int i = 0; i < audios.Length; i++)
            {
                audios[i].enabled = false;
            }
            SoundManager.Instance.StopAllBGM();
        }

        if (category.Equals("jw"))
        {
            loadSceneJW.SetActive(true);
        }
        else
        {
            loadscene.SetActive(true);
        }

        StartCoroutine(loadMainScene());
    }

    public void SetViewMode()
    {
        // Runs when Vuforia calls back through the registration made in Update.
        StartCoroutine(PrepareVR());
    }

    public void SetViewModeAR()
    {
        MixedRealityController.Instance.SetMode(MixedRealityController.Mode.HANDHELD_AR);
        stereoDivision.SetActive(false);
    }

    /// <summary>
    /// The progress label is reset to 0% whether the screen is being shown or hidden.
    /// </summary>
    private void ShowLoadingScreen(bool show)
    {
        if (category.Equals("jw"))
        {
            downloadScreenJW.SetActive(show);
            downloadProgressJW.text = "0%";
        }
        else
        {
            downloadScreen.SetActive(show);
            downloadProgress.text = "0%";
        }
    }

    /// <summary>
    /// Builds a fixed custom viewer profile and hands it to MixedRealityController. VRMode is
    /// forced to false before SetViewModeVR, so that call always lands in rotational handheld AR.
    /// isReady is raised only after a further end of frame and another half second.
    /// </summary>
    private IEnumerator PrepareVR()
    {
        ICustomViewerParameters viewerParameters = Device.Instance.CreateCustomViewerParameters(1.0f, "Vr Luna", "Sample Works");
        viewerParameters.SetButtonType(ViewerButtonType.FingerTouch);
        viewerParameters.SetScreenToLensDistance(0.07f);
        viewerParameters.SetInterLensDistance(0.06f);
        viewerParameters.SetTrayAlignment(ViewerTrayAlignment.Centre);
        viewerParameters.SetLensCentreToTrayDistance(0.035f);
        viewerParameters.AddDistortionCoefficient(0.441f);
        viewerParameters.AddDistortionCoefficient(0.156f);
        viewerParameters.SetFieldOfView(new Vector4(40.0f, 40.0f, 40.0f, 40.0f));
        viewerParameters.SetContainsMagnet(false);

        MixedRealityController.Instance.SetViewerParameters(viewerParameters);

        yield return new WaitForSeconds(0.5f);

        VRMode = false;
        SetViewModeVR();
        yield return new WaitForEndOfFrame();
        yield return new WaitForSeconds(0.5f);
        isReady = true;
    }

    private void ShowUI()
    {
        if (category.Equals("jw"))
        {
            back_tcc.SetActive(false);
            back_jw.SetActive(true);
            vrtcc.SetActive(false);
            vrjw.SetActive(true);
        }
        else
        {
            back_jw.SetActive(false);
            back_tcc.SetActive(true);
            vrtcc.SetActive(true);
            vrjw.SetActive(false);
        }
    }

    /// <summary>
    /// Returns the local folder for cached bundles. That is persistentDataPath on Android and iOS,
    /// a folder under dataPath on the Windows and macOS editors and the macOS player, and
    /// WOWConfig.GetOfflinePath on other platforms. The shown paths end in a slash because callers
    /// append a file name directly.
    /// </summary>
    private string GetAssetPath()
    {
        string assetPath = string.Empty;

        switch (Application.platform)
        {
            case RuntimePlatform.Android:
                assetPath = Application.persistentDataPath + "/Resources/";
                break;
            case RuntimePlatform.IPhonePlayer:
                assetPath = Application.persistentDataPath + "/Resources/";
                break;
#pragma warning disable 618
            case RuntimePlatform.OSXEditor:
#pragma warning restore 618
                assetPath = Application.dataPath + "/StreamingAssets/Resources/";
                break;
            case RuntimePlatform.OSXPlayer:
                assetPath = Application.dataPath + "/Data/StreamingAssets/Resources/";
                break;
            case RuntimePlatform.WindowsEditor:
                assetPath = Application.dataPath + "/StreamingAssets/Resources/";
                break;
            default:
                assetPath = WOWConfig.GetOfflinePath();
                break;
        }
        
        return assetPath;
    }

    /// <summary>
    /// Decides which local bundle file to use for markerName. Cached files are named marker + "vr$"
    /// + generation + ".wow4d". The request fetches object metadata whose generation field
    /// identifies the current version on the server.
    /// </summary>
    private IEnumerator CheckVRAssetBundle(string markerName)
    {
        string urlPath = string.Empty;

        string folderPath = GetAssetPath();

        // Only these three stored values choose a metadata base. With any other value urlPath
        // stays empty, and the request is built from the relative part alone.
        if (PlayerPrefs.GetString("benua").Equals("eropa"))
        {
            urlPath = "https://www.googleapis.com/storage/v1/b/wow4d/o/wow4d_v3";
        }
        if (PlayerPrefs.GetString("benua").Equals("asia"))
        {
            urlPath = "https://www.googleapis.com/storage/v1/b/wow4d-asia/o/wow4d_v3";
        }
        if (PlayerPrefs.GetString("benua").Equals("usa"))
        {
            urlPath = "https://www.googleapis.com/storage/v1/b/wow4d-static/o/wow4d_v3";
        }

        // The folder is created up front so the GetFiles call below has a directory to search.
        if (!Directory.Exists(folderPath))
        {
            Directory.CreateDirectory(folderPath);
        }

        yield return new WaitForSeconds(0.1f);

        string fileName = string.Empty;

        yield return new WaitForSeconds(0.125f);

        string localModel = markerName + "vr.wow4d";
        string fileURL = urlPath + WWW.EscapeURL(WOWConfig.GetAssetBundlePath()) + localModel.ToLower();
        WWW www = new WWW(fileURL + "?key=YOUR_API_KEY");

        while (!www.isDone)
        {
            yield return www;
        }

        string searchFileName = markerName + "vr$*.wow4d";
        string[] existingFiles = Directory.GetFiles(folderPath, searchFileName);

        bool isError = false;

        if (string.IsNullOrEmpty(www.error))
        {
            SerialisedMap map = JsonUtility.FromJson<SerialisedMap>(www.text);

            // With a generation, every cached file of a different generation is deleted together
            // with its .meta file. The target name then becomes the current generation, which is
            // downloaded later if it is not on disk.
            if (!map.generation.Equals(string.Empty))
            {
                if (existingFiles.Length > 0)
                {
                    for (int i = 0; i < existingFiles.Length; i++)
                    {
                        // Example: a file ending in markervr$1234.wow4d splits at the first '$'
                        // into "1234.wow4d", which leaves generation "1234".
                        string existingGen = existingFiles[i].Split("$"[0])[1].Replace(".wow4d", string.Empty);
                        if (!existingGen.Equals(map.generation))
                        {
                            string deleteFileName = System.IO.Path.GetFileName(existingFiles[i]);
                            File.Delete(folderPath + deleteFileName);
                            deleteFileName = deleteFileName + ".meta";
                            File.Delete(folderPath + deleteFileName);
                            Resources.UnloadUnusedAssets();
                        }
                    }
                }
                
                fileName = markerName + "vr" + "$" + map.generation;
            }
            else
            {
                // With no usable generation, or after a request error, the first cached match is
                // used as it is. If nothing is cached, the failure notification is shown.
                if (existingFiles.Length > 0)
                {
                    fileName = System.IO.Path.GetFileName(existingFiles[0]).Replace(".wow4d", string.Empty);
                }
                else
                {
                    isError = true;
                }
            }
        }
        else
        {
            if (existingFiles.Length > 0)
            {
                fileName = System.IO.Path.GetFileName(existingFiles[0]).Replace(".wow4d", string.Empty);
            }
            else
            {
                isError = true;
            }
        }

        if (!isError)
        {
            string assetName = GetAssetPath() + fileName + ".wow4d";

            // This existence check chooses between loading the cached file and downloading it
            // under the chosen name.
            FileInfo fileInfo = new FileInfo(assetName);
            if (fileInfo != null && fileInfo.Exists)
            {
                StartCoroutine(ShowVRAsset(markerName, assetName));
            }
            else
            {
                StartCoroutine(DownloadVRAssetBundle(markerName, fileName));
            }
        }
        else
        {
            NotificationPanelController.Instance.ShowNotification(WOWEnums.NotificationType.FAILED, NotificationPanelController.Instance.HideNotification);
        }
    }

    /// <summary>
    /// The download host depends on maindata.Category and, for "jw", on the same stored preference
    /// checked earlier; the other listed categories share one host. The bytes are saved under
    /// fileName, so the generation suffix chosen by CheckVRAssetBundle becomes part of the cached
    /// file name.
    /// </summary>
    private IEnumerator DownloadVRAssetBundle(string markerName, string fileName)
    {
        string result = string.Empty;
        string bundleName = markerName.ToLower() + "vr.wow4d";

        if (maindata.Category.Equals("jw"))
        {
            if (PlayerPrefs.GetString("benua").Equals("eropa"))
            {
                result = "https://storage.googleapis.com/wow4d/wow4d_v3" + WOWConfig.GetAssetBundlePath() + bundleName;
            }
            else if (PlayerPrefs.GetString("benua").Equals("asia"))
            {
                result = "https://storage.googleapis.com/wow4d-asia/wow4d_v3" + WOWConfig.GetAssetBundlePath() + bundleName;
            }
            else if (PlayerPrefs.GetString("benua").Equals("usa"))
            {
                result = "https://storage.googleapis.com/wow4d-static/wow4d_v3" + WOWConfig.GetAssetBundlePath() + bundleName;
            }
        }
        else if (maindata.Category.Equals("space"))
        {
            result = "https://storage.googleapis.com/wow4d-static/wow4d_v3" + WOWConfig.GetAssetBundlePath() + bundleName;
        }
        else if (maindata.Category.Equals("animal"))
        {
            result = "https://storage.googleapis.com/wow4d-static/wow4d_v3" + WOWConfig.GetAssetBundlePath() + bundleName;
        }
        else if (maindata.Category.Equals("food"))
        {
            result = "https://storage.googleapis.com/wow4d-static/wow4d_v3" + WOWConfig.GetAssetBundlePath() + bundleName;
        }
        else if (maindata.Category.Equals("dino"))
        {
            result = "https://storage.googleapis.com/wow4d-static/wow4d_v3" + WOWConfig.GetAssetBundlePath() + bundleName;
        }

        string downloadUrl  = result;
        loadAssetWWW        = new WWW(downloadUrl);
        yield return loadAssetWWW;

        string prefabFileName = GetAssetPath() + fileName + ".wow4d";

        // Responses under 10 bytes are treated as failures, and in that case nothing is saved and
        // the failure notice is shown.
        if (string.IsNullOrEmpty(loadAssetWWW.error) && loadAssetWWW.isDone && loadAssetWWW.bytesDownloaded >= 10)
        {
            File.WriteAllBytes(prefabFileName, loadAssetWWW.bytes);
            Resources.UnloadUnusedAssets();

            StartCoroutine(ShowVRAsset(markerName, prefabFileName));
        }
        else
        {
            NotificationPanelController.Instance.ShowNotification(WOWEnums.NotificationType.FAILED, NotificationPanelController.Instance.HideNotification);
        }
    }

    /// <summary>
    /// When the file is missing, an already loaded bundle whose main asset is named markerName is
    /// reused. The first asset path containing the lowercased marker is instantiated, and its audio
    /// is registered with SoundManager. After one frame, Unload(false) frees the bundle data but
    /// keeps the instance. isDownloaded is set even when no bundle was found, so the view setup
    /// still goes ahead.
    /// </summary>
    private IEnumerator ShowVRAsset(string markerName, string fileName)
    {
        FileInfo fi = new FileInfo(fileName);
        if (fi != null && fi.Exists)
        {
            AssetBundleCreateRequest bundleLoadRequest = AssetBundle.LoadFromFileAsync(fileName);
            yield return bundleLoadRequest;
            assetBundle = bundleLoadRequest.assetBundle;
        }
        else
        {
            AssetBundle[] loadedAssetBundles = AssetBundle.GetAllLoadedAssetBundles();
            foreach (AssetBundle loadedAssetBundle in loadedAssetBundles)
            {
                if (loadedAssetBundle.mainAsset.name.Equals(markerName))
                {
                    assetBundle = loadedAssetBundle;
                    break;
                }
            }
        }

        if (assetBundle != null)
        {
            string assetName = string.Empty;

            string[] assetNames = assetBundle.GetAllAssetNames();
            foreach (string name in assetNames)
            {
                if (name.Contains(markerName.ToLower()))
                {
                    assetName = name;
                    break;
                }
            }

            AssetBundleRequest assetLoadRequest = assetBundle.LoadAssetAsync<GameObject>(assetName);
            yield return assetLoadRequest;

            GameObject prefab = assetLoadRequest.asset as GameObject;
            VRObject = Instantiate(prefab);

            SoundManager.Instance.SearchSceneAudioSources(VRObject);

            yield return null;

            assetBundle.Unload(false);
        }

        isDownloaded = true;
    }

    void Update()
    {
        // The callback is registered once, and only after the prefab step has finished.
        if (!isInitialized && isDownloaded)
        {
            isInitialized = true;
            VuforiaARController vuforia = VuforiaARController.Instance;
            vuforia.RegisterVuforiaInitializedCallback(SetViewMode);
        }
        else if (loadAssetWWW != null)
        {
            // Example: progress 0.537 gives FloorToInt(53.7) = 53, which is shown as "53%".
            int progress = Mathf.FloorToInt(loadAssetWWW.progress * 100f);
            if (category.Equals("jw"))
            {
                downloadProgressJW.text = progress.ToString() + "%";
            }
            else
            {
                downloadProgress.text = progress.ToString() + "%";
            }
        }

        if(isReady && !isRecastPlane)
        {
            isRecastPlane = true;
            ShowLoadingScreen(false);
            // Because SetViewModeVR toggles, a phone (VRMode true) ends in stereo viewer AR with
            // the divider shown. A tablet (VRMode false) ends in rotational handheld AR.
            VRMode = !WOWAppData.Instance.isTablet;
            SetViewModeVR();
        }

        // On Android, the back button also arrives as Escape.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            GetScene();
        }
    }

    public void SetViewModeVR()
    {
        if (!VRMode)
        {
            VRMode = true;
            MixedRealityController.Instance.SetMode(MixedRealityController.Mode.ROTATIONAL_HANDHELD_AR);
            stereoDivision.SetActive(false);
        }
        else if (VRMode)
        {
            VRMode = false;
            MixedRealityController.Instance.SetMode(MixedRealityController.Mode.VIEWER_AR);
            stereoDivision.SetActive(true);
        }
    }

    private IEnumerator loadMainScene()
    {
        // GetScene shows the loading overlay before this scene load starts.
        AsyncOperation _async = SceneManager.LoadSceneAsync("Wow4DPlus");
        yield return _async;
    }
}
