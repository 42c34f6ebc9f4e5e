/*
 * On Start, reads a JSON country list from pathOffline combined with _listName into a
 * languangelist and logs how many countries it holds; when the file is absent nothing happens.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using System.IO;

public class ListLanguage : MonoBehaviour {
	[SerializeField]private Sprite[] _flagsCountry;
	[SerializeField]private string _listName;
	private languangelist _jsonListCountry;
	[SerializeField]private GameObject _prefabListButton;
	[SerializeField]private GameObject _parentObject;
	[SerializeField]private string pathOffline;
	// Use this for initialization
	void Start () {
			getListOffline ();
	}
	void getListOffline(){
		// Path.Combine inserts the separator, so pathOffline needs no trailing slash.
		string filePath = Path.Combine (pathOffline, _listName);
		if (File.Exists (filePath)) {
			string textTemplate = File.ReadAllText (filePath);
			_jsonListCountry = JsonUtility.FromJson <languangelist> (textTemplate);
		
			Debug.Log (_jsonListCountry.country.Length);
			for (int i = 0; i < _jsonListCountry.country.Length; i++) {
				if (_parentObject.transform.childCount != _jsonListCountry.country.Length) {
				}


		}	
		}
	}

}
