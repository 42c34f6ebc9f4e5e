/*
 * Chooses at Awake which onboarding UI to show, using two PlayerPrefs flags. When isFirstTime
 * exists it shows the language, background and IP consent pop-ups, hides the AR camera and swaps
 * that flag for isFirstTimeInstruction. On the next run the pop-ups and this object are hidden,
 * and the instruction objects are shown once before that flag is removed too.
 */
using UnityEngine;

public class FirstInstruction : MonoBehaviour
{
    [SerializeField]
    private GameObject _gPopUpLangDefault, _gPopUpIPConsent, _gCameraAR, _gPopUpBackgroundDefault;
    [SerializeField]
    private GameObject[] _gInstructions;

	void Awake()
    {
        if (PlayerPrefs.HasKey("isFirstTime"))
        {
            // The background pop-up's parent is enabled first, because a child cannot show while
            // its parent is inactive.
            if (!_gPopUpBackgroundDefault.transform.parent.gameObject.activeSelf)
            _gPopUpBackgroundDefault.transform.parent.gameObject.SetActive(true);

            _gPopUpLangDefault.SetActive(true);
            _gPopUpBackgroundDefault.SetActive(true);
            _gPopUpIPConsent.SetActive(true);
            _gCameraAR.SetActive(false);

            PlayerPrefs.DeleteKey("isFirstTime");

            PlayerPrefs.SetInt("isFirstTimeInstruction", 1);
        }
        else
        {
            _gPopUpLangDefault.SetActive(false);
            _gPopUpBackgroundDefault.SetActive(false);

            _gPopUpIPConsent.SetActive(false);

            gameObject.SetActive(false);

            if (PlayerPrefs.HasKey("isFirstTimeInstruction"))
            {
                for (int i = 0; i < _gInstructions.Length; i++)
                {
                    _gInstructions[i].SetActive(true);
                }
                PlayerPrefs.DeleteKey("isFirstTimeInstruction");
            }
        }
    }
}
