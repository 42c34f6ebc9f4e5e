using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Class  to preview wow4D title from image target.
/// </summary>
public class Holomode : MonoBehaviour {

    /// <summary>
    /// Parent GameObject, resulting preview.
    /// </summary>
    public GameObject VR;

    /// <summary>
    /// Array of string to save data title running to be enable.
    /// </summary>
    public string[] nameHolo;

    /// <summary>
    /// Array of float to save perspective proportional child object.
    /// </summary>
    public float[] scaleHolo;

    /// <summary>
    /// Array of float to save perspective proportional parent object.
    /// </summary>
    public float[] scaleParent;

    /// <summary>
    /// Game object to run TCC loadscene executer if back double press.
    /// </summary>
    public GameObject loadscene;

    /// <summary>
    /// Game object to run JW loadscene executer if back double press.
    /// </summary>
    public GameObject loadSceneJW;

    /// <summary>
    /// String to save data current browsed wow4d name.
    /// </summary>
    private string names;

    /// <summary>
    /// String to save data wow4d file name.
    /// </summary>
    private string tmpnameFile;

    /// <summary>
    /// String to save data windows / android system assetbundle path.
    /// </summary>
    private string pathoffline;

    /// <summary>
    /// String to save data assetbundle folder path directory.
    /// </summary>
    private string AssethPath;

    /// <summary>
    /// Integer to save data length of name choose wow4D.
    /// </summary>
    public int[] tempnama;

    /// <summary>
    /// Integer to save data choose equal of array nameHolo.
    /// </summary>
    private int pilihan;

    /// <summary>
    /// String to save data current type of category wow4d like TCC = "dino","space","animal" || JW = "jw";
    /// </summary>
    private string category;

    /// <summary>
    ///  Prefabs GameObject pachycephalosaurus dinoasur from editor demo.
    /// </summary>
    public GameObject demo_pachy;

    /// <summary>
    ///  Prefabs GameObject mosasaur dinoasur from editor demo.
    /// </summary>
    public GameObject demo_moza;

    /// <summary>
    ///  Prefabs GameObject pternodon dinoasur from editor demo.
    /// </summary>
    public GameObject demo_pternodon;

    /// <summary>
    ///  Prefabs GameObject tyrannosaurus dinoasur from editor demo.
    /// </summary>
    public GameObject demo_trex;

    /// <summary>
    /// Prefabs GameObject demo back button to run jw loadscene.
    /// </summary>
    public GameObject back_jw;

    /// <summary>
    /// Prefabs GameObject demo back button to run tcc loadscene.
    /// </summary>
    public GameObject back_tcc;

    /// <summary>
    ///  Obj AssetBundle Wow4D object current preview.
    /// </summary>
    private GameObject objload;

    #region Mono_Methods

    /// <summary>
    /// Built-in method of the class to do initialitation.
    /// </summary>
    private void Start() {
        // productName must equal an entry of nameHolo. If none matches, pilihan stays 0 and the
        // index-0 scales are used.
        names = WOWAppData.Instance.productName;
        // Index i of a matching nameHolo entry is written here, so nameHolo must not have more
        // than 27 entries.
        tempnama = new int[27];        

        category = WOWAppData.Instance.productCategory;        
        if (!category.Equals("jw")) {
            back_jw.SetActive(false);
            back_tcc.SetActive(true);
            for (int i = 0; i < nameHolo.Length; i++) {
                if (nameHolo[i] == names) {
                    pilihan = i;
                }
            }
        } else {
            back_tcc.SetActive(false);
            back_jw.SetActive(true);
        }

        
        // GetPath picks pilihan for every category, including "jw", which the loop above skips.
        StartCoroutine(GetPath());

        SoundManager.Instance.PlayBGM(category, false);
    }

    /// <summary>
    /// Built-in method of the class to do update with delta time.
    /// </summary>
    private void Update() {
        if (Input.GetKeyDown(KeyCode.Escape)) {
            back();
        }
    }

    #endregion

    /// <summary>
    /// Method to run GetHoloVision process.
    /// </summary>
    /// <returns>IEnumerator</returns>
    IEnumerator GetPath() {
        for (int i = 0; i < nameHolo.Length; i++) {
            if (nameHolo[i] == names) {
                tempnama[i] = i;                
                pilihan = i;
            }
        }

        AssethPath = WOWConfig.GetThumbTexPath();
        // Android and iOS escape the folder URI, for example spaces. OSX uses a "file:" prefix.
        // The file name is appended later without escaping.
        switch (Application.platform) {
            case RuntimePlatform.Android:
                pathoffline = Uri.EscapeUriString("file://" + AssethPath);
                break;
            case RuntimePlatform.IPhonePlayer:
                pathoffline = Uri.EscapeUriString("file://" + AssethPath);
                break;
            case RuntimePlatform.OSXPlayer:
                pathoffline = "file:" + AssethPath;
                break;
            default:
                pathoffline = "file://" + AssethPath;
                break;
        }

        yield return new WaitForSeconds(0.15f);

        System.IO.DirectoryInfo dir = new System.IO.DirectoryInfo(AssethPath);
        // The first AR bundle (product name, then "$" and the generation) is used, never the VR
        // one. If none matches, tmpnameFile stays null and the URL points at the folder alone.
        System.IO.FileInfo[] info = dir.GetFiles("*.wow4d");
        foreach (System.IO.FileInfo f in info) {
            if (f.Name.Contains(names + "$")) {
                
                tmpnameFile = f.Name;
                break;
            }
        }
        yield return new WaitForSeconds(0.15f);
        
        StartCoroutine(GetHoloVision());

        // This runs as soon as GetHoloVision reaches its first yield, before the bundle has
        // loaded. Audio on the loaded models is therefore not covered here.
        SoundOnOff();
    }

