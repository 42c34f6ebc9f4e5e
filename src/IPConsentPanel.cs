using UnityEngine;

/// <summary>
/// Asks whether the app may look up the country from the IP address; accepting stores isIPAllowed.
/// </summary>
public class IPConsentPanel : MonoBehaviour
{
    [SerializeField] private GameObject infoPanel;

    public void OnAccept()
    {
        if (!PlayerPrefs.HasKey("isIPAllowed"))
        {
            PlayerPrefs.SetInt("isIPAllowed", 1);
        }
        Hide();
    }

    public void OnDecline()
    {
        if (PlayerPrefs.HasKey("isIPAllowed"))
        {
            PlayerPrefs.DeleteKey("isIPAllowed");
        }
        Hide();
    }

    public void Hide()
    {
        gameObject.SetActive(false);
        infoPanel.SetActive(false);
    }
}
