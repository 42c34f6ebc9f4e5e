using UnityEngine;
using UnityEngine.UI;

public class LinkSampleCard : MonoBehaviour
{
    public Button btnSampleCard;

    // Start is called before the first frame update
    void Start()
    {
        // The listener is added once in Start, so each click opens the page once.
        btnSampleCard.onClick.AddListener(() =>
        {
            Application.OpenURL("https://www.studio.example/samples/wow4dplus.html");
        });
    }

    
}