    public void SoundOnOff() {
        AudioSource[] audio = FindObjectsOfType<AudioSource>();
        if (PlayerPrefs.GetString("mute").Equals("mute")) {
            for (int i = 0; i < audio.Length; i++) {
                audio[i].enabled = false;
            }
        }else {
            for (int i = 0; i < audio.Length; i++) {
                audio[i].enabled = true;
            }
        }
    }

    /// <summary>
    /// Method to get asset bundle title from current wow4d file.
    /// </summary>
    /// <returns>IEnumerator</returns>
    IEnumerator GetHoloVision() {
        WWW loadAssetWWW = new WWW(pathoffline + tmpnameFile);

        yield return loadAssetWWW;
        if (string.IsNullOrEmpty(loadAssetWWW.error))
        {
            bool isFirst = false;
            var Adg = loadAssetWWW.assetBundle;
            // One copy of the model is placed under each child of VR's first child.
            for (int i = 0; i < VR.transform.GetChild(0).childCount; i++)
            {
                string AdgName = string.Empty;
                foreach (var obj in Adg.GetAllAssetNames())
                {
                    // Bundle asset names are lower-case paths, so the product name is lowered
                    // before the substring match. The first match wins.
                    if (obj.Contains(names.ToLower()))
                    {
                        AdgName = obj;
                        break;
                    }
                }

                var goo = Adg.LoadAsset<GameObject>(AdgName);
                objload = Instantiate(goo);

                // Only the first copy stays registered for sound. The others are muted so the
                // audio does not play once per copy.
                if (isFirst)
                {
                    SoundManager.Instance.MuteSoundInGameObject(objload);
                }
                else
                {
                    isFirst = true;
                    SoundManager.Instance.SearchSceneAudioSources(objload);
                }

                objload.transform.SetParent(VR.transform.GetChild(0).GetChild(i));
                objload.name = names;
                objload.transform.localPosition = new Vector3(0f, 0f, 0f);
                objload.transform.GetChild(0).localPosition = new Vector3(0f, 0f, 0f);
                objload.transform.localScale = new Vector3(10f, 10f, 10f);
                objload.transform.GetChild(0).localScale = new Vector3(scaleHolo[pilihan], scaleHolo[pilihan], scaleHolo[pilihan]);
                objload.transform.localEulerAngles = new Vector3(0f, 90f, 0f);
                objload.transform.GetChild(0).localEulerAngles = new Vector3(0f, 20f, 0f);
                if (pilihan == 4 || pilihan == 19) {
                    VR.transform.GetChild(0).GetChild(i).localScale = new Vector3(0.4f, 0.4f, 0.4f);
                }

                // This overrides the zero position set above. The category switch below then
                // overrides one of the fixed scales.
                objload.transform.localPosition = WOWAppData.Instance.holoModePosition;
                // The stored scale lands on a different level per category: the model child for
                // "jw" and "dino", the slot for "space", and the instance root for "animal".
                switch (WOWAppData.Instance.productCategory)
                {
                    case "jw":
                    case "dino":
                        objload.transform.GetChild(0).localScale = WOWAppData.Instance.holoModeScale;
                        break;
                    case "space":
                        VR.transform.GetChild(0).GetChild(i).localScale = WOWAppData.Instance.holoModeScale;
                        break;
                    case "animal":
                        objload.transform.localScale = WOWAppData.Instance.holoModeScale;
                        break;
                }
                // scaleHolo and scaleParent must each hold at least pilihan + 1 entries.
                VR.transform.GetChild(0).localScale = new Vector3(scaleParent[pilihan], scaleParent[pilihan], scaleParent[pilihan]);
                // Interaction components are stripped so the preview cannot be rotated or tapped.
                // GetComponentInChildren removes only the first one of each type found.
                var rott = objload.transform.GetComponentInChildren<Rottttt>();
                if (rott != null)
                {
                    Destroy(rott);
                }

                var trig = objload.transform.GetComponentInChildren<triggerBtn>();
                if (trig != null)
                {
                    Destroy(trig);
                }

                var boxCol = objload.transform.GetComponentInChildren<BoxCollider>();
                if (boxCol)
                {
                    Destroy(boxCol);
                }
            }
            // Unloaded once every slot has its copy.
            Adg.Unload(false);
            Resources.UnloadUnusedAssets();
        }
        loadAssetWWW.Dispose();
    }

    /// <summary>
    /// Function for backbutton to be invoked from any objList or button.
    /// </summary>
    public void back() {
        // The model's audio is disabled before the scene switch, including on inactive children.
        if (objload != null)
        {
            AudioSource[] audioSources = objload.GetComponentsInChildren<AudioSource>(true);
            for (int i = 0; i < audioSources.Length; i++)
            {
                audioSources[i].enabled = false;
            }
        }

        SoundManager.Instance.StopAllBGM();
        Resources.UnloadUnusedAssets();

        maindata.curMode = string.Empty;
        maindata.Category = string.Empty;

        // The loading screen that is shown matches the product line the preview was opened from.
        if (category.Equals("jw")) {
            loadSceneJW.SetActive(true);
        } else {
            loadscene.SetActive(true);
        }

        NotificationPanelController.Instance.HideNotification();
        StartCoroutine(LoadMainScene());
    }

    /// <summary>
    /// Method to call index main page activity from hologate.
    /// </summary>
    /// <returns>IEnumerator</returns>
    IEnumerator LoadMainScene()
    {
        // The scene name must match an entry in the build settings.
        AsyncOperation _async = SceneManager.LoadSceneAsync(@"Wow4DPlus");
        yield return _async;
    }
}
