using SimpleJSON;
using System;
using System.Collections;
using System.IO;
using UnityEngine;
using UnityEngine.Networking;
using static WOWEnums;

public class DownloadManager : MonoBehaviour {
	#region properties

	/// <summary>
	/// Lazy singleton that reuses a DownloadManager already in the scene or creates one.
	/// DontDestroyOnLoad keeps it alive across scene loads, so downloads started here are not cut
	/// off by a scene change.
	/// </summary>
	public static DownloadManager Instance {
		get {
			if (m_Instance == null) {
				m_Instance = (DownloadManager)FindObjectOfType (typeof(DownloadManager));
				if (m_Instance == null) m_Instance = new GameObject ("DownloadManager").AddComponent<DownloadManager> ();

				DontDestroyOnLoad (m_Instance.gameObject);
			}
			return m_Instance;
		}
	}
	private static DownloadManager m_Instance = null;

	#endregion

	#region methods

	/// <summary>
	/// Method to get result of page by string reponse
	/// </summary>
	/// <param name="aURL"></param>
	/// <param name="aCallback"></param>
	/// <returns></returns>
	public static Coroutine GetResult (string aURL, Action<bool, string> aCallback) {
		// The coroutine runs on the singleton, not on the caller, so it keeps running after the
		// calling object is destroyed. Only StopDownload cancels it.
		return Instance.StartCoroutine (_GetResult (aURL, aCallback));
	}

	/// <summary>
	/// Method to get result of page by string reponse
	/// </summary>
	/// <param name="aURL"></param>
	/// <param name="aCallback"></param>
	/// <returns></returns>
	static IEnumerator _GetResult (string aURL, Action<bool, string> aCallback) {
		using (UnityWebRequest www = new UnityWebRequest (aURL)) {
			www.downloadHandler = new DownloadHandlerBuffer ();
			yield return www.SendWebRequest ();
			if (www.isNetworkError || www.isHttpError) {
	            aCallback (false, www.error);
			}
			else {
	            aCallback (true, www.downloadHandler.text);
			}
		}
	}

	/// <summary>
	/// Method to get result of page without textresponse but save into pathstorage in local filestorage
	/// </summary>
	/// <param name="aURL"></param>
	/// <param name="pathStorage"></param>
	/// <returns></returns>
	public static Coroutine OnlySave(string aURL, string pathStorage)
	{
		return Instance.StartCoroutine(_OnlySave(aURL, pathStorage));
	}

	/// <summary>
	/// Method to get result of page without textresponse but save into pathstorage in local filestorage
	/// </summary>
	/// <param name="aURL"></param>
	/// <param name="pathStorage"></param>
	/// <returns></returns>
	static IEnumerator _OnlySave(string aURL, string pathStorage)
	{
		using (UnityWebRequest uwr = new UnityWebRequest(aURL, UnityWebRequest.kHttpVerbGET))
		{
			// DownloadHandlerFile streams the body straight to pathStorage. A failure is only logged,
			// and the caller is never told.
			uwr.downloadHandler = new DownloadHandlerFile(pathStorage);
			yield return uwr.SendWebRequest();

			if (uwr.isNetworkError || uwr.isHttpError)
			{
				Debug.Log(uwr.error);
			}
		}
	}

	/// <summary>
	/// Method to get result of page without textresponse but reponse use aCallback instead and have text return
	/// </summary>
	/// <param name="aURL"></param>
	/// <param name="aCallback"></param>
	/// <returns></returns>
	public static Coroutine OnlyResult(string aURL, Action<string> aCallback)
	{
		return Instance.StartCoroutine(_OnlyResult(aURL, aCallback));
	}

	/// <summary>
	/// Method to get result of page without textresponse but reponse use aCallback instead and have text return
	/// </summary>
	/// <param name="aURL"></param>
	/// <param name="aCallback"></param>
	/// <returns></returns>
	public static IEnumerator _OnlyResult(string aURL, Action<string> aCallback)
	{
		using (UnityWebRequest uwr = new UnityWebRequest(aURL, UnityWebRequest.kHttpVerbGET))
		{
			uwr.downloadHandler = new DownloadHandlerBuffer();
			yield return uwr.SendWebRequest();

			// On a network or HTTP error the callback is never invoked, so a caller waiting for it
			// gets nothing.
			if (!uwr.isNetworkError && !uwr.isHttpError)
			{
				aCallback(uwr.downloadHandler.text);
			}
		}
	}

	/// <summary>
	/// Method to get result of page and save into pathSave in local filestorage
	/// </summary>
	/// <param name="aURL"></param>
	/// <param name="pathSave"></param>
	/// <param name="aCallback"></param>
	/// <returns></returns>
	public static Coroutine ResultAndSave (string aURL, string pathSave, Action<bool, string> aCallback) {
		return Instance.StartCoroutine (_ResultAndSave (aURL, pathSave, aCallback));
	}

	/// <summary>
	/// Method to check if file complete saved in local storage
	/// </summary>
	/// <param name="pathSave"></param>
	/// <returns></returns>
	public static bool IsFileReady(string pathSave)
	{
		try
		{
			// FileShare.None makes the open fail while any other handle still has the file, for
			// example one still being written. Missing, locked and zero-length files all count as
			// not ready.
			using (FileStream fs = System.IO.File.Open(pathSave, FileMode.Open, FileAccess.Read, FileShare.None))
			{
				return fs.Length > 0;
			}
		}
		catch (Exception)
		{
			return false;
		}
	}

	/// <summary>
	/// Method to request www page into aUrl and saved to pathSave parameter in local file storage
	/// </summary>
	/// <param name="aURL"></param>
	/// <param name="pathSave"></param>
	/// <param name="aCallback"></param>
	/// <returns></returns>
	static IEnumerator _ResultAndSave (string aURL, string pathSave, Action<bool, string> aCallback) {
		using (UnityWebRequest www = UnityWebRequest.Get(aURL)) {
			yield return www.SendWebRequest();
			if (www.isNetworkError || www.isHttpError)
			{
				Debug.Log(www.error);
                aCallback(false, www.downloadHandler.text);
			}
			else
			{
				// save is completed and response is Done
				byte[] results = www.downloadHandler.data;
				// An existing file is never overwritten. The callback still reports true with the
				// fresh text when the write is skipped or throws.
				if (!System.IO.File.Exists(pathSave))
				{
					try
					{
						System.IO.File.WriteAllBytes(pathSave, results);
					}
					catch (IOException exception)
					{
						Debug.Log(exception);
						NotificationPanelController.Instance.ShowNotification(NotificationType.FAILED, NotificationPanelController.Instance.HideNotification);
					}
				}
					
				aCallback(true, www.downloadHandler.text);
			}
			yield return aCallback;
		}
	}

	/// <summary>
	/// Method to stopping all download corotine
	/// </summary>
	public static void StopDownload () {
		// This stops every coroutine started through this class, not just one download.
		Instance.StopAllCoroutines ();
	}

	#endregion
}
