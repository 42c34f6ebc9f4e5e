using UnityEngine;

/// <summary>
/// Applies the language picked in the panel, runs its finish callback and then closes it.
/// </summary>
public class ChangeTexts : MonoBehaviour
{
    public LanguagePanelController panelParent;
    // Start is called before the first frame update
    void Start()
    {
    }
    public void changes()
    {
        var btn = panelParent.GetSelectedButtonName();
        Language.Instance.SetNextLanguage(btn);

        panelParent.CallFinishCallback();
        panelParent.gameObject.SetActive(false);
    }
}
