using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Shows the marker finder UI when the main scene is active.
/// </summary>
public class FinderMarker : MonoBehaviour
{
    public GameObject finderUI;

    // Start is called before the first frame update
    void Start()
    {
        // The finder UI is only switched on in "Wow4DPlus". In other scenes it keeps its saved
        // state.
        if (SceneManager.GetActiveScene().name.Equals("Wow4DPlus"))
        {
            finderUI.SetActive(true);
        }
    }
}
