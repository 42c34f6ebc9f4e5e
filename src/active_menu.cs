/*
 * Toggles a settings menu in the AR scene and keeps maindata.current.menu_1 in step with it.
 * babyEgg shows or hides the first object in its array. active_menu hides the marker finder, then
 * opens or closes menusetting. Opening it hides otherMenu, and the wired button closes the
 * settings menu and shows otherMenu again.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class babyEgg : MonoBehaviour
{
    public GameObject[] obj;

    public void activeOnObj()
    {
        obj[0].SetActive(true);
    }
    public void activeOfObj()
    {
        obj[0].SetActive(false);
    }
}

public class active_menu : MonoBehaviour
{
    public GameObject menusetting;
    public Button somebutton;
    public GameObject otherMenu;
    public void activemenu()
    {
        if (ARSceneController.Instance != null)
        {
            if (ARSceneController.Instance.finderMarker.activeSelf)
            {
                ARSceneController.Instance.finderMarker.SetActive(false);
            }
        }
        
        if (!maindata.current.menu_1)
        {
            maindata.current.menu_1 = true;
            menusetting.SetActive(true);

            // activeInHierarchy is false while any parent of menusetting is inactive, and in that
            // case otherMenu stays visible.
            if (menusetting.activeInHierarchy && otherMenu != null)
            {
                otherMenu.SetActive(false);
            }
        }
        else if (maindata.current.menu_1)
        {
            maindata.current.menu_1 = false;
            menusetting.SetActive(false);
        }
    }
    public void activemenupop()
    {
        maindata.current.menu_1 = false;
        menusetting.SetActive(false);

        otherMenu.SetActive(true);
    }
    void OnEnable()
    {
        if(somebutton != null)
        {
            somebutton.onClick.AddListener(() => { activemenupop(); });
        }
    }
    void OnDisable()
    {
        if(somebutton != null)
        {
            // RemoveAllListeners clears every listener on the button, not only the one added in
            // OnEnable.
            somebutton.onClick.RemoveAllListeners();
        }
    }  
}
