/*
 * When a language button is picked, moves the shared rounded indicator under this object and
 * labels it via GetCountryXML. It picks a font by category and stores the choice in PlayerPrefs.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using SimpleJSON;

public class downloadlanguage : MonoBehaviour {
    WWW wwwdownload;

    public Button btn_bahasa;
    public GameObject rounded;
    public Font bahasa_font1;
    public Font bahasa_font2;

    void Start () {
	}

    //menampilkan download indicator
	public void downloadbahasa(Button bhs){
		Debug.Log (PlayerPrefs.GetString("update"));
		print ("rounded_" + PlayerPrefs.GetString("currentLanguage"));
        Debug.LogError(this.transform.name);

        // Reparenting and then resetting local position and scale centres the one shared indicator
        // on this entry at unit size, whatever its earlier parent.
        rounded.transform.SetParent(this.transform);
        rounded.transform.localPosition = Vector3.zero;
        rounded.transform.localScale = new Vector3(1, 1, 1);

		// The indicator's child at index 1 must carry a Text.
		rounded.transform.GetChild (1).GetComponent<Text> ().text = GetCountryXML.GetLanguageName(bhs.name);
        if (maindata.Category == "jw")
        {
            rounded.transform.GetChild(1).GetComponent<Text>().font = bahasa_font1;
        }else{
            rounded.transform.GetChild(1).GetComponent<Text>().font = bahasa_font2;
        }
		// gantibahasa gets the button's name, but currentLanguage gets this object's name, so the
		// two differ when bhs is another object.
		PlayerPrefs.SetString ("gantibahasa", bhs.name);
		this.transform.GetChild (0).GetComponent<Text> ().color = new Color32 (255, 255, 255, 255);
		this.transform.GetChild (1).GetComponent<Image> ().color = new Color32 (255, 255, 255, 255);
        PlayerPrefs.SetString("currentLanguage", this.transform.name);
		// After renaming, the indicator has the rounded_ prefix plus the language name, the same
		// form printed at the start.
		rounded.name = "rounded_" +bhs.name;
	}
}
