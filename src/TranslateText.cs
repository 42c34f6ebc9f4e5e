using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Fills the Text on the same object with the UI translation of key.
/// </summary>
[RequireComponent(typeof(Text))]
public class TranslateText : MonoBehaviour
{
    public string key;

    public void Translate()
    {
        GetComponent<Text>().text = Language.Instance.GetTranslation(Language.TextType.UI, key);
    }

    void OnEnable()
    {
        if (Language.Instance != null)
        {
            Translate();
        }
    }
}
