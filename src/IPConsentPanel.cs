using UnityEngine;

/// <summary>
/// Asks whether the app may look up the country from the IP address; accepting stores isIPAllowed.
/// </summary>
public class IPConsentPanel : MonoBehaviour
{
    [SerializeField] private GameObject infoPanel;
    public delegate void Callback();

    private Callback finishCallback;

    public void Show(Callback finishCallback)
    {
        gameObject.SetActive(true);
        infoPanel.SetActive(true);
        this.finishCallback = finishCallback;
    }

    public void OnAccept()
    {
        if (!PlayerPrefs.HasKey("isIPAllowed"))
        {
            PlayerPrefs.SetInt("isIPAllowed", 1);
        }

        if (finishCallback != null)
        {
            finishCallback();
        }
        Hide();
    }

    public void OnDecline()
    {
        if (PlayerPrefs.HasKey("isIPAllowed"))
        {
            PlayerPrefs.DeleteKey("isIPAllowed");
        }

        if (finishCallback != null)
        {
            finishCallback();
        }
        Hide();
    }

    public void Hide()
    {
        gameObject.SetActive(false);
        infoPanel.SetActive(false);
    }
}
