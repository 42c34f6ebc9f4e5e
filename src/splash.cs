/*
 * Runs the startup screen. It resets stored preferences on a first run, checks Android permissions
 * and asks remote config whether a newer app version exists, then loads the "Wow4DPlus" scene.
 * First-time users go through the language popup, the Crashlytics consent panel and the
 * instruction panel before the scene loads; returning users go straight to the permission and
 * version checks. The Firebase continuations report back only through two bool flags, which Update
 * polls each frame to decide whether to call NextStep.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class splash : MonoBehaviour
{
	[SerializeField]
	private Image _loaderBar;
	[SerializeField]
	private Image _backgroundLoadBar;
	[SerializeField]
	private GameObject splashScn;
	[SerializeField]
	private LanguagePanelController popUpLanguage;
	[SerializeField]
	private IPConsentPanel IPConsentPanel;
	[SerializeField]
	private CrashlyticConsentPanel CrashlyticConsentPanel;
	[SerializeField]
	private InstructionPanelController instructionPanel;
	[SerializeField]
	private DownloadLanguageList _checkBhs;
	[SerializeField]
	private GameObject roundButton;
	[SerializeField]
	private GameObject parent;
	[SerializeField]
	private Text loaderText;
	[SerializeField]
	private Text textPleasewait;
	[SerializeField]
	private Text versionText;
	/// <summary>
	/// Set by LoadARScene; while it is null, Update leaves the bar fill at _syncInt's last value,
	/// which starts at 0.
	/// </summary>
	private AsyncOperation _async;
	private float _syncInt;
	/// <summary>
	/// Set to true by the CheckVersion continuations and cleared by Update once read, so NextStep
	/// runs only once per check.
	/// </summary>
	private bool isVersionCheckingFinished;
	/// <summary>
	/// True only when a newer remote version was found and the update notification took over; false
	/// means Update should move on.
	/// </summary>
	private bool isVersionCheckingSucceed;
	public float loaderCounter_splash;
	public float loaderCounter_dino;
	public float loaderCounter_jw;
	public float loaderCounter_animal;
	public float loaderCounter_space;
	private void Start()
	{
		this.versionText.text = "v " + Application.version;
		// Runs once per install for this key. DeleteAll wipes every preference, keeping only the
		// rating state, rewritten as "alreadyRating", if it existed. Otherwise "counting" restarts
		// at 0.
		if (!PlayerPrefs.HasKey("HasPlayed-28"))
		{
			if (PlayerPrefs.HasKey("isRating"))
			{
				PlayerPrefs.DeleteAll();
				PlayerPrefs.SetString("isRating", "alreadyRating");
			}
			else
			{
				PlayerPrefs.DeleteAll();
				PlayerPrefs.SetInt("counting", 0);
			}
			// Files under persistentDataPath outlive the preference wipe, so the downloaded
			// Resources folder is deleted recursively here.
			string path = Application.persistentDataPath + "/Resources/";
			if (System.IO.Directory.Exists(path))
			{
				System.IO.Directory.Delete(path, true);
			}
			PlayerPrefs.SetInt("HasPlayed-28", 1);
			PlayerPrefs.SetString("country", "english_uk");
			PlayerPrefs.SetString("currentLanguage", "english_uk");
			PlayerPrefs.SetInt("isFirstTime", 1);
			PlayerPrefs.SetString("lastDate", DateTime.Now.ToString("dd/MM/yyyy"));
		}
		new RalveZa.WoW.Language.SetBenua().SetNamaBenua();
		this._loaderBar.gameObject.SetActive(false);
		this.textPleasewait.gameObject.SetActive(false);
		// A diagonal above 6.5 inches counts as a tablet.
		WOWAppData.Instance.isTablet = this.DeviceDiagonalInches() > 6.5f;
		// Must run before CheckPermission or FinishChooseLanguage, because both read the cached
		// permission flags it sets.
		this.CheckPermissionOnAndroid();
		Language.Instance.ChangeCategory("dino");
		Language.Instance.LoadUIScript();
		// GetInt returns 0 for a missing key, so a fresh install does not initialize Fabric until
		// consent is stored as 1.
		if (PlayerPrefs.GetInt("isCrashlyticAllowed") == 1)
		{
			Fabric.Runtime.Fabric.Initialize();
		}
		if (PlayerPrefs.GetInt("isFirstTime") == 1)
		{
			base.StartCoroutine(this.SplashScreen());
		}
		else
		{
			this.CheckPermission();
		}
	}
	/// <summary>
	/// Called from Update after a version check that found no newer version, or by the update
	/// notification's callback.
	/// </summary>
	private void NextStep()
	{
		if (PlayerPrefs.GetInt("isFirstTime") == 1)
		{
			this.CrashlyticConsentPanel.Show(this.FinishCrashlyticPanel);
		}
		else
		{
			base.StartCoroutine(this.LoadARScene());
		}
	}
	private void GoToStore()
	{
		Application.OpenURL(this.storeURL);
	}
	private string storeURL = string.Empty;
	private void CheckVersion(string version)
	{
		// Cleared first so Update does not act on a result from an earlier call.
		this.isVersionCheckingFinished = false;
		Firebase.FirebaseApp.CheckAndFixDependenciesAsync().ContinueWith(delegate(System.Threading.Tasks.Task<Firebase.DependencyStatus> task)
		{
			Firebase.DependencyStatus result = task.Result;
			if (result == Firebase.DependencyStatus.Available)
			{
				Firebase.RemoteConfig.FirebaseRemoteConfig.FetchAsync().ContinueWith(delegate(System.Threading.Tasks.Task taskRemoteConfig)
				{
					if (!taskRemoteConfig.IsCompleted || taskRemoteConfig.IsFaulted)
					{
						this.isVersionCheckingSucceed = false;
						this.isVersionCheckingFinished = true;
						return;
					}
					// Invariant culture makes "1.4" parse as 1.4 whatever the device locale.
					float appVersion = float.Parse(version, System.Globalization.CultureInfo.InvariantCulture);
					Firebase.RemoteConfig.FirebaseRemoteConfig.ActivateFetched();
					bool isUpdateRequired = Firebase.RemoteConfig.FirebaseRemoteConfig.GetValue("android_force_update_required", null).BooleanValue;
					float remoteVersion = (float)Firebase.RemoteConfig.FirebaseRemoteConfig.GetValue("android_force_update_current_version", null).DoubleValue;
					this.storeURL = Firebase.RemoteConfig.FirebaseRemoteConfig.GetValue("android_force_update_store_url", null).StringValue;
					// Example: app 1.4 against remote 1.5 gives 1.4 < 1.5, so the notification is
					// shown. Its GoToStore and NextStep callbacks then decide what happens next,
					// not Update.
					if (appVersion >= remoteVersion)
					{
						this.isVersionCheckingSucceed = false;
					}
					else
					{
						this.isVersionCheckingSucceed = true;
						NotificationPanelController.Instance.ShowNotification(WOWEnums.NotificationType.UPDATE, this.GoToStore, this.NextStep, !isUpdateRequired);
					}
					// Set last, once the succeed flag is final, so Update never reads a stale one.
					this.isVersionCheckingFinished = true;
				});
			}
			else
			{
				this.isVersionCheckingFinished = true;
				this.isVersionCheckingSucceed = false;
			}
		});
	}
	private IEnumerator SplashScreen()
	{
		yield return new WaitForSeconds(1f);
		this.popUpLanguage.Show(this.FinishChooseLanguage, string.Empty, null);
	}
	public IEnumerator LoadARScene()
	{
		// The stored "isInfoUpdated" key is removed on every scene load.
		if (PlayerPrefs.HasKey("isInfoUpdated"))
		{
			PlayerPrefs.DeleteKey("isInfoUpdated");
		}
		this._loaderBar.gameObject.SetActive(true);
		this._async = SceneManager.LoadSceneAsync("Wow4DPlus");
		yield return this._async;
	}
	private void CheckPermission()
	{
		// All three permissions are required; a single missing one leads to a notification whose
		// only action quits the app.
		bool isPermissionMissing = !WOWAppData.Instance.isWriteStoragePermitted || !WOWAppData.Instance.isTakePicturePermitted || !WOWAppData.Instance.isRecordAudioPermitted;
		if (isPermissionMissing)
		{
			NotificationPanelController.Instance.ShowNotification(WOWEnums.NotificationType.PERMISSION_DENIED, this.CloseApp, null, false);
		}
		else
		{
			this.CheckVersion(Application.version);
		}
	}
	private void FinishChooseLanguage()
	{
		Language.Instance.SwitchLanguage();
		bool isPermissionMissing = !WOWAppData.Instance.isWriteStoragePermitted || !WOWAppData.Instance.isTakePicturePermitted || !WOWAppData.Instance.isRecordAudioPermitted;
		if (!isPermissionMissing)
		{
			Language.Instance.LoadUIScript();
			this.CheckVersion(Application.version);
		}
		else
		{
			// With permissions missing, the UI text is loaded with LoadUIScriptFromResource before
			// the denial notice is shown.
			Language.Instance.LoadUIScriptFromResource();
			NotificationPanelController.Instance.ShowNotification(WOWEnums.NotificationType.PERMISSION_DENIED, this.CloseApp, null, false);
		}
	}
	private void CloseApp()
	{
		Application.Quit();
	}
	private void FinishIPConsent()
	{
		this.instructionPanel.Show(this.FinishTutorial);
	}
	private void FinishCrashlyticPanel()
	{
		this.instructionPanel.Show(this.FinishTutorial);
	}
	private void FinishTutorial()
	{
		// Clearing this key makes later launches skip the language, consent and instruction
		// panels.
		PlayerPrefs.SetInt("isFirstTime", 0);
		base.StartCoroutine(this.LoadARScene());
	}
	private float DeviceDiagonalInches()
	{
		// Example: a 1080x1920 screen at 420 dpi gives about 2.57 by 4.57 inches, a diagonal of
		// about 5.24, so it is not a tablet.
		float widthInches = Screen.width / Screen.dpi;
		float heightInches = Screen.height / Screen.dpi;
		return Mathf.Sqrt(Mathf.Pow(widthInches, 2f) + Mathf.Pow(heightInches, 2f));
	}
	private void Update()
	{
		if (this.isVersionCheckingFinished)
		{
			this.isVersionCheckingFinished = false;
			if (!this.isVersionCheckingSucceed)
			{
				this.NextStep();
			}
		}
		if (this._async != null)
		{
			// The fill is the load progress plus a fixed 0.095; for example, progress 0.5 gives a
			// fill of 0.595.
			this._syncInt = this._async.progress + 0.095f;
		}
		this._loaderBar.fillAmount = this._syncInt;
	}
	private void CheckPermissionOnAndroid()
	{
		WOWAppData.Instance.isWriteStoragePermitted = UniAndroidPermission.IsPermitted(AndroidPermission.WRITE_EXTERNAL_STORAGE);
		WOWAppData.Instance.isTakePicturePermitted = UniAndroidPermission.IsPermitted(AndroidPermission.CAMERA);
		WOWAppData.Instance.isRecordAudioPermitted = UniAndroidPermission.IsPermitted(AndroidPermission.RECORD_AUDIO);
	}
}
