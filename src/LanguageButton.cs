using UnityEngine;

/// <summary>
/// One entry of the language panel; the object's name is the language key.
/// </summary>
public class LanguageButton : MonoBehaviour
{
    public bool selected;
    [SerializeField] private GameObject highlight;

    /// <summary>
    /// Selects this entry alone among its siblings.
    /// </summary>
    public void Selected()
    {
        foreach (LanguageButton button in transform.parent.GetComponentsInChildren<LanguageButton>(true))
        {
            button.SetSelected(button == this);
        }
    }

    /// <summary>
    /// The stored language's entry shows as selected whenever the panel opens.
    /// </summary>
    void OnEnable()
    {
        if (name.Equals(PlayerPrefs.GetString("currentLanguage")))
        {
            Selected();
        }
    }

    private void SetSelected(bool isSelected)
    {
        selected = isSelected;
        if (highlight != null)
        {
            highlight.SetActive(isSelected);
        }
    }
}
