/*
 * Records crash-reporting consent in PlayerPrefs under the same key string as
 * WOWConfig.PLAYER_CRASHLYTIC_CONSENT. Accepting initializes Fabric and sets the key to 1, and
 * declining deletes it. Call Show first so the stored callback runs after either choice, just
 * before the panel hides.
 */
using UnityEngine;
using Fabric.Runtime;

public class CrashlyticConsentPanel : MonoBehaviour {
	[SerializeField] private GameObject infoPanel;
	public delegate void Callback();

	private Callback finishCallback;

	public void Show (Callback finishCallback) {
		gameObject.SetActive (true);
		infoPanel.SetActive (true);
		this.finishCallback = finishCallback;
	}

	public void OnAccept() 
	{
		Fabric.Runtime.Fabric.Initialize();
		// If the key already exists, its stored value is left as it is.
		if (!PlayerPrefs.HasKey("isCrashlyticAllowed")) {
			PlayerPrefs.SetInt("isCrashlyticAllowed",1);
		}

		if (finishCallback != null) {
			finishCallback ();	
		}
		Hide ();
	}

	public void OnDecline() {
		if (PlayerPrefs.HasKey("isCrashlyticAllowed")) {
			PlayerPrefs.DeleteKey("isCrashlyticAllowed");
		}

		if (finishCallback != null) {
			finishCallback ();	
		}

		Hide ();
	}

	public void Hide() {
		gameObject.SetActive (false);
		infoPanel.SetActive (false);
	}

	void Start() {
	}

	// Update is called once per frame
	void Update () {
	}
}
