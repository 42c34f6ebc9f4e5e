/*
 * Loads one tracker's 3D model. It fetches or reuses an asset bundle and three info images, starts
 * a language check, shows a combined percentage, then instantiates the model and destroys itself.
 * PrepareLoader must run first: it picks the JW or default text and circle, resolves paths through
 * WOWConfig, and starts only the downloads whose files are missing. Update sums the prefab share
 * (up to 40), image share (up to 50) and language share (up to 10); one second after the total
 * reaches 100, ShowAsset opens the bundle and PreparePrefab places the model and updates the
 * tracker. A failed request or an elapsed timeout goes to OfflineMode, which clears the download
 * flags and destroys the loader.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine.UI;
using Vuforia;

public class download_asset : MonoBehaviour
{
	public bool downloading;
	public bool downloading_img;
	/// <summary>
	/// Static, so it keeps the last bundle download progress, from 0 to 1, across loader instances.
	/// </summary>
	public static float loader_dw_asset = 0;
	public static float loader_dw_img= 0;
	[HideInInspector] public int posObject;

	/// <summary>
	/// One request per image, filled by DownloadImage; Update reads their progress while
	/// downloading_img is set.
	/// </summary>
	WWW[] www_comparison = new WWW[3];
	/// <summary>
	/// Suffixes used in JW and dino image names; the other categories number their images 1 to 3
	/// instead.
	/// </summary>
	string[] nama_img = new string [] {"location", "pose", "comparison"}; 

	[SerializeField] private TextMesh percentageText;
	[SerializeField] private TextMesh percentageTextJW;
	[SerializeField] private GameObject loadingCircle;
	[SerializeField] private GameObject loadingCircleJW;
	[SerializeField] private Text distatusText;
	/// <summary>
	/// Number of dots ShowLoadingDots returns, cycling from 1 to 3.
	/// </summary>
	private int loadingDot = 1;

	private maindata MD;

	private DefaultTrackableEventHandlerWear4D tracker;
	private TextMesh textt;

	private AudioSource[] au;
	private WWW loadAssetWWW;
	private const float LOADING_LANGUATE_TIME_DELAY = 20f;

	private float timeCount;
	private float loadingLanguageTimeCounter;
	/// <summary>
	/// Percentage shares: the prefab gives at most 40, the images 50 and the language check 10, so
	/// the total reaches 100 only when all three are full.
	/// </summary>
	private float progressPrefab;
	private float progressImage;
	private float progressLanguage;
	private bool languageFinishDownload;
	private bool isLanguageOffline;
	private bool isPrepared;
	private bool isShowAsset;
	private string fileName;
	private string prefabFileName;
	private string offlineFileName;
	private float loadingTime;

	public static string GetDownloadURL(string fileName)
	{
		// Prefixes the file name with a storage bucket and the WOWConfig bundle path. Only jw
		// varies: the saved "benua" preference selects one of three buckets, and any other value
		// leaves the URL empty. Every other listed category uses the same bucket, and an unlisted
		// category also returns an empty string. The category is read from the static
		// maindata.Category, which DownloadAsset sets from the tracker just before calling.
		string url = string.Empty;
		if(maindata.Category.Equals("jw"))
		{
			if (PlayerPrefs.GetString ("benua").Equals ("eropa")) {
				url = "https://storage.googleapis.com/wow4d/wow4d_v3" + WOWConfig.GetAssetBundlePath () + fileName;
			} else if (PlayerPrefs.GetString ("benua").Equals ("asia")) {
				url = "https://storage.googleapis.com/wow4d-asia/wow4d_v3" + WOWConfig.GetAssetBundlePath () + fileName;
			} else if (PlayerPrefs.GetString ("benua").Equals ("usa")) {
				url = "https://storage.googleapis.com/wow4d-static/wow4d_v3" + WOWConfig.GetAssetBundlePath () + fileName;
			}
		}
		else if(maindata.Category.Equals("space"))
		{
			url = "https://storage.googleapis.com/wow4d-static/wow4d_v3" + WOWConfig.GetAssetBundlePath() + fileName;		
		}
		else if(maindata.Category.Equals("animal"))
		{
			url = "https://storage.googleapis.com/wow4d-static/wow4d_v3" + WOWConfig.GetAssetBundlePath() + fileName;
		}
		else if(maindata.Category.Equals("food"))
		{
			url = "https://storage.googleapis.com/wow4d-static/wow4d_v3" + WOWConfig.GetAssetBundlePath() + fileName;
		}
		else if(maindata.Category.Equals("dino"))
		{
			url = "https://storage.googleapis.com/wow4d-static/wow4d_v3" + WOWConfig.GetAssetBundlePath() + fileName;
		}
		return url;
	}

	public void PrepareLoader(DefaultTrackableEventHandlerWear4D tracker)
	{
		isPrepared = false;
		this.tracker = tracker;
		timeCount = 0f;
		loadingLanguageTimeCounter = 0f;
		// JW trackers show the red JW percentage text and JW circle; every other category shows
		// the yellow default pair.
		if (this.tracker.Category.Equals ("jw")) {
			textt = percentageTextJW;
			textt.color = Color.red;
			loadingCircleJW.SetActive (true);
			loadingCircle.SetActive (false);
			this.percentageTextJW.gameObject.SetActive (true);
			this.percentageText.gameObject.SetActive (false);
		} else {
			textt = percentageText;	
			textt.color = Color.yellow;
			loadingCircle.SetActive (true);
			loadingCircleJW.SetActive (false);
			this.percentageTextJW.gameObject.SetActive (false);
			this.percentageText.gameObject.SetActive (true);
		}
		// fileName is what gets downloaded, prefabFileName is where a downloaded bundle is
		// written, and offlineFileName is the path ShowAsset loads from.
		fileName =  tracker.GetFileName();
		offlineFileName = WOWConfig.GetOfflinePath() + tracker.GetOfflineFileName();
		prefabFileName = WOWConfig.GetThumbTexPath() + tracker.GetOfflineFileName();

		// With the bundle file present, the prefab share jumps straight to its full 40 and only
		// the images are checked; when all three of the category's images exist, the image share
		// is set to its full 50 with no request.
		if (File.Exists (prefabFileName)) {
			if (maindata.Category.Equals ("jw")) {
				if (File.Exists (WOWConfig.GetThumbTexPath () + this.tracker.productName + "-location-jw.jpg") && File.Exists (WOWConfig.GetThumbTexPath () + this.tracker.productName + "-pose-jw.jpg") && File.Exists (WOWConfig.GetThumbTexPath () + this.tracker.productName + "-comparison-jw.jpg")) {
						progressImage = 50f;
				} else {
					StartCoroutine (DownloadImage ());
				}
			} else if (maindata.Category.Equals ("dino")) {
				// Dino images use the location, pose and comparison suffixes without "-jw"; space,
				// animal and food look for productName_1 to _3.
				if (File.Exists (WOWConfig.GetThumbTexPath () + this.tracker.productName + "-location.jpg") && File.Exists (WOWConfig.GetThumbTexPath () + this.tracker.productName + "-pose.jpg") && File.Exists (WOWConfig.GetThumbTexPath () + this.tracker.productName + "-comparison.jpg")) {
						progressImage = 50f;
				} else {
					StartCoroutine (DownloadImage ());
				}
			}
			else if (maindata.Category.Equals ("space")) {
				if (File.Exists (WOWConfig.GetThumbTexPath () + this.tracker.productName + "_1.jpg") && File.Exists (WOWConfig.GetThumbTexPath () + this.tracker.productName + "_2.jpg") && File.Exists (WOWConfig.GetThumbTexPath () + this.tracker.productName + "_3.jpg")) {
						progressImage = 50f;
				} else {
					StartCoroutine (DownloadImage ());
				}
			}
			else if (maindata.Category.Equals ("animal")) {
				if (File.Exists (WOWConfig.GetThumbTexPath () + this.tracker.productName + "_1.jpg") && File.Exists (WOWConfig.GetThumbTexPath () + this.tracker.productName + "_2.jpg") && File.Exists (WOWConfig.GetThumbTexPath () + this.tracker.productName + "_3.jpg")) {
						progressImage = 50f;
				} else {
					StartCoroutine (DownloadImage ());
				}
			}
			else if (maindata.Category.Equals ("food")) {
				if (File.Exists (WOWConfig.GetThumbTexPath () + this.tracker.productName + "_1.jpg") && File.Exists (WOWConfig.GetThumbTexPath () + this.tracker.productName + "_2.jpg") && File.Exists (WOWConfig.GetThumbTexPath () + this.tracker.productName + "_3.jpg")) {
						progressImage = 50f;
				} else {
					StartCoroutine (DownloadImage ());
				}
			}
				
			progressPrefab = 40f;
		} else {
			// Without the bundle file, DownloadAsset fetches it and then starts DownloadImage
			// itself.
			StartCoroutine (DownloadAsset());
		}
		// The flag is cleared before the check starts; the callback's result sets it, and Update
		// then fills the language share.
		languageFinishDownload = false;
		StartCoroutine(Language.Instance.CheckInfoUpdate(tracker.productName, tracker.Category,
			(result) =>
			{
				languageFinishDownload = result;
			}));
			isPrepared = true;
	}


	void Awake () {
	
	}

	void Start () {

	}

	private void LanguageOffline()
	{
		// Marks the language share full and the tracker's info as updated without waiting for the
		// check.
		progressLanguage = 10f;
		isLanguageOffline = true;
		tracker.isInfoUpdated = true;
	}

	private void OfflineMode()
	{
		// Reached from a failed response or from an Invoke timer in either download coroutine. The
		// notification appears only while the tracker is found. Clearing both flags stops Update
		// from reading progress, and the loader is then destroyed.
		CancelInvoke("OfflineMode");
		if (tracker.IsTrackerStateFound())
		{
			NotificationPanelController.Instance.ShowNotification(
				WOWEnums.NotificationType.NETWORK_FAILED,
				NotificationPanelController.Instance.HideNotification,
				null);
		}
		downloading = false;
		downloading_img = false;

		DestroyLoadingCircle();
	}

	IEnumerator DownloadAsset()
	{
		// Set first so GetDownloadURL chooses the bucket for this tracker's category.
		maindata.Category = tracker.Category;

		if(!File.Exists(WOWConfig.GetThumbTexPath() + fileName))
		{			
			if (tracker.Category.Equals ("jw")) {
				this.percentageTextJW.gameObject.SetActive (true);
				loadingCircleJW.SetActive (true);
			} else {
				this.percentageText.gameObject.SetActive (true);
				loadingCircle.SetActive (true);
			}
			downloading = true;

			// The URL uses the lowercased file name.
			string downloadUrl = GetDownloadURL(fileName.ToLower());
			loadAssetWWW = new WWW (downloadUrl);
			// This is a 120-second watchdog: if the request has not returned by then, OfflineMode
			// runs and destroys the loader. The IsInvoking check keeps a second timer from being
			// queued.
			if (!IsInvoking ("OfflineMode")) {
				Invoke ("OfflineMode", 120f);
			}
			yield return loadAssetWWW;

			// Cancelled once the request returns, so the watchdog cannot fire after a finished
			// download.
			CancelInvoke("OfflineMode");	
			downloading = false;

			// A good response has no error, a finished state and at least 10 bytes; anything
			// smaller counts as a failure.
			if (string.IsNullOrEmpty (loadAssetWWW.error) && loadAssetWWW.isDone && loadAssetWWW.bytesDownloaded >= 10) 
			{	
				try
				{
					// A write failure only shows a notification; the flow still goes on to the
					// images.
					File.WriteAllBytes(prefabFileName, loadAssetWWW.bytes);
				}
				catch (IOException ex)
				{
					Debug.Log(ex);
					NotificationPanelController.Instance.ShowNotification(
						WOWEnums.NotificationType.FAILED,
						NotificationPanelController.Instance.HideNotification,
						null);
				}
				// Releases assets that are no longer referenced before the image downloads start.
				Resources.UnloadUnusedAssets ();
				StartCoroutine(DownloadImage());
			} else 
			{
				OfflineMode();
			}
		}
		else
		{
			StartCoroutine (DownloadImage());
		}
	}

	IEnumerator DownloadImage()
	{
		// Requests the three images one after another and picks each URL by category. JW and dino,
		// and any unmatched category, use the name suffixes; space, animal and food use the
		// numbers 1 to 3; Solar_System uses "Sun_" in place of its name. For an animal product
		// named X, index 0 requests X_1.jpg. Each reply is saved under the thumbnail path with the
		// file name it was requested as.
		downloading_img = true;

		for (int i = 0; i < nama_img.Length; i++) {

			if (tracker.Category.Equals ("jw")) {
				www_comparison [i] = new WWW ("https://www.content-host.example/development/raltelin/assets/wow4dinfo/jw/" + tracker.productName + "-" + nama_img [i] + "-jw.jpg");
			} else if (tracker.Category.Equals ("space")) {
				int j = i + 1;
				if(tracker.productName.Equals("Solar_System"))
				{
					www_comparison [i] = new WWW ("https://www.content-host.example/development/raltelin/assets/wowspace/Sun_" + j + ".jpg");
				}
				else
				{	
					www_comparison [i] = new WWW ("https://www.content-host.example/development/raltelin/assets/wowspace/" + tracker.productName + "_" + j + ".jpg");
				}
			} else if (tracker.Category.Equals ("animal")) {
				int j = i + 1;
				www_comparison [i] = new WWW ("https://developer.content-host.example/assets/wowanimal/" + tracker.productName + "_" + j + ".jpg"); 
			} else if (tracker.Category.Equals ("food")) {
				int j = i + 1;
				www_comparison [i] = new WWW ("https://developer.content-host.example/assets/wowfood/" + tracker.productName + "_" + j + ".jpg"); 
			} else {
				www_comparison [i] = new WWW ("https://www.content-host.example/development/raltelin/assets/wow4dinfo/dino/" + tracker.productName + "-" + nama_img [i] + ".jpg"); 
			}

			// Each image gets its own 10-second watchdog, cancelled as soon as its request
			// returns.
			if (!IsInvoking ("OfflineMode")) {
				Invoke ("OfflineMode", 10f);
			}
			yield return www_comparison [i];
			CancelInvoke ("OfflineMode");

			
			// In this method an image already on disk is never overwritten; only a missing file is
			// written.
			if (www_comparison [i].error == null) {	

				try {
					if (tracker.Category.Equals ("jw")) {
						if (!File.Exists (WOWConfig.GetThumbTexPath () + tracker.productName + "-" + nama_img [i] + "-jw.jpg")) {
							File.WriteAllBytes (WOWConfig.GetThumbTexPath () + tracker.productName + "-" + nama_img [i] + "-jw.jpg", www_comparison [i].bytes);
						}
					} else if (tracker.Category.Equals ("space")) {
						int j = i + 1;
						if(tracker.productName.Equals("Solar_System"))
						{
							if (!File.Exists (WOWConfig.GetThumbTexPath () + "Sun_" + j + ".jpg")) {
								File.WriteAllBytes (WOWConfig.GetThumbTexPath () + "Sun_" + j + ".jpg", www_comparison [i].bytes);
							}
						} else {
							if (!File.Exists (WOWConfig.GetThumbTexPath () + tracker.productName + "_" + j + ".jpg")) {
								File.WriteAllBytes (WOWConfig.GetThumbTexPath () + tracker.productName + "_" + j + ".jpg", www_comparison [i].bytes);
							}
						}
					} 
					else if (tracker.Category.Equals ("animal")) {
						int j = i + 1;						
						if (!File.Exists (WOWConfig.GetThumbTexPath () + tracker.productName + "_" + j + ".jpg")) {
							File.WriteAllBytes (WOWConfig.GetThumbTexPath () + tracker.productName + "_" + j + ".jpg", www_comparison [i].bytes);
						}
					}
					else if (tracker.Category.Equals ("food")) {
						int j = i + 1;											
						if (!File.Exists (WOWConfig.GetThumbTexPath () + tracker.productName + "_" + j + ".jpg")) {
							File.WriteAllBytes (WOWConfig.GetThumbTexPath () + tracker.productName + "_" + j + ".jpg", www_comparison [i].bytes);
						}
					}
					else {
						if (!File.Exists (WOWConfig.GetThumbTexPath () + tracker.productName + "-" + nama_img [i] + ".jpg")) {
							File.WriteAllBytes (WOWConfig.GetThumbTexPath () + tracker.productName + "-" + nama_img [i] + ".jpg", www_comparison [i].bytes);
						}
					}
				}
				catch (IOException ex)
				{
					Debug.Log(ex);
					NotificationPanelController.Instance.ShowNotification(
						WOWEnums.NotificationType.FAILED,
						NotificationPanelController.Instance.HideNotification,
						null);
				}
			}
			else {
				// A failed image ends the load through OfflineMode.
				OfflineMode();
			}
		}
	}

	void Update()
	{
		if(downloading)
		{
			// Bundle progress from 0 to 1 maps onto the 40-point share, so a half-finished
			// download gives 20.
			loader_dw_asset = loadAssetWWW.progress;
			progressPrefab = loader_dw_asset * 40f;
		}

		if(downloading_img)
		{
			// Each image adds a third of 50 scaled by its progress: one finished image plus one at
			// 0.6 gives 16.67 + 10 ≈ 26.67.
			float progressImage1 = 0f;
			float progressImage2 = 0f;
			float progressImage3 = 0f;

			if(www_comparison[0] != null)
			{
				progressImage1 = (www_comparison [0].progress / 3f) * 50f;
			}
			if(www_comparison[1] != null)
			{
				progressImage2 = (www_comparison [1].progress / 3f) * 50f;
			}
			if(www_comparison[2] != null)
			{
				progressImage3 = (www_comparison [2].progress / 3f) * 50f;
			}

			progressImage = progressImage1 + progressImage2 + progressImage3;
		}

		if(languageFinishDownload)
		{
			progressLanguage = 10f;
		}
		else
		{
			// Without a finished check, the language share creeps up 0.5 per second and stops at
			// 9, which it reaches after 18 seconds. Only a finished check, or LanguageOffline,
			// brings the share to 10 and the total to 100.
			if (progressLanguage < 9) {
				loadingLanguageTimeCounter += Time.deltaTime;
				if (loadingLanguageTimeCounter >= 1f) {
					progressLanguage += 0.5f;
					loadingLanguageTimeCounter = 0f;
				}
			}
		}

		float totalPercentage = (progressPrefab + progressImage + progressLanguage);
		// The total must stay at 100 for a full second before ShowAsset starts; ShowAsset sets
		// isShowAsset at once, so it is started only once.
		if(totalPercentage >= 100f && !this.isShowAsset)
		{
			timeCount += 1f * Time.deltaTime;
			if (timeCount >= 1f) {
				StartCoroutine (ShowAsset ());
				timeCount = 0f;
			}
		}
		else
		{
			// Before the asset shows the counter stays at zero, so the wait at 100 is a full second.
			timeCount = isShowAsset ? timeCount + Time.deltaTime : 0f;
			// Below 100 the label shows the rounded percentage, so 87.6 becomes "88%". Once the
			// asset is showing, another second at 100 switches the label to animated dots.
			textt.text = totalPercentage >= 100f && isShowAsset && timeCount >= 1f ? ShowLoadingDots() : totalPercentage.ToString("N0") + "%";
		}
	}
		
	string ShowLoadingDots()
	{
		// Returns one to three dots, advancing one step each second and wrapping from 3 back to 1.
		string dot = "...";
		loadingTime += Time.deltaTime;
		if(loadingTime >= 1f)
		{
			loadingTime = 0f;
			loadingDot++;
			if(loadingDot > 3) loadingDot = 1;
		}
		dot = dot.Substring(0, (loadingDot));
		return dot;
	}

	public IEnumerator ShowAsset()
	{		
		// Opens the bundle from offlineFileName when that file exists. Otherwise it reuses an
		// already loaded bundle whose main asset name matches the tracker's object name. When
		// neither gives a bundle, PreparePrefab does not run and this path ends here.
		isShowAsset = true;
		AssetBundle bundle = null;
		if(File.Exists(offlineFileName))
		{
			AssetBundleCreateRequest bundleLoadRequest = AssetBundle.LoadFromFileAsync(offlineFileName);
			yield return bundleLoadRequest;
			bundle = bundleLoadRequest.assetBundle;
		}
		else
		{
			foreach(AssetBundle ab in AssetBundle.GetAllLoadedAssetBundles())
			{
				if(ab.mainAsset.name.Equals(this.tracker.name))
				{
					bundle = ab;
					break;
				}
			}
		}
		if(bundle != null)
		{
			StartCoroutine (PreparePrefab(bundle));
		}
	}

	IEnumerator PreparePrefab(AssetBundle bundle)
	{
		// The prefab check waits one frame after ShowPrefab.
		tracker.ShowPrefab();
		yield return null;
		
		// A new model is instantiated only when the tracker has no prefab yet and its 3D object is
		// active.
		if(!tracker.IsPrefabAvailable())
		{	
			if(tracker.threeDObject.activeSelf)
			{
				tracker.threeDObject.SetActive(false);
				string assetName = string.Empty;

				// The first asset path containing the lowercased marker name is the one loaded as
				// a GameObject.
				foreach(string asset in bundle.GetAllAssetNames())
				{
					if(asset.Contains(tracker.MarkerName.ToLower()))
					{
						assetName = asset;
						break;
					}
				}

				AssetBundleRequest assetLoadRequest = bundle.LoadAssetAsync(assetName, typeof(GameObject));	
				yield return assetLoadRequest;

				GameObject prefab = assetLoadRequest.asset as GameObject;
				// The prefab is made inactive so the copy starts inactive. It is activated only at
				// the end, after it is parented, placed and its audio set.
				prefab.SetActive(false);

				GameObject obj = Instantiate(prefab);

				SoundManager.Instance.SearchSceneAudioSources(obj);

				yield return null;

				if(tracker.Category.Equals("jw"))
				{
					loadingCircleJW.SetActive(true);
					this.percentageTextJW.gameObject.SetActive(false);
				}
				else
				{
					loadingCircle.SetActive(true);
					this.percentageText.gameObject.SetActive(false);
				}

				// The model goes under the first child of this loader's parent and is centred
				// there.
				obj.transform.parent = this.transform.parent.GetChild(0);
				obj.name = "3d_" + tracker.MarkerName;
				obj.transform.localPosition = Vector3.zero;

				// The two mellero models get their own angles and scale; every other model starts
				// at unit scale with no rotation.
				if (tracker.productName.Equals ("Mosasaurus") && tracker.nama_reseller.Equals ("mellero") ) {
					obj.transform.localEulerAngles = new Vector3 (0,-90,-90);
					obj.transform.localScale = new Vector3 (1.5f,1.5f,1.5f);
				} else if (tracker.productName.Equals ("Tyrannosaurus") && tracker.nama_reseller.Equals ("mellero") ) {
					obj.transform.localEulerAngles = new Vector3 (0,90,90);
					obj.transform.localScale = new Vector3 (2f,2f,2f);
				} else {
					obj.transform.localScale = new Vector3 (1,1,1);
					obj.transform.localEulerAngles = Vector3.zero;
				}

				// Every audio source in the copy, inactive ones included, is enabled and unmuted
				// only when the SoundManager is active, and disabled and muted otherwise.
				AudioSource[] colliderComponents = obj.GetComponentsInChildren<AudioSource> (true);
				foreach (AudioSource collider in colliderComponents) {
					if (!SoundManager.Instance.IsActiveAndEnabled()) {
						collider.enabled = false;
						collider.mute = true;
					} else {
						collider.enabled = true;
						collider.mute = false;
					}
				}

				Rottttt rotationScript = obj.transform.GetComponentInChildren<Rottttt> (true);
				// The rotation script is switched off in AR/VR view mode and on otherwise.
				if (maindata.current.ArVrViewBool && rotationScript != null) {
					rotationScript.enabled = false;
				} else if (rotationScript != null) {
					rotationScript.enabled = true;
				}

				maindata.namaobj = tracker.productName;
				maindata.noLogo = tracker.noLogo;

				if (tracker.rotDeft == 1) {
					// The parent pivot is turned by ±90° unless the object is one of the two
					// special mellero models, which already got their own angles above.
					if ((!obj.name.Equals ("3d_Special_jw_Mosasaurus") && !obj.name.Equals ("3d_Special_jw_Tyrannosaurus")) || !tracker.nama_reseller.Equals ("mellero") ) {
						this.transform.parent.GetChild (0).GetChild (0).localEulerAngles = new Vector3 (0, -90, 0);
					}
				} else if (tracker.rotDeft == 0) {
					if ((!obj.name.Equals ("3d_Special_jw_Mosasaurus") && !obj.name.Equals ("3d_Special_jw_Tyrannosaurus")) || !tracker.nama_reseller.Equals ("mellero") ) {
						this.transform.parent.GetChild (0).GetChild (0).localEulerAngles = new Vector3 (0, 90, 0);
					}
				}

				obj.SetActive (true);
			}

			tracker.GetBoneAndModel();
		}

		// Unloading with false frees the bundle but keeps the instantiated model and the assets it
		// uses.
		bundle.Unload(false);
		yield return null;

		#region Tracker Visible

		// A tag other than found or lost leaves the object's visibility and registration
		// unchanged.
		if (tracker.threeDObject.tag.Equals ("found")) {
			tracker.threeDObject.SetActive(true);
			tracker.RegisterSelf (true);
		} else if (tracker.threeDObject.tag.Equals ("lost")) {
			tracker.threeDObject.SetActive(false);
			tracker.RegisterSelf (false);
		}
		#endregion
		// The tracker is marked as no longer scanning, with its info updated, before the model
		// spawns and the loader goes away.
		tracker.isTrackerScanning = false;
		tracker.isInfoUpdated = true;

		tracker.SpawnModel();

		DestroyLoadingCircle();
	}

	private void DestroyLoadingCircle()
	{
		// Tells the tracker to reset its loader and destroys this object after 0.02 seconds, which
		// also ends its coroutines and Update.
		tracker.ResetAssetLoader();
		Destroy(gameObject, 0.02f);
	}
}
