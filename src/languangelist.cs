/*
 * JsonUtility maps these fields by name, so they must match the JSON keys.
 */
using UnityEngine;

[System.Serializable]
public class languangelist{
    public string last_update;
	public string[] country;
	public string[] sk_country;
	public string thumb_url;

}
