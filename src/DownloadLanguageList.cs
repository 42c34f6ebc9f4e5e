/*
 * Copies a fixed set of bundled text files into a writable folder at startup, then offers network
 * steps that end by loading the AR scene through the splash component. Awake chooses and creates
 * the writable folder for the platform. Start sets the language API base URL and launches
 * copi_data, which reads each file through a file or jar URL and writes it out. download_bahasa
 * runs a country lookup whose two callbacks are both the scene-loading method. ListCountry
 * downloads a country list and one info file per country, reporting progress, and falls back to
 * OfflineMode when the list is empty or fails.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using RalveZa.WoW.Language;

public class DownloadLanguageList : MonoBehaviour
{
	/// <summary>
	/// Writable folder chosen in Awake; ListCountry saves every list and info file under it.
	/// </summary>
	string _thumbTexPath;
	string _offlinethumbTexPath;
	string _offlinePath;
	string _dafaultpathdata;
	string _getdefaultdata;
	string _linkRaltelin;
	string _linkListBahasa;
	float tempLoader;

	[SerializeField] splash _splashClass;

	/// <summary>
	/// Base names of the bundled files that copi_data copies; ".txt" is appended to each name for
	/// both the read and the write.
	/// </summary>
	string[] _textdefault = new string[]
	{
		"TCCinfo_english",
		"JWinfo_english",
		"Spaceinfo_english",
		"listlang_dino",
		"listlang_space",
		"listlang_jw"
	};

	/// <summary>
	/// Holds the most recently parsed country list; each ListCountry run that gets data replaces
	/// it.
	/// </summary>
	languangelist listCountry = new languangelist();

	void Awake()
	{
		// Mobile players write under persistentDataPath, while desktop players use the
		// StreamingAssets folder beside their data.
		switch (Application.platform)
		{
			case RuntimePlatform.Android:
				_thumbTexPath = Application.persistentDataPath + "/Resources/";
				break;
			case RuntimePlatform.IPhonePlayer:
				_thumbTexPath = Application.persistentDataPath + "/Resources/";
				break;
			case RuntimePlatform.OSXPlayer:
				_thumbTexPath = Application.dataPath + "/Data/StreamingAssets/Resources/";
				break;
			default:
				_thumbTexPath = Application.dataPath + "/StreamingAssets/Resources/";
				break;
		}

		// Created up front so later file writes into this folder do not fail on a missing
		// directory.
		if (!Directory.Exists(_thumbTexPath))
		{
			Directory.CreateDirectory(_thumbTexPath);
		}
	}

	void Start()
	{
		// ListCountry appends a country code and an app suffix to this base to form each info
		// request.
		_linkRaltelin = "https://content-host.example/development/raltelin/api/language?lang=";

		StartCoroutine(copi_data());
	}


	/// <summary>
	/// The toast uses Android Java calls, so it is shown only on an Android player. Every player
	/// continues to the AR scene.
	/// </summary>
	private void OfflineMode()
	{
		CancelInvoke("OfflineMode");
		if (Application.platform == RuntimePlatform.Android)
		{
			AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");

			AndroidJavaObject context = jo.Call<AndroidJavaObject>("getApplicationContext");
			AndroidJavaClass Toast = new AndroidJavaClass("android.widget.Toast");
			AndroidJavaObject javaString = new AndroidJavaObject("java.lang.String", "No internet connection");
			AndroidJavaObject toast = Toast.CallStatic<AndroidJavaObject>("makeText", context, javaString, Toast.GetStatic<int>("LENGTH_SHORT"));
			toast.Call("show");
		}
		StartCoroutine(_splashClass.LoadARScene());
	}

	public void download_bahasa()
	{
		// Does nothing unless the isIPAllowed key has been saved; when it exists, both callbacks
		// handed to FromIP are AllBahasaDownloaded, so whichever one FromIP calls loads the AR
		// scene.
		var getCountryFromIP = new SetCountry();
		if (PlayerPrefs.HasKey("isIPAllowed"))
		{
			StartCoroutine(getCountryFromIP.FromIP(AllBahasaDownloaded, AllBahasaDownloaded));
		}
	}

	IEnumerator ListCountry(
		string link,
		int downloadList,
		string nameList,
		string appLink,
		string tInfo,
		Action<float> loaderCounter,
		Action<string> textInfoDownload,
		Action done)
	{
		// Saves the list response as nameList.txt, parses it, then fetches each country's info in
		// order, one request at a time. After each country, loaderCounter gets a quarter scaled by
		// the share done, so with 4 countries it receives 0.0625, 0.125, 0.1875 and 0.25.
		// textInfoDownload then gets "Loading  [n/3]" with n taken from downloadList, and done
		// runs last.
		string result = string.Empty;
		string pathInfo = string.Empty;
		string pathsaveList = _thumbTexPath + nameList + ".txt";
		// The callback leaves result empty on failure, so a failed or empty download takes the
		// OfflineMode branch below.
		yield return DownloadManager.ResultAndSave(link, pathsaveList, (success, t) =>
		{
			result = success ? t : string.Empty;
		});

		if (!string.IsNullOrEmpty(result))
		{
			listCountry = JsonUtility.FromJson<languangelist>(result);
			for (int i = 0; i < listCountry.country.Length; i++)
			{
				pathInfo = _linkRaltelin + listCountry.country[i] + appLink;

				// Each info file is named from the tInfo prefix plus the country code.
				string pathSave = _thumbTexPath + tInfo + listCountry.country[i] + ".txt";

				yield return DownloadManager.OnlySave(pathInfo, pathSave);
				loaderCounter(0.25f * ((float)(i + 1) / listCountry.country.Length));
			}
			textInfoDownload("Loading  [" + downloadList + "/3]");
			done();
		}
		else
		{
			// OfflineMode also loads the AR scene, so the flow continues without the per-country
			// files.
			OfflineMode();
		}
	}
	private void AllBahasaDownloaded()
	{
		StartCoroutine(_splashClass.LoadARScene());
	}

	IEnumerator copi_data()
	{

		// Builds the source URL and destination folder for this platform, ensures the destination
		// exists, then reads each name in _textdefault in turn and writes its text out.
		switch (Application.platform)
		{
			case RuntimePlatform.Android:
				// On Android the data path is the APK itself, so "!/assets/" addresses a file
				// inside it and the read goes through a jar:file URL.
				_dafaultpathdata = Application.dataPath + "!/assets/Resources/";
				_offlinethumbTexPath = Application.persistentDataPath + "/Resources/";
				// EscapeUriString percent-encodes characters such as spaces that a raw path may
				// contain before the path is used as a URL.
				_offlinePath = System.Uri.EscapeUriString("file://" + _offlinethumbTexPath);
				_getdefaultdata = System.Uri.EscapeUriString("jar:file://" + _dafaultpathdata);
				break;
			case RuntimePlatform.IPhonePlayer:
				_dafaultpathdata = Application.dataPath + "/Raw/Resources/";
				_offlinethumbTexPath = Application.persistentDataPath + "/Resources/";
				_offlinePath = System.Uri.EscapeUriString("file://" + _offlinethumbTexPath);
				_getdefaultdata = System.Uri.EscapeUriString("file://" + _dafaultpathdata);
				break;
			case RuntimePlatform.OSXPlayer:
				_dafaultpathdata = Application.dataPath + "/Data/StreamingAssets/Resources/";
				// On desktop players the source and destination are the same folder, so each copy
				// writes a file back over itself.
				_offlinethumbTexPath = Application.dataPath + "/Data/StreamingAssets/Resources/";
				_offlinePath = "file:" + _offlinethumbTexPath;
				_getdefaultdata = "file:" + _dafaultpathdata;
				break;
			default:
				_dafaultpathdata = Application.dataPath + "/StreamingAssets/Resources/";
				_offlinethumbTexPath = Application.dataPath + "/StreamingAssets/Resources/";
				_offlinePath = "file://" + _offlinethumbTexPath;
				_getdefaultdata = "file://" + _dafaultpathdata;
				break;
		}

		if (!Directory.Exists(_offlinethumbTexPath))
		{
			Directory.CreateDirectory(_offlinethumbTexPath);
		}

		for (int i = 0; i < _textdefault.Length; i++)
		{
			// The using block disposes each request once its file is handled, before the next
			// request starts.
			using (WWW getlistlangdata = new WWW(_getdefaultdata + _textdefault[i] + ".txt"))
			{
				yield return getlistlangdata;

				// A failed read skips that file without stopping the loop, so any copy already on
				// disk is kept.
				if (getlistlangdata.error == null)
				{
					File.WriteAllText(_offlinethumbTexPath + _textdefault[i] + ".txt", getlistlangdata.text);
				}
			}
		}
	}
}
