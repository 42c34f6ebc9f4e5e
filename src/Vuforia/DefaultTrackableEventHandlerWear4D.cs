/*
 * Handles found and lost events for one Vuforia trackable, and loads, shows and hides the 3D
 * product model attached to it. When tracking is found and download permission exists, a coroutine
 * works out which asset bundle to use. It compares a remotely fetched generation with cached files
 * named MarkerName$generation.wow4d, deletes stale ones, and then either spawns a download_asset
 * loader or shows the prefab already present. The component expects its first child to hold the
 * model (threeDObject) and its second to be a slot the model can be reparented into for a rotated
 * pose (rotatedObject). Category, reseller, found-tagged objects and the tracked-object list are
 * shared through maindata, ARSceneController and Language, and Update forces a lost/found cycle
 * when the language changes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Vuforia;
using System;
using UnityStandardAssets.Characters.ThirdPerson;
using System.IO;
using System.Linq;
using DG.Tweening;
using Firebase.RemoteConfig;
using UnityEngine.SceneManagement;

/// <summary>
/// A custom handler that implements the ITrackableEventHandler interface.
/// </summary>
namespace Vuforia
{
    public partial class DefaultTrackableEventHandlerWear4D : MonoBehaviour, ITrackableEventHandler
    {
        /// <summary>
        /// Initialize 2 children for each tracker, if the tracker has any member.
        /// </summary>
        [HideInInspector]
        public GameObject threeDObject; //prefab on model target 
        /// <summary>
        /// Second child of the tracker, assigned in Awake. Rotate90 reparents the model into it for
        /// the alternate pose, and OnTrackingLost moves the model back out of it.
        /// </summary>
        [HideInInspector]
        public GameObject rotatedObject; //prefab on rotation of model target
        /// <summary>
        /// Set in GetBoneAndModel to the parent of the ModelController's object. ResetRotation
        /// applies the rotDeft yaw to this object.
        /// </summary>
        [HideInInspector]
        public GameObject parentModel;
        [HideInInspector]
        public GameObject cursorTarget;
        /// <summary>
        /// Static, so it is shared by every handler instance. PrepareAsset clears it and
        /// OnTrackingLost sets it, so it reflects whichever handler changed it last.
        /// </summary>
        public static bool status_lost = false;
        public Image[] img_hint;
        
        /// <summary>
        /// carsAction uses index 1 as the container and index 2 as the prefab instantiated into it,
        /// so the array needs at least three entries for that coroutine.
        /// </summary>
        public Transform[] otherObject; //set this for items that doesn't have mesh asset yet
        /// <summary>
        /// End of Initialize 2 children for each tracker, if the tracker has any member.
        /// </summary>

        public active_menu_fav activemenufav;
        /// <summary>
        /// Passed through to the download_asset loader in CreateAssetLoader.
        /// </summary>
        public int posObject;
        /// <summary>
        /// Yaw selector used throughout: 1 gives a -90 degree yaw and 0 gives +90. Any other value
        /// leaves the rotation that earlier code set.
        /// </summary>
        public int rotDeft;
        public bool showCat;
        public int posCat;
        /// <summary>
        /// These strings are compared case-sensitively with fixed literals. Category ("space",
        /// "animal", "dino", "food", "jw") picks the animation, logo and feeding paths, and
        /// nama_reseller picks logos and the demo-style show/hide path.
        /// </summary>
        public string Brand = "";
        public string Batch = "";
        public string productName = "";
        /// <summary>
        /// Base of the bundle file name. GetFileName turns "Lion" into "Lion.wow4d", the URL uses
        /// it lowercased, and cached copies are stored as "Lion$&lt;generation&gt;.wow4d".
        /// </summary>
        public string MarkerName = "";
        public string Category = "";
        public string[] events;
        public string nama_reseller = "";
        /// <summary>
        /// When true, ShowLogo shows no reseller logo for the jw category. Awake also copies it
        /// into the static maindata.noLogo, so the last handler to wake sets that value.
        /// </summary>
        public bool noLogo;
        private InsertInfoPanel infoPanel;

        private TrackableBehaviour mTrackableBehaviour;
        /// <summary>
        /// Last status received by OnTrackableStateChanged. Update uses it to decide between the
        /// found and the lost branch each frame.
        /// </summary>
        private TrackableBehaviour.Status currentStatus;
        private ThirdPersonCharacter characterScript;
        private ThirdPersonUserControl characterController;
        private Rottttt rotationScript;
        private GameObject _flipButton;
        private ModelController modelController;
        private GameObject model, bone;
        private Animator boneAnimator;
        [HideInInspector]
        public bool isTrackerScanning;
        [HideInInspector]
        public bool isInfoUpdated;
        private WWW WWWTmpath;
        private WWW www_comparison;
        /// <summary>
        /// Parsed metadata of the remote bundle; only its generation field is read here.
        /// </summary>
        private SerialisedMap DataMap;
        private download_asset dw_asset;
        private string currentLanguage;
        private GameObject target; // reference to target object
        /// <summary>
        /// The loader instance. When it is null, CreateAssetLoader instantiates a fresh loader;
        /// otherwise it looks the loader up by name under this tracker. ResetAssetLoader clears it.
        /// </summary>
        private Transform assetLoader;

        private string path;
        private string Tmpath;
        /// <summary>
        /// Local cache directory, chosen per platform in the check coroutine.
        /// </summary>
        private string AssethPath;

        /// <summary>
        /// Generation suffix parsed from a cached file name, compared against the remote
        /// generation.
        /// </summary>
        private string tmp;
        private float progres;

        [Header("Food Setting")]
        public string foodName = ""; //this will be set when feeding animal
        /// <summary>
        /// Recomputed every frame by CheckFeeding from Update while an animal tracker is found.
        /// </summary>
        public bool isFoodReady = false;
        [HideInInspector]
        public GameObject targetFoodModel;
        private ObjectInfo _objectInfo = new ObjectInfo();

        public int actionIndex;
        /// <summary>
        /// Base name, without extension, of the bundle to load, e.g. "Lion$222". It is cleared at
        /// the start of every check and set once a remote generation or a cached file is found.
        /// </summary>
        public string tmpnameFile;

        /// <summary>
        /// Only DETECTED and TRACKED count as found; every other status runs OnTrackingLost.
        /// </summary>
        public void OnTrackableStateChanged(TrackableBehaviour.Status previousStatus,
                                            TrackableBehaviour.Status newStatus)
        {
            if (newStatus == TrackableBehaviour.Status.DETECTED ||
                newStatus == TrackableBehaviour.Status.TRACKED)
            {
                OnTrackingFound();
            }
            else
            {
                OnTrackingLost();
            }
            // Stored after the handlers run, so Update sees the new status on the next frame.
            currentStatus = newStatus;
        }

        private DefaultTrackableEventHandlerWear4D _tracker;
        /// <summary>
        /// Asks the scene controller to search for a tracker matching foodName, then returns what
        /// it found, which may be null.
        /// </summary>
        public DefaultTrackableEventHandlerWear4D GetFood()
        {
            ARSceneController.Instance.SearchFoodTracker(foodName);

            return ARSceneController.Instance.GetFood();
        }

        /// <summary>
        /// isFoodReady becomes true only when a tracker was returned and its productName exactly
        /// equals foodName. No tracker, or a different name, gives false.
        /// </summary>
        public void CheckFeeding()
        {
            _tracker = GetFood();
            if (_tracker != null)
            {
                if (_tracker.productName.Equals(foodName))
                {
                    isFoodReady = true;
                }
                else
                {
                    isFoodReady = false;
                }
            }
            else
            {
                isFoodReady = false;
            }
        }

        /// <summary>
        /// For the space category, showing shrinks the model to scale 0 over one second and then
        /// opens the planet through the bone animator. Hiding clears the animator flag and lets
        /// ClosePlanet wait for idle before regrowing the model. Other categories swap bone and
        /// model visibility at once.
        /// </summary>
        public void ShowSkeletal(bool show)
        {
            if (Category.Equals("space"))
            {
                if (show)
                {
                    model.transform.DOScale(0f, 1f).OnComplete(delegate {
                        OpenPlanet(true);
                    });
                }
                else
                {
                    OpenPlanet(false);
                }
            }
            else
            {
                ShowBone(show);
            }
        }

        public bool isRotate90 = false;
        /// <summary>
        /// With isRotated false the object moves into rotatedObject; with true it moves back into
        /// threeDObject. characterScript.isRotated is set to the opposite of the argument. Local
        /// position is always zeroed.
        /// </summary>
        public void Rotate90(GameObject rotateObject, bool isRotated)
        {
            if (rotateObject == null)
                return;
            
            if (characterScript != null)
            {
                characterScript.isRotated = !isRotated;
            }
            if (!isRotated)
            {
                rotateObject.transform.parent = rotatedObject.transform;
                rotateObject.transform.localPosition = Vector3.zero;

                // Two product names under the jw category with one reseller get a fixed tilt and
                // scale (1.5 or 2). Everything else gets scale 1 and no rotation.
                if (productName.Equals("Mosasaurus") && Category.Equals("jw") && nama_reseller.Equals("mellero"))
                {
                    rotateObject.transform.localRotation = Quaternion.Euler(new Vector3(0, -90f, 90f));
                    rotateObject.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
                }
                else if (productName.Equals("Tyrannosaurus") && Category.Equals("jw") && nama_reseller.Equals("mellero"))
                {
                    rotateObject.transform.localRotation = Quaternion.Euler(new Vector3(0, 90f, -90f));
                    rotateObject.transform.localScale = new Vector3(2f, 2f, 2f);
                }
                else
                {
                    rotateObject.transform.localScale = new Vector3(1f, 1f, 1f);
                    rotateObject.transform.localRotation = Quaternion.Euler(Vector3.zero);
                }
                // This runs after the special cases, so for rotDeft 0 or 1 it replaces their tilt
                // with a plain yaw and keeps only their scale. For example, the first special
                // product with rotDeft 1 ends at (0,-90,0) with scale 1.5.
                if (rotDeft == 1)
                {
                    rotateObject.transform.localRotation = Quaternion.Euler(new Vector3(0, -90f, 0));
                }
                else
                if (rotDeft == 0)
                {
                    rotateObject.transform.localRotation = Quaternion.Euler(new Vector3(0, 90f, 0));
                }

            }
            else
            {
                // Reverse move into threeDObject. The special-case tilts differ from the branch
                // above only in the sign of the last angle, and the same rotDeft override follows.
                rotateObject.transform.parent = threeDObject.transform;
                rotateObject.transform.localPosition = Vector3.zero;

                if (productName.Equals("Mosasaurus") && Category.Equals("jw") && nama_reseller.Equals("mellero"))
                {
                    rotateObject.transform.localRotation = Quaternion.Euler(new Vector3(0, -90f, -90f));
                    rotateObject.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
                }
                else if (productName.Equals("Tyrannosaurus") && Category.Equals("jw") && nama_reseller.Equals("mellero"))
                {
                    rotateObject.transform.localRotation = Quaternion.Euler(new Vector3(0, 90f, 90f));
                    rotateObject.transform.localScale = new Vector3(2f, 2f, 2f);
                }
                else
                {
                    rotateObject.transform.localScale = new Vector3(1f, 1f, 1f);
                    rotateObject.transform.localRotation = Quaternion.Euler(Vector3.zero);
                }

                if (rotDeft == 1)
                {
                    rotateObject.transform.localRotation = Quaternion.Euler(new Vector3(0, -90f, 0));
                }
                else
                if (rotDeft == 0)
                {
                    rotateObject.transform.localRotation = Quaternion.Euler(new Vector3(0, 90f, 0));
                }

            }


        }
        /// <summary>
        /// Treats any child of threeDObject as a loaded prefab.
        /// </summary>
        public bool IsPrefabAvailable()
        {
            if (threeDObject.transform.childCount == 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// The tag is set to "found" in PrepareAsset and to "lost" in OnTrackingLost and Update.
        /// </summary>
        public bool IsTrackerStateFound()
        {
            return threeDObject.tag.Equals("found");
        }

        /// <summary>
        /// Makes the loaded model visible at zero scale, so SpawnModel can grow it afterwards. It
        /// applies the rotDeft yaw to the model, activates both slots and their first children,
        /// enables every renderer and collider under the tracker, applies the sound setting, and
        /// refreshes the global list of found objects.
        /// </summary>
        public void ShowPrefab()
        {
            threeDObject.transform.localScale = Vector3.zero;
            if (threeDObject.transform.childCount > 0)
            {
               threeDObject.SetActive(true);
            }


            if (threeDObject.transform.childCount != 0)
            {
                // here is for switch tracking object shape
                if (rotDeft == 1)
                {
                    threeDObject.transform.GetChild(0).localEulerAngles = new Vector3(0, -90f, 0);
                }
                else
                if (rotDeft == 0)
                {
                    threeDObject.transform.GetChild(0).localEulerAngles = new Vector3(0, 90f, 0);
                }
                // maindata.namaobj is published only when a model child exists.
                maindata.namaobj = productName;



            }

            if (threeDObject.transform.childCount != 0)
            {
                if (!threeDObject.transform.GetChild(0).gameObject.activeSelf)
                    threeDObject.transform.GetChild(0).gameObject.SetActive(true);
            }

            if (rotatedObject.transform.childCount != 0)
            {
                if (!rotatedObject.transform.GetChild(0).gameObject.activeSelf)
                    rotatedObject.transform.GetChild(0).gameObject.SetActive(true);
            }

            // The true argument makes this include inactive descendants, so it also re-enables
            // parts turned off when tracking was lost.
            EnableRendererAndCollider(transform, true);

            //custom tracker for pano cylinder
            if (rotatedObject.name.Contains("cylinder"))
            {
                // Runs after the line above turned it on. A cylinder tracker hides its own
                // renderer while its children stay visible.
                GetComponent<Renderer>().enabled = false;
            }

            //cek sound in model parent object
            var sounds = GetComponentsInChildren<AudioSource>(true);
            // Inactive sources are included, so every sound under the tracker follows the
            // SoundManager state: disabled and muted when sound is off, enabled and unmuted
            // otherwise.
            foreach (AudioSource go in sounds)
            {
                if (!SoundManager.Instance.IsActiveAndEnabled())
                {
                    go.enabled = false;
                    go.mute = true;
                    
                }
                else
                {
                    go.enabled = true;
                    go.mute = false;
                }
            }

            if (threeDObject != null)
            {
                threeDObject.SetActive( true);
                if (rotDeft == 1 && threeDObject.transform.childCount != 0)
                {
                    threeDObject.transform.GetChild(0).localEulerAngles = new Vector3(0, -90f, 0);
                }
                else
                if (rotDeft == 0 && threeDObject.transform.childCount != 0)
                {
                    threeDObject.transform.GetChild(0).localEulerAngles = new Vector3(0, 90f, 0);
                }
            }

            if (rotatedObject != null)
            {
                rotatedObject.SetActive( true);
            }

            // FindGameObjectsWithTag returns only active objects, so this snapshot counts the
            // currently active objects tagged "found".
            maindata.current.jumlah_tag = GameObject.FindGameObjectsWithTag("found");

            // Releases assets no longer referenced. The returned operation is not awaited.
            Resources.UnloadUnusedAssets();


        }

        public Animator GetActionAnimator()
        {
            // Returns null until GetBoneAndModel has found a ModelController.
            return modelController != null ? modelController.GetComponent<Animator>() : null;
        }

        public TrackableBehaviour GetTrackableBehaviour()
        {
            return mTrackableBehaviour;
        }

        /// <summary>
        /// Caches components from the loaded prefab under threeDObject, inactive ones included. The
        /// ModelController supplies parentModel, model, bone, food target and cursor, and is
        /// published to maindata for VR mode. The animator comes from the bone for space (when a
        /// bone exists) and from the model for animals; other categories leave boneAnimator
        /// unchanged. It ends with ResetBoneAndModel.
        /// </summary>
        public void GetBoneAndModel()
        {
            if (threeDObject != null)
            {
                    characterScript = threeDObject.GetComponentInChildren<ThirdPersonCharacter>(true);
                    characterController = threeDObject.GetComponentInChildren<ThirdPersonUserControl>(true);
                
                rotationScript = threeDObject.GetComponentInChildren<Rottttt>(true);
                modelController = threeDObject.GetComponentInChildren<ModelController>(true);
                if (modelController != null)
                {
                    parentModel = modelController.transform.parent.gameObject;
                    maindata.vrmodeobj = gameObject;
                    maindata.vrmchild = parentModel;
                    model = modelController.model;
                    bone = modelController.bone;
                    targetFoodModel = modelController.foodTarget;

                    cursorTarget = modelController.cursorTarget;

                    if (Category.Equals("space") && bone != null)
                    {
                        boneAnimator = bone.GetComponent<Animator>();
                    }
                    else if (Category.Equals("animal"))
                    {
                        boneAnimator = model.GetComponent<Animator>();
                        FeedingAnim feedingAnim = parentModel.GetComponent<FeedingAnim>();
                        if (feedingAnim != null)
                        {
                            // Gives the animal's feeding component a reference back to this
                            // handler.
                            feedingAnim.SetTracker(this);
                        }
                    }
                }
            }
            // Runs even without a ModelController; ResetBoneAndModel does nothing unless both
            // model and bone are set.
            ResetBoneAndModel();
        }

        public ModelController GetModelController()
        {
            return modelController;
        }

        public void EnableRotation(bool isEnabled)
        {
            if (rotationScript != null)
                rotationScript.enabled = isEnabled;
        }

        public Animator GetAnimator ()
        {
            return boneAnimator;
        }

        public GameObject GetTarget ()
        {
            if (target != null)
            {
                return target;
            }
            return null;
        }

        /// <summary>
        /// Relies on characterScript having been found by GetBoneAndModel.
        /// </summary>
        public void StopMove()
        {
            characterScript.StopMove();
        }

        /// <summary>
        /// The bone is activated first so its Animator is active while it is reset. Speed is set to
        /// 0, the idle state plays from time 0, "open" is cleared, the animator is rebound, and
        /// speed goes back to 1. Then the model is shown and the bone hidden.
        /// </summary>
        public void ResetBoneAndModel()
        {
            if (model != null && bone != null)
            {
                if (boneAnimator != null)
                {
                    bone.SetActive(true);
                    boneAnimator.speed = 0f;
                    boneAnimator.Play("idle", 0, 0);
                    boneAnimator.SetBool("open", false);
                    boneAnimator.Rebind();
                    boneAnimator.speed = 1f;
                }
                model.SetActive(true);
                bone.SetActive(false);
            }
        }

        /// <summary>
        /// Yaws parentModel by rotDeft, then zeroes the tracker's own world position and rotation.
        /// </summary>
        public void ResetRotation()
        {
            if (parentModel != null)
            {
                if (rotDeft == 1)
                {
                    parentModel.transform.localRotation = Quaternion.Euler(new Vector3(0, -90f, 0));
                }
                else
                if (rotDeft == 0)
                {
                    parentModel.transform.localRotation = Quaternion.Euler(new Vector3(0, 90f, 0));
                }
            }

            transform.position = Vector3.zero;
            transform.eulerAngles = Vector3.zero;
        }

        /// <summary>
        /// Picks logo objects by the "location" preference and Category. The two branches differ
        /// only in the general-category logo: logotest for "russian", basiclogo otherwise. For jw,
        /// a known reseller shows its logo plus the legal logo unless noLogo is set, and an unknown
        /// reseller shows nothing.
        /// </summary>
        public void ShowLogo()
        {
            if (PlayerPrefs.GetString("location").Equals("russian")) //RUSSIAN
            {
                    if (Category.Equals("dino") || Category.Equals("space") || Category.Equals("animal") || Category.Equals("food"))
                    {
                        maindata.current.logotest.SetActive(true);
                    }
                    else
                    if (Category.Equals("jw"))
                    {
                        if (nama_reseller.Equals("ES") && !noLogo)
                        {
                            maindata.current.logo_reseller_ES.SetActive(true);
                            maindata.current.legallogo_jw.SetActive(true);
                        }
                        else
                        if (nama_reseller.Equals("FR") && !noLogo)
                        {
                            maindata.current.logo_reseller_FR.SetActive(true);
                            maindata.current.legallogo_jw.SetActive(true);
                        }
                        else
                        if (nama_reseller.Equals("care") && !noLogo)
                        {
                            maindata.current.logo_reseller_CR.SetActive(true);
                            maindata.current.legallogo_jw.SetActive(true);
                        }
                        else
                        if (nama_reseller.Equals("mellero") && !noLogo)
                        {
                            maindata.current.logo_reseller_PR.SetActive(true);
                            maindata.current.legallogo_jw.SetActive(true);
                        }
                        else
                        if (nama_reseller.Equals("NL") && !noLogo)
                        {
                            maindata.current.basiclogo_jw.SetActive(true);
                            maindata.current.legallogo_jw.SetActive(true);
                        }
                    }
                }
            else //GLOBAL (NON-RUSSIAN)
            {
                    if (Category.Equals("dino") || Category.Equals("space") || Category.Equals("animal") || Category.Equals("food"))
                    {
                        maindata.current.basiclogo.SetActive(true);
                    }
                    else
                    if (Category.Equals("jw"))
                    {
                        if (nama_reseller.Equals("ES") && !noLogo)
                        {
                            maindata.current.logo_reseller_ES.SetActive(true);
                            maindata.current.legallogo_jw.SetActive(true);
                        }
                        else
                        if (nama_reseller.Equals("FR") && !noLogo)
                        {
                            maindata.current.logo_reseller_FR.SetActive(true);
                            maindata.current.legallogo_jw.SetActive(true);
                        }
                        else
                        if (nama_reseller.Equals("care") && !noLogo)
                        {
                            maindata.current.logo_reseller_CR.SetActive(true);
                            maindata.current.legallogo_jw.SetActive(true);
                        }
                        else
                        if (nama_reseller.Equals("mellero") && !noLogo)
                        {
                            maindata.current.logo_reseller_PR.SetActive(true);
                            maindata.current.legallogo_jw.SetActive(true);
                        }
                        else
                        if (nama_reseller.Equals("NL") && !noLogo)
                        {
                            maindata.current.basiclogo_jw.SetActive(true);
                            maindata.current.legallogo_jw.SetActive(true);
                        }
                    }
                }
        }

        /// <summary>
        /// Mirror of ShowLogo. Most category tests read the global maindata.Category, the value set
        /// by the last PrepareAsset, while the animal test reads this instance's Category. noLogo
        /// is not checked.
        /// </summary>
        public void HideLogo()
        {

            if (PlayerPrefs.GetString("location").Equals("russian")) // RUSSIAN
            {
                    if (maindata.Category.Equals("dino") || maindata.Category.Equals("space") || Category.Equals("animal") || maindata.Category.Equals("food"))
                    {
                        maindata.current.logotest.SetActive(false);
                    }
                    else
                    if (maindata.Category.Equals("jw"))
                    {
                        if (nama_reseller.Equals("ES"))
                        {
                            maindata.current.logo_reseller_ES.SetActive(false);
                            maindata.current.legallogo_jw.SetActive(false);
                        }
                        else
                        if (nama_reseller.Equals("FR"))
                        {
                            maindata.current.logo_reseller_FR.SetActive(false);
                            maindata.current.legallogo_jw.SetActive(false);
                        }
                        else
                        if (nama_reseller.Equals("care"))
                        {
                            maindata.current.logo_reseller_CR.SetActive(false);
                            maindata.current.legallogo_jw.SetActive(false);
                        }
                        else
                        if (nama_reseller.Equals("mellero"))
                        {
                            maindata.current.logo_reseller_PR.SetActive(false);
                            maindata.current.legallogo_jw.SetActive(false);
                        }
                        else if (nama_reseller.Equals("NL"))
                        {
                            maindata.current.basiclogo_jw.SetActive(false);
                            maindata.current.legallogo_jw.SetActive(false);
                        }
                    
                }
                else
                if (maindata.Category.Equals("space"))
                {
                    maindata.current.logotest.SetActive(false);
                }

            }
            else // GLOBAL (NON-RUSSIAN)
            {
                    if (maindata.Category.Equals("dino") || maindata.Category.Equals("space") || Category.Equals("animal") || maindata.Category.Equals("food"))
                    {
                        maindata.current.basiclogo.SetActive(false);
                    }
                    else
                    if (maindata.Category.Equals("jw"))
                    {
                        if (nama_reseller.Equals("ES"))
                        {
                            maindata.current.logo_reseller_ES.SetActive(false);
                            maindata.current.legallogo_jw.SetActive(false);
                        }
                        else
                        if (nama_reseller.Equals("FR"))
                        {
                            maindata.current.logo_reseller_FR.SetActive(false);
                            maindata.current.legallogo_jw.SetActive(false);
                        }
                        else
                        if (nama_reseller.Equals("care"))
                        {
                            maindata.current.logo_reseller_CR.SetActive(false);
                            maindata.current.legallogo_jw.SetActive(false);
                        }
                        else
                        if (nama_reseller.Equals("mellero"))
                        {
                            maindata.current.logo_reseller_PR.SetActive(false);
                            maindata.current.legallogo_jw.SetActive(false);
                        }
                        else
                        {
                            maindata.current.basiclogo_jw.SetActive(false);
                            maindata.current.legallogo_jw.SetActive(false);
                        }
                    }
            }
        }

        /// <summary>
        /// "Lion" gives "Lion.wow4d"; the URL uses this name lowercased.
        /// </summary>
        public string GetFileName()
        {
            return MarkerName + ".wow4d";
        }

        /// <summary>
        /// A tmpnameFile of "Lion$222" gives "Lion$222.wow4d", the cached file name.
        /// </summary>
        public string GetOfflineFileName ()
        {
            return tmpnameFile + ".wow4d";
        }

        public void extendTracking()
        {
            // Both extended-tracking helpers need mTrackableBehaviour, which Start takes from this
            // object.
            UseExtendedTracking(mTrackableBehaviour.TrackableName, true);
        }

        public void nonactiveExtendTracking()
        {
            UseExtendedTracking(mTrackableBehaviour.TrackableName, false);
        }

        /// <summary>
        /// Registering links any triggerBtn in the model back to this handler and adds the handler
        /// to the scene controller's tracked list. It is called with true once a model is shown,
        /// and with false on every tracking loss.
        /// </summary>
        public void RegisterSelf(bool registered)
        {
            if (registered)
            {
                triggerBtn _trigger = threeDObject.GetComponentInChildren<triggerBtn>(true);
                if (_trigger != null)
                {
                    _trigger.SetTracker(this);
                }

                ARSceneController.Instance.AddTrackedObject(this);
            }
            else
            {
                ARSceneController.Instance.RemoveTrackedObject(this);
            }
        }

        /// <summary>
        /// Drive mode turns both character scripts on and the rotation script off, and the reverse.
        /// Both character components must have been found by GetBoneAndModel.
        /// </summary>
        public void EnableControl(bool enabled)
        {
            characterScript.enabled = enabled;
            characterController.enabled = enabled;
            EnableRotation(!enabled);
        }

        public bool IsInDriveMode()
        {
            if (characterScript.enabled && characterController.enabled)
            {
                return true;
            }
            return false;
        }

        public void ResetAssetLoader()
        {
            assetLoader = null;
        }

        /// <summary>
        /// Pop-in animation: scale goes from 0 to 1.5 in 0.5 s, then settles to 1 in 0.25 s, 0.75 s
        /// in total.
        /// </summary>
        public void SpawnModel ()
        {
            threeDObject.transform.localScale = Vector3.zero;
            Sequence s = DOTween.Sequence();
            s.Append(threeDObject.transform.DOScale(1.5f, .5f));
            s.Append(threeDObject.transform.DOScale(1f, .25f));
            s.Play();
        }

        //---------------------------------CORE-------------------------
        private void OnTrackingFound()
        {
            // Ignored while a bundle check is already running.
            if (isTrackerScanning)
            {
                return;
            }

            if (ARSceneController.Instance.finderMarker.activeSelf)
            {
                ARSceneController.Instance.finderMarker.SetActive(false);
            }

            // If no permission key is stored yet, the scene controller's permission prompt
            // receives this handler instead of the asset check starting.
            if (PlayerPrefs.HasKey("downloadPermission"))
            {
                PrepareAsset();
            }
            else
            {
                ARSceneController.Instance.ShowDownloadPermission(this);
            }
           
        }

        /// <summary>
        /// This code is for init models
        /// called when permission is granted
        /// </summary>
        public void PrepareAsset ()
        {
            if (PlayerPrefs.HasKey("downloadPermission"))
            {
                PlayerPrefs.SetInt("downloadPermission", 1);
            }
            // Nothing happens in CameraFeature or HoloMode, or when maindata.current is null.
            if (!maindata.curMode.Equals("CameraFeature")  && !maindata.curMode.Equals("HoloMode"))
            {
                if (maindata.current != null)
                {
                    status_lost = false;
                    isTrackerScanning = true;

                    // This reads the global reseller value, which is overwritten with this
                    // tracker's reseller only at the end of the method. A "demo" value shows the
                    // bundled model directly, with no download check.
                    if (!maindata.current.nama_reseller.Equals("demo"))
                    {
                        // A coroutine cannot be started on an inactive GameObject, so the check
                        // runs only when this one is active in the hierarchy.
                        if (gameObject.transform.gameObject.activeInHierarchy)
                            StartCoroutine(checkdownloadAssetBundleUnlocked());
                    }
                    else
                    {
                        threeDObject.SetActive(true);
                        isTrackerScanning = false;
                    }
                    // The model is tagged found before any asset has loaded.
                    threeDObject.tag = "found";

                    _objectInfo.CategoryObject = Category;

                    // Publishes the category globally and switches the Language category when it
                    // differs.
                    maindata.Category = Category;
                    CheckUICategory();

                    maindata.current.nama_reseller = nama_reseller;
                }
            }
        }

        /// <summary>
        /// Also called from Update when the language changes. The demo-style resellers only hide
        /// the model. For the others, the model is brought back under threeDObject, tagged lost,
        /// and all its renderers and colliders are disabled. Every path ends by unregistering from
        /// the scene controller.
        /// </summary>
        public void OnTrackingLost()
        {
            isTrackerScanning = false;
           
            if (nama_reseller.Equals("demo") || nama_reseller.Equals("pos1") || nama_reseller.Equals("pos2") || nama_reseller.Equals("ppos3"))
            {
                threeDObject.SetActive(false);
            }
            else
            {
                var sounds = GetComponentsInChildren<AudioSource>(true);

                //restore rotated object to threeDObject
                if (rotatedObject.transform.childCount > 0)
                {
                    // Rotate90 with false parents the rotated slot's child back into rotatedObject
                    // with that slot's pose. The block below then moves it into the first child.
                    Rotate90(rotatedObject.transform.GetChild(0).gameObject, false);
                }

                threeDObject.tag = "lost";
                status_lost = true;

                Resources.UnloadUnusedAssets();

                EnableRendererAndCollider(transform, false);
                threeDObject.SetActive(false);


                // With at least two children, the model in rotatedObject is moved under the first
                // child (threeDObject) and given zero local position and rotation. Its scale stays
                // as Rotate90 set it.
                if (transform.childCount >= 2)
                {
                    rotatedObject.SetActive(false);
                    if (rotatedObject.transform.childCount > 0)
                    {
                        rotatedObject.transform.GetChild(0).SetParent(transform.GetChild(0));
                        threeDObject.transform.GetChild(0).localPosition = Vector3.zero;
                        threeDObject.transform.GetChild(0).localEulerAngles = Vector3.zero;
                    }
                }
           
            }

            RegisterSelf(false);
        }
      

        /// <summary>
        /// Destroys the current first child of otherObject[1] and instantiates otherObject[2] into
        /// it with an identity local pose. The wait is 0.8 s, or 1.5 s if the tracker does not have
        /// exactly three children at the start. While it has exactly three, the coroutine waits
        /// frame by frame and then for the chosen time. Gravity is then switched on for the wall's
        /// rigidbodies only if a model exists and the tracker no longer has three children.
        /// </summary>
        IEnumerator carsAction()
        {
            if (otherObject[1].childCount != 0)
            {
                Destroy(otherObject[1].GetChild(0).gameObject);
            }

            float timewait = 0.8f;
            Transform wall;
            wall = Instantiate(otherObject[2]);
            wall.parent = otherObject[1];
            wall.transform.localPosition = Vector3.zero;
            wall.transform.localEulerAngles = Vector3.zero;
            wall.transform.localScale = new Vector3(1f, 1f, 1f);

            if (transform.childCount != 3) timewait = 1.5f;
            while (transform.childCount == 3)
            {
                yield return null;
            }

            yield return new WaitForSeconds(timewait);

            if (threeDObject.transform.childCount != 0)
            {
                if (transform.childCount != 3)
                {
                    Rigidbody[] rigs = wall.GetComponentsInChildren<Rigidbody>();
                    foreach (Rigidbody rig in rigs)
                    {
                        rig.useGravity = true;
                    }
                }
            }
        }

        /// <summary>
        /// ujicoba becomes true when this tracker is already in the global marker-rotate list.
        /// </summary>
        IEnumerator checkdownloadAssetBundleUnlocked()
        {
            //This script checks the list for marker rotate
            bool ujicoba = false;
            foreach (Transform t in maindata.current.listMarkerRotate)
            {
                if (t == transform)
                {
                    ujicoba = true;
                }
            }

            if (!ujicoba)
            {
                // Each ObjectRotate-tagged descendant is added, and this marker is added once per
                // such descendant, so one marker can appear several times.
                Transform[] semua = GetComponentsInChildren<Transform>(true);

                foreach (Transform g in semua)
                {
                    if (g.CompareTag("ObjectRotate"))
                    {
                        maindata.current.listObjectRotate.Add(g);
                        maindata.current.listMarkerRotate.Add(transform);
                    }
                }
            }


            // The base storage URL depends on the "benua" preference. Only the three values tested
            // set path; any other leaves it unchanged.
            if (PlayerPrefs.GetString("benua").Equals("eropa"))//eropa
            {
                path = "https://www.googleapis.com/storage/v1/b/wow4d/o/wow4d_v3"; // set base url
            }

            if (PlayerPrefs.GetString("benua").Equals("asia"))//asia
            {
                path = "https://www.googleapis.com/storage/v1/b/wow4d-asia/o/wow4d_v3"; // set base url
            }

            if (PlayerPrefs.GetString("benua").Equals("usa"))//states
            {
                path = "https://www.googleapis.com/storage/v1/b/wow4d-static/o/wow4d_v3"; // set base url
            }

            // Cache directory per platform: iOS and Android use persistent data, the macOS player
            // and the Windows editor use StreamingAssets, and anything else uses
            // WOWConfig.GetOfflinePath.
            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                AssethPath = Application.persistentDataPath + "/Resources/"; // path to offline storage Ios
            }
            else
                if (Application.platform == RuntimePlatform.Android)
            {
                AssethPath = Application.persistentDataPath + "/Resources/"; // path to offline storage android
            }
            else
                    if (Application.platform == RuntimePlatform.OSXPlayer)
            {
                AssethPath = Application.dataPath + "/Data/StreamingAssets/Resources/";
            }
            else
                    if (Application.platform == RuntimePlatform.WindowsEditor)
            {
                AssethPath = Application.dataPath + "/StreamingAssets/Resources/";
            }
            else
            {
                AssethPath = WOWConfig.GetOfflinePath();
            }

            if (!Directory.Exists(AssethPath))
            {
                // CreateDirectory also creates any missing parent directories.
                Directory.CreateDirectory(AssethPath);
            }

            // Two short waits, 0.225 s in total, come before the metadata request.
            yield return new WaitForSeconds(0.1f);
            tmpnameFile = string.Empty;
            
            yield return new WaitForSeconds(0.125f);
            string FileName = GetFileName();//Mariposa.wow4d
            // The bundle path is URL-escaped so that it and the lowercased file name form one
            // encoded object name, e.g. "lion.wow4d" at the end.
            Tmpath = path + WWW.EscapeURL(WOWConfig.GetAssetBundlePath()) + FileName.ToLower(); // URL to the asset bundle metadata in storage

            WWWTmpath = new WWW(Tmpath + "?key=YOUR_API_KEY");

            // Yielding a WWW waits for it to finish; the loop also guarantees isDone before the
            // result is read.
            while (!WWWTmpath.isDone) //download metadata of 3d object
            {
                yield return WWWTmpath;
            }

            // The '$' keeps other markers that start with this name, and this marker's VR bundle, out.
            string match = MarkerName + "$*.wow4d";

            //GET all local file names
            string[] dirs = Directory.GetFiles(AssethPath, match);

            // Becomes true when no bundle name can be found, either from the remote generation or
            // from the cache.
            bool none = false;

            if (string.IsNullOrEmpty(WWWTmpath.error))
            {
                // A successful request is parsed into DataMap. With a non-empty generation, every
                // cached file whose '$' suffix differs is deleted with its .meta file, and the
                // remote name is used.
                DataMap = JsonUtility.FromJson<SerialisedMap>(WWWTmpath.text);

                if (!DataMap.generation.Equals(string.Empty)) // if DataMap returns a generation
                {
                    if (dirs.Length > 0)// if local dir has content
                    {
                        for (int j = 0; j < dirs.Length; j++)//for different local files to check against generation {delete false files in local DIR} else do nothing
                        {
                            string[] tarr = dirs[j].Split('$');

                            // Example: a cached "Lion$111.wow4d" against remote generation "222"
                            // gives tmp "111". That file is deleted and tmpnameFile becomes
                            // "Lion$222".
                            tmp = tarr[1].Replace(".wow4d", string.Empty);

                            if (!tmp.Equals(DataMap.generation))
                            {
                                string lklk = Path.GetFileName(dirs[j]);

                                File.Delete(AssethPath + lklk);
                                lklk += ".meta";
                                File.Delete(AssethPath + lklk);

                                Resources.UnloadUnusedAssets();
                            }
                        }
                    }
                    tmpnameFile = MarkerName + "$" + DataMap.generation;

                }
                else
                {
                    // With no remote generation, the first cached match is used; if there is none,
                    // the load fails.
                    if (dirs.Length > 0)
                    {
                        tmpnameFile = Path.GetFileName(dirs[0]).Replace(".wow4d", string.Empty);
                    }
                    else
                    {
                        none = true;
                    }
                }
            }
            else
            {
                // The metadata request failed, so the first cached match is used for offline work;
                // if there is none, the load fails.
                if (dirs.Length > 0)
                {
                    tmpnameFile = Path.GetFileName(dirs[0]).Replace(".wow4d", string.Empty);
                }
                else
                {
                    none = true;
                }
            }

            if (!none)
            {
                // No model yet and a marker not already registered: create a loader.
                if (threeDObject.transform.childCount == 0 && transform.childCount != 3 && !ujicoba)
                {
                    CreateAssetLoader(tmpnameFile);
                }
                else
                if (threeDObject.transform.childCount == 0 && transform.childCount != 3 && ujicoba)
                {
                    ujicoba = false;
                    if (threeDObject.transform.childCount > 0)
                    {
                        Transform[] semua = threeDObject.GetComponentsInChildren<Transform>(true);

                        foreach (Transform g in semua)
                        {
                            if (g.CompareTag("ObjectRotate"))
                            {
                                maindata.current.listObjectRotate.Remove(g);
                                maindata.current.listMarkerRotate.Remove(transform);
                            }
                        }

                        threeDObject.transform.GetChild(0).gameObject.SetActive(false);
                        Destroy(threeDObject.transform.GetChild(0).gameObject);
                    }
                    CreateAssetLoader(tmpnameFile);
                }
                else
                if (!isInfoUpdated)
                {
                        CreateAssetLoader(tmpnameFile);
                }
                else
                {
                    // A current model exists: show it, collect its components, finish scanning,
                    // register and animate it in.
                    ShowPrefab();
                    GetBoneAndModel();

                    isTrackerScanning = false;
                    RegisterSelf(true);

                    SpawnModel();
                }

            }
            else
            {
                // Nothing can be loaded, so a failure notice is shown. Clearing the scan flag lets
                // the next detection retry.
                NotificationPanelController.Instance.ShowNotification(WOWEnums.NotificationType.FAILED, NotificationPanelController.Instance.HideNotification, null, false);
                isTrackerScanning = false;
            }
        }

        /// <summary>
        /// The loader name gets a "3d_" prefix, e.g. "3d_Lion$222". With an existing reference, the
        /// loader is looked up under this tracker and its renderers and colliders are re-enabled.
        /// Otherwise a new loader is instantiated next to threeDObject, given posObject, and
        /// prepared with this handler. Cylinder trackers get an offset and a rotated pose; others
        /// get an identity pose.
        /// </summary>
        private void CreateAssetLoader(string loaderName)
        {
            loaderName = "3d_" + loaderName;

            if (assetLoader != null)
            {
                assetLoader = transform.Find(loaderName);
                EnableRendererAndCollider(assetLoader, true);
            }
            else
            {
                assetLoader = Instantiate(maindata.current.assetBundleLoader);
                assetLoader.name = loaderName;
                assetLoader.SetParent(threeDObject.transform.parent);
                assetLoader.GetComponent<download_asset>().posObject = posObject;
                assetLoader.GetComponent<download_asset>().PrepareLoader(this);
            }

            //adjust rotation by model assets
            if (rotatedObject.transform.name.Contains("cylinder"))
            {
                assetLoader.localPosition = new Vector3(0.5f, 0.5f, 0);
                assetLoader.localEulerAngles = new Vector3(270, 270, 0);
                assetLoader.localScale = new Vector3(1f, 1f, 1f);
            }
            else
            {
                assetLoader.localPosition = Vector3.zero;
                assetLoader.localEulerAngles = Vector3.zero;
                assetLoader.localScale = new Vector3(1f, 1f, 1f);
            }
        }

        private void CheckUICategory()
        {
            // Switches the Language category only when it differs.
            if (!Language.Instance.GetCategory().Equals(Category))
            {
                Language.Instance.ChangeCategory(Category);
            }
        }

        private void FinishDownloadCallback ()
        {
        }

        /// <summary>
        /// Stops the download and hides any current notice before showing the failure notice.
        /// </summary>
        private void CancelDownloadCallback ()
        {
            Language.Instance.StopDownload();
            NotificationPanelController.Instance.HideNotification();
            NotificationPanelController.Instance.ShowNotification(WOWEnums.NotificationType.FAILED, NotificationPanelController.Instance.HideNotification, null, false);
        }

        /// <summary>
        /// Bone and model are shown exclusively; each is skipped when null.
        /// </summary>
        private void ShowBone(bool isShow)
        {
            if (bone != null)
            {
                bone.SetActive(isShow);
            }
            if (model != null)
            {
                model.SetActive(!isShow);
            }
        }

        /// <summary>
        /// Waits frame by frame until layer 0 reports the "idle" state, or the animator becomes
        /// inactive. Then the bone is hidden and the model regrows from the zero scale set in
        /// ShowSkeletal to 1 over one second.
        /// </summary>
        private IEnumerator ClosePlanet()
        {
            if (bone != null && model != null && boneAnimator != null)
            {
                if (boneAnimator.isActiveAndEnabled)
                {
                    while (boneAnimator.isActiveAndEnabled)
                    {
                        yield return null;
                        AnimatorStateInfo stateInfo = boneAnimator.GetCurrentAnimatorStateInfo(0);
                        if (stateInfo.IsName("idle"))
                            break;
                    }
                }

                ShowBone(false);
                model.transform.DOScale(1f, 1f);
            }
        }

        /// <summary>
        /// The animator's "open" bool drives opening. Closing clears it and leaves the rest to
        /// ClosePlanet.
        /// </summary>
        private void OpenPlanet(bool isOpen)
        {
            if (bone != null && model != null && boneAnimator != null)
            {
                if (isOpen)
                {
                    ShowBone(true);
                    boneAnimator.SetBool("open", true);
                }
                else
                {
                    boneAnimator.SetBool("open", false);
                    StartCoroutine(ClosePlanet());
                }
            }
        }
        
        /// <summary>
        /// The parameter hides the component's own transform, so this acts on the transform passed
        /// in, inactive descendants included.
        /// </summary>
        private void EnableRendererAndCollider (Transform transform, bool enabled)
        {
            Renderer[] rendererComponents = transform.GetComponentsInChildren<Renderer>(true);
            Collider[] colliderComponents = transform.GetComponentsInChildren<Collider>(true);

            // Enable rendering:
            foreach (Renderer component in rendererComponents)
            {
                component.enabled = enabled;
            }

            // Enable colliders:
            foreach (Collider component in colliderComponents)
            {
                component.enabled = enabled;
            }
        }

        void Awake()
        {
            // A scene object named "infoObjectPanel" with an InsertInfoPanel is required here.
            infoPanel = GameObject.Find("infoObjectPanel").GetComponent<InsertInfoPanel>();
            // The slot references are assigned only when the tracker has at least two children.
            if (transform.childCount >= 2)
            {
                threeDObject = transform.GetChild(0).gameObject;
                rotatedObject = transform.GetChild(1).gameObject;
            }
            maindata.noLogo = noLogo;
        }

        /// <summary>
        /// Registers for tracking events, snapshots the current language, and reads whether this
        /// product's info is current.
        /// </summary>
        void Start()
        {
            activemenufav = GameObject.Find("panggilmenu").GetComponent<active_menu_fav>();

            mTrackableBehaviour = GetComponent<TrackableBehaviour>();

            if (mTrackableBehaviour)
            {
                mTrackableBehaviour.RegisterTrackableEventHandler(this);
            }

            currentLanguage = Language.Instance.GetLanguage();
            isTrackerScanning = false;
            isInfoUpdated = Language.Instance.IsInfoUpdated(productName, Category);
        }

        /// <summary>
        /// While found, a language change clears isInfoUpdated and, if no check is running, runs
        /// lost then found. The check then reloads the model because the info is stale. Animal
        /// trackers also recheck feeding every frame. While not found, an active model is hidden
        /// and tagged lost once.
        /// </summary>
        void Update()
        {
            if (currentStatus == TrackableBehaviour.Status.DETECTED ||
                    currentStatus == TrackableBehaviour.Status.TRACKED)
            {
                if (!currentLanguage.Equals(Language.Instance.GetLanguage()))
                {
                    currentLanguage = Language.Instance.GetLanguage();
                    isInfoUpdated = false;

                    if (!isTrackerScanning)
                    {
                        OnTrackingLost();
                        OnTrackingFound();
                    }
                }

                //Check if food is available to feed
                if (Category.Equals("animal"))
                {
                    CheckFeeding();
                }
            }
            else
            {
                if (transform.childCount > 0 && threeDObject.activeSelf)
                {
                    threeDObject.SetActive(false);
                    threeDObject.tag = "lost";
                }
            }
        }
    }
}
