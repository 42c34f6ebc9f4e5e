using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Fills the Text on the same object with the UI translation of key, when enabled and again after
/// the language changes.
/// </summary>
[RequireComponent(typeof(Text))]
public class TranslateText : MonoBehaviour
{
    public string key;

    private string translatedLanguage;

    public void Translate()
    {
        translatedLanguage = Language.Instance.GetLanguage();
        GetComponent<Text>().text = Language.Instance.GetTranslation(Language.TextType.UI, key);
    }

    void OnEnable()
    {
        if (Language.Instance != null)
        {
            Translate();
        }
    }

    void Update()
    {
        if (Language.Instance != null && translatedLanguage != Language.Instance.GetLanguage())
        {
            Translate();
        }
    }
}
