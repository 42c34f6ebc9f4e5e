/*
 * Localises the language panel and marks the chosen language. TitleText sets the title and OK
 * label for a language key. SelectLanguage moves a round marker under the chosen button and
 * recolours the button labels. On enable it selects the saved language, or the first entry in
 * content when none is saved.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ChangeTitle : MonoBehaviour
{

    [SerializeField]
    Text _title;
    [SerializeField]
    Text _textOk;
    [SerializeField]
    GameObject roundButton;
    public GameObject content;

    public void TitleText(string languageName)
    {
        // Keys not listed leave both labels unchanged. "english" and "english_uk" share one case.
        switch (languageName)
        {
            case "english":
            case "english_uk":
                _title.text = "Language";
                _textOk.text = "OK";
                break;
            case "arabic":
                _title.text = "لغة";
                _textOk.text = "حسنا";
                break;
            case "bahasa":
                _title.text = "Bahasa";
                _textOk.text = "OK";
                break;
            case "dutch":
                _title.text = "Taal";
                _textOk.text = "OK";
                break;
            case "romania":
                _title.text = "Limba";
                _textOk.text = "OK";
                break;
            case "russian":
                _title.text = "язык";
                _textOk.text = "OK";
                break;
            case "spanish":
                _title.text = "Idioma";
                _textOk.text = "De Acuerdo";
                break;
        }
    }

    static Dictionary<string, int> languageOrder;
    public void SelectLanguage(GameObject parentButton)
    {
        // The marker's current parent is the previously selected button; its first child's label
        // is reset to white when it is a Text.
        GameObject parentBefore = roundButton.transform.parent.gameObject;

        if (parentBefore != null && parentBefore.transform.childCount > 0 && parentBefore.transform.GetChild(0).GetComponent<Text>() != null)
        {
            parentBefore.transform.GetChild(0).GetComponent<Text>().color = Color.white;
        }

        // SetParent keeps world position by default, so local position and scale are reset to
        // centre the marker on the new button. The new button's first child must be a Text.
        roundButton.transform.SetParent(parentButton.transform);
        roundButton.transform.localPosition = Vector3.zero;
        roundButton.transform.localScale = new Vector3(1, 1, 1);
        parentButton.transform.GetChild(0).GetComponent<Text>().color = Color.yellow;

    }

    void OnEnable()
    {
        if (PlayerPrefs.HasKey("currentLanguage"))
        {

            var languageName= PlayerPrefs.GetString("currentLanguage");
            TitleText(languageName);

            if (content != null)
            {
                // content's child must be named exactly as the saved language key; if none
                // matches, nothing is selected but the title is still set.
                Transform parentObject = content.transform.Find(languageName);

                if (parentObject != null)
                {
                    SelectLanguage(parentObject.gameObject);
                }
            }
        }
        else
        {
            if (content != null && content.transform.childCount > 0)
            {
                SelectLanguage(content.transform.GetChild(0).gameObject);
            }
        }

    }
    void Awake()
    {

    }
}
