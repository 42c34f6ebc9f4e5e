/*
 * Runs the AR model viewer scene. Start reads the selected product name and category from shared
 * app data, shows the loading panel and turns on the button set for "jw", "dino" or any other
 * category. GetPath then finds the product's bundle file and chains into GetHoloVision, which
 * loads the model under VR, adds pinch-zoom and picks its Animator. Update hides the loading panel
 * once the model load has finished and the camera device controller reports ready, and swaps the
 * action button's children depending on whether the animator is idle. back and SwapCamera each
 * show the loading panel before starting their coroutine.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Vuforia;

public class CameraFeature : MonoBehaviour
{
    /// <summary>
    /// Static, so the latest state read by TapAnim or Update is shared by every instance.
    /// </summary>
    public static AnimatorStateInfo currentState;

    /// <summary>
    /// These limits and the pan speed are passed to the pinchZoomLibrary that GetHoloVision adds to
    /// the loaded model.
    /// </summary>
    [SerializeField]
    private float minSize;
    [SerializeField]
    private float maxSize;
    [SerializeField]
    private float panSpeed;

    public GameObject VR;
    public GameObject BtnObj;
    private string names;
    private string category;
    private string tmpnameFile;
    private string pathoffline;
    private string AssethPath;

    public Animator anims;
    public GameObject unlock_jw;
    public GameObject action_jw;
    public GameObject unlock;
    public GameObject loadscene;
    public GameObject loadSceneJW;
    public GameObject demo_parent;
    public GameObject rotateButton;
    public GameObject resetButton;
    public GameObject resetButtonJW;

    private CameraDeviceController deviceController;
    private GameObject objectRotate;
    private GameObject backgroundPlane;
    private GameObject objload;

    private string sceneName;
    /// <summary>
    /// Action counter for TapAnim: it is 0 until the first tap, then cycles through 1 to 4.
    /// </summary>
    private int tm = 0;
    private bool isFrontCamera;
    private bool isPermissionDenied;
    /// <summary>
    /// isReady is set at the end of GetHoloVision even when no model loaded. isEverythingReady
    /// makes Update hide the loading panel only once.
    /// </summary>
    private bool isReady = false;
    private bool isEverythingReady = false;

    void Awake()
    {
    }

    // Use this for initialization
    void Start()
    {
        names = WOWAppData.Instance.productName;
        category = WOWAppData.Instance.productCategory;
        sceneName = SceneManager.GetActiveScene().name;

        // ShowLoadingScreen chooses its panel by category, so category must be read first.
        ShowLoadingScreen();

        // "jw" shows the JW unlock, action and reset controls. "dino" shows the generic unlock and
        // reset buttons plus BtnObj. Any other category matches "dino" but leaves BtnObj hidden.
        if (category.Equals("jw"))
        {
            unlock_jw.SetActive(true);
            unlock_jw.transform.GetChild(0).gameObject.SetActive(true);
            action_jw.SetActive(true);
            resetButtonJW.SetActive(true);
            unlock.SetActive(false);
            BtnObj.SetActive(false);
            resetButton.SetActive(false);
        }
        else if (category.Equals("dino"))
        {
            unlock_jw.SetActive(false);
            action_jw.SetActive(false);
            resetButtonJW.SetActive(false);
            unlock.SetActive(true);
            BtnObj.SetActive(true);
            resetButton.SetActive(true);
        }
        else
        {
            unlock_jw.SetActive(false);
            action_jw.SetActive(false);
            resetButtonJW.SetActive(false);
            unlock.SetActive(true);
            BtnObj.SetActive(false);
            resetButton.SetActive(true);
        }

        StartCoroutine(GetPath());

        deviceController = Camera.main.transform.GetComponent<CameraDeviceController>();

        SoundManager.Instance.PlayBGM(category, false);
    }

    public void TapAnim()
    {
        if (anims != null)
        {
            currentState = anims.GetCurrentAnimatorStateInfo(0);
            // Triggers fire only from the idle state. For example, taps give action1, action2,
            // action3, action4; on the fifth tap tm reaches 5, is reset to 1 and "action1" fires
            // again.
            if (currentState.fullPathHash == Animator.StringToHash("base.idle"))
            {
                tm++;
                if (tm == 5)
                    tm = 1;
                anims.SetTrigger("action" + tm);
            }
        }
    }

    private void CloseApp()
    {
        Application.Quit();
    }

    // Update is called once per frame
    void Update()
    {
        // After a denial the notification has been shown once and its callback quits the app, so
        // every later frame stops here.
        if (isPermissionDenied)
            return;

        if (!WOWAppData.Instance.isRecordAudioPermitted ||
            !WOWAppData.Instance.isTakePicturePermitted ||
            !WOWAppData.Instance.isWriteStoragePermitted)
        {
            isPermissionDenied = true;
            NotificationPanelController.Instance.ShowNotification(WOWEnums.NotificationType.PERMISSION_DENIED, CloseApp, null, false);
        }

        if (isReady && deviceController.isReady && !isEverythingReady)
        {
            HideLoadingScreen();
            isEverythingReady = true;
        }

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            back();
        }

        if (anims != null)
        {
            // While idle, child 0 of the action button is shown; while any other state plays,
            // child 1 is shown. "jw" uses action_jw and every other category uses BtnObj, even
            // when BtnObj itself is inactive.
            currentState = anims.GetCurrentAnimatorStateInfo(0);
            if (currentState.fullPathHash == Animator.StringToHash("base.idle"))
            {
                if (category.Equals("jw"))
                {
                    action_jw.transform.GetChild(0).gameObject.SetActive(true);
                    action_jw.transform.GetChild(1).gameObject.SetActive(false);
                }
                else
                {
                    BtnObj.transform.GetChild(0).gameObject.SetActive(true);
                    BtnObj.transform.GetChild(1).gameObject.SetActive(false);
                }
            }
            else if (currentState.fullPathHash != Animator.StringToHash("base.idle"))
            {
                if (category.Equals("jw"))
                {
                    action_jw.transform.GetChild(0).gameObject.SetActive(false);
                    action_jw.transform.GetChild(1).gameObject.SetActive(true);
                }
                else
                {
                    BtnObj.transform.GetChild(0).gameObject.SetActive(false);
                    BtnObj.transform.GetChild(1).gameObject.SetActive(true);
                }
            }
        }
    }

    /// <summary>
    /// Finds the AR bundle file (product name, then "$"), not the VR one; if several match, the last one
    /// listed wins, and if none match tmpnameFile stays null.
    /// </summary>
    IEnumerator GetPath()
    {
        // Both fields hold the same directory. GetHoloVision joins it to the file name with no
        // separator added.
        pathoffline = AssethPath = WOWConfig.GetThumbTexPath();
        yield return new WaitForSeconds(0.15f);
        DirectoryInfo dir = new DirectoryInfo(AssethPath);
        FileInfo[] info = dir.GetFiles("*.wow4d");
        foreach (FileInfo fn in info)
        {
            if (fn.Name.Contains(names + "$"))
            {
                tmpnameFile = fn.Name;
            }
        }
        yield return new WaitForSeconds(0.15f);
        // SoundOnOff runs as soon as GetHoloVision reaches its first yield, before the model is
        // instantiated.
        StartCoroutine(GetHoloVision());
        SoundOnOff();
    }

    public void SoundOnOff()
    {
        // FindObjectsOfType returns only components on active objects, so only the sources active
        // at this moment are switched.
        AudioSource[] allAudios = FindObjectsOfType<AudioSource>();
        // A stored value of "mute" turns every audio source off; any other value, or no value at
        // all, turns them on.
        if (PlayerPrefs.GetString("mute").Equals("mute"))
        {
            for (int i = 0; i < allAudios.Length; i++)
            {
                allAudios[i].enabled = false;
            }
        }
        else
        {
            for (int i = 0; i < allAudios.Length; i++)
            {
                allAudios[i].enabled = true;
            }
        }
    }

    public void ResetModel()
    {
        // Returns without change when no model has loaded or the model has no child to reset.
        if (objload == null)
            return;

        if (objload.transform.childCount < 1)
            return;

        // The model's first child takes the stored photo-mode scale, position and rotation, and
        // the root goes back to the origin at unit scale.
        objload.transform.GetChild(0).localScale = WOWAppData.Instance.photoModeScale;
        objload.transform.GetChild(0).localPosition = WOWAppData.Instance.photoModePosition;
        objload.transform.GetChild(0).localEulerAngles = WOWAppData.Instance.photoModeRotation;
        objload.transform.localPosition = Vector3.zero;
        objload.transform.localScale = Vector3.one;
    }

    IEnumerator GetHoloVision()
    {
        string fileName = pathoffline + tmpnameFile;
        // When GetPath matched no file, tmpnameFile is null and fileName is just the directory.
        // File.Exists is false for a directory, so bundle stays null and only isReady is set.
        var bundle = File.Exists(fileName) ? AssetBundle.LoadFromFile(fileName) : null;
        yield return bundle;

        if (bundle != null)
        {
            string assetName = string.Empty;
            // Takes the first asset whose path contains the lower-cased product name; if none
            // does, assetName stays empty.
            foreach (string asset in bundle.GetAllAssetNames())
            {
                if (asset.Contains(names.ToLower()))
                {
                    assetName = asset;
                    break;
                }
            }

            GameObject load_model = bundle.LoadAsset<GameObject>(assetName);
            objload = Instantiate(load_model) as GameObject;
            SoundManager.Instance.SearchSceneAudioSources(objload);

            Renderer[] rs = objload.GetComponentsInChildren<Renderer>();

            for (int i = 0; i < rs.Length; i++)
            {
                rs[i].gameObject.layer = 9;
            }
            objload.transform.SetParent(VR.transform);
            objload.name = names;
            // GetComponentInChildren returns only the first match, so at most one Rottttt, one
            // triggerBtn and one BoxCollider are removed.
            Rottttt rt = objload.transform.GetComponentInChildren<Rottttt>();
            if (rt != null)
            {
                Destroy(rt);
            }
            // Pinch-zoom goes on the object that carries ModelController, configured with this
            // scene's limits and category.
            ModelController mc = objload.transform.GetComponentInChildren<ModelController>();
            mc.gameObject.AddComponent<pinchZoomLibrary>();
            mc.gameObject.GetComponent<pinchZoomLibrary>().SetMinMaxSize(minSize, maxSize, panSpeed);
            mc.gameObject.GetComponent<pinchZoomLibrary>().SetCategory(category);
            triggerBtn tb = objload.transform.GetComponentInChildren<triggerBtn>();
            if (tb != null)
            {
                Destroy(tb);
            }
            BoxCollider bx = objload.transform.GetComponentInChildren<BoxCollider>();
            if (bx)
            {
                Destroy(bx);
            }
            // BabyBrachio keeps its Animator one level deeper than the other models; the else
            // branch covers exactly that name.
            if (!objload.name.Equals("BabyBrachio"))
            {
                anims = objload.transform.GetChild(0).GetComponent<Animator>();
            }
            else if (objload.name.Equals("BabyBrachio"))
            {
                anims = objload.transform.GetChild(0).GetChild(0).GetComponent<Animator>();
            }
            ResetModel();
            if (objload.name.Equals("BabyTyranno"))
            {
                // Set after ResetModel, which puts the root scale back to one.
                objload.transform.localScale = new Vector3(8, 8, 8);
            }

            // Unload(false) frees the bundle but keeps the instantiated model and the assets
            // already loaded from it.
            bundle.Unload(false);
        }
        isReady = true;
    }

    public void back()
    {
        NotificationPanelController.Instance.HideNotification();
        maindata.curMode = string.Empty;
        maindata.Category = string.Empty;
        if (objload != null)
        {
            // Passing true includes inactive children, so every audio source under the model is
            // disabled, not only the active ones.
            AudioSource[] AllAudio = objload.GetComponentsInChildren<AudioSource>(true);
            for (int i = 0; i < AllAudio.Length; i++)
            {
                AllAudio[i].enabled = false;
            }
        }
        SoundManager.Instance.StopAllBGM();
        if (category.Equals("jw"))
        {
            unlock_jw.transform.GetChild(0).gameObject.SetActive(false);
            unlock_jw.transform.GetChild(1).gameObject.SetActive(true);
        }
        if (objload != null)
            objload.SetActive(false);
        // The model is hidden and unused assets are released before the next scene loads.
        ShowLoadingScreen();
        Resources.UnloadUnusedAssets();
        StartCoroutine(loadMainScene());
    }

    public void SwapCamera()
    {
        ShowLoadingScreen();
        StartCoroutine(SwitchCamera());
    }

    private void ShowLoadingScreen()
    {
        if (category.Equals("jw"))
        {
            loadSceneJW.SetActive(true);
        }
        else
        {
            loadscene.SetActive(true);
        }
    }

    private void HideLoadingScreen()
    {
        // Both panels are hidden whatever the category, so this works regardless of which one
        // ShowLoadingScreen showed.
        loadSceneJW.SetActive(false);
        loadscene.SetActive(false);
    }

    IEnumerator SwitchCamera()
    {
        deviceController.SwapCamera();
        // Waits one frame after the swap before hiding the loading panel.
        yield return null;
        HideLoadingScreen();
    }

    IEnumerator loadMainScene()
    {
        // Swaps away from the front-facing camera before loading "Wow4DPlus".
        if (deviceController.isFrontFacing)
            deviceController.SwapCamera();

        AsyncOperation _async = SceneManager.LoadSceneAsync("Wow4DPlus");
        yield return _async;
    }
}
