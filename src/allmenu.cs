/*
 * Handles the AR scene's top-right menu buttons: the hint panel, the expandable favorite icons,
 * drive mode, the switch to the VR scene and muting. State is shared through maindata
 * (current.menu2, Category, vrmchild, vrmodeobj, vrmodeStyle, joystick) and through PlayerPrefs
 * keys such as mute, nutup, location, nameVR and category. ClickMenuDrive and ClickMenuDriveBack
 * are paired: the first turns on third-person control, extended tracking and the joystick, and the
 * second reverses each step, as resetUI in active_menu_fav also does. allbutton only holds four
 * Button references.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Vuforia;

public class allbutton : MonoBehaviour
{
    public Button btn_mute, btn_languange, btn_mute_jw, btn_languange_jw;
}

public class allmenu : MonoBehaviour
{
    //For Menu Favorite Mute and Replay Condition >>>
    public GameObject menuFav;
    public GameObject menuheader;

    /// <summary>
    /// Read back from the mute key in PlayerPrefs when the scene starts.
    /// </summary>
    private bool _mute;    

    public static allmenu current;
    private InsertInfoPanel infoPanel;

    void Start()
    {
        // _mute is true only when the stored value is exactly mute; a missing key reads as empty,
        // so the scene starts unmuted.
        _mute = PlayerPrefs.GetString("mute").Equals("mute");
    }

    public void ClickMenuHintOpen(GameObject menuhint)
    {
        // The hint bool is set to true before sethint fires so the trigger plays the opening
        // state. The nutup key records buka while the hint is open and tutup after it closes.
        menuhint.SetActive(true);
        menuhint.GetComponent<Animator>().SetBool("hint", true);
        menuhint.GetComponent<Animator>().SetTrigger("sethint");

        PlayerPrefs.SetString("nutup", "buka");
    }

    public void ClickMenuHintClose(GameObject menuhint)
    {
        PlayerPrefs.SetString("nutup", "tutup");
        // The panel is hidden by timmer only after its wait, so it stays visible while the close
        // animation plays.
        StartCoroutine(timmer(menuhint));
    }

    public void ClickmenuFav()
    {
    }

    public void ClickMenuSet()
    {
        // menu2 records whether the icons are expanded, and each call flips it.
        if (!maindata.current.menu2)
        {
            maindata.current.menu2 = true;

            //memunculkan kembali menu icon yang ada didalam child menu container kanan atas
            for (int i = 3; i < menuFav.transform.childCount; i++)
            {
                menuFav.transform.GetChild(i).gameObject.SetActive(true);
                
                // Each child from index 3 is shown first and then adjusted. When the whole saved
                // location string equals russian and the category is dino, children 4 and 5 are
                // hidden again and child 3 moves to (197, 468), and children above 5 stay shown.
                if (PlayerPrefs.GetString("location").Equals("russian") && maindata.Category.Equals("dino"))
                {
                    if (i == 5)
                    {
                        menuFav.transform.GetChild(i).gameObject.SetActive(false);
                    }
                    else if (i == 4)
                    {
                        menuFav.transform.GetChild(i).gameObject.SetActive(false);
                    }
                    else if (i == 3)
                    {
                        menuFav.transform.GetChild(i).gameObject.SetActive(true);
                        menuFav.transform.GetChild(i).localPosition = new Vector3(197f, 468f, 0f);
                    }
                }
                else if (maindata.Category.Equals("jw"))
                {
                    if (i == 4)
                    {
                        menuFav.transform.GetChild(i).localPosition = new Vector3(157f, 461f, 0f);
                    }
                    if (i == 5)
                    {
                        menuFav.transform.GetChild(i).localPosition = new Vector3(63f, 408f, 0f);
                    }
                    if (i == 6)
                    {
                        menuFav.transform.GetChild(i).localPosition = new Vector3(207f, 549f, 0f);
                    }
                    if (i == 3)
                    {
                        menuFav.transform.GetChild(i).gameObject.SetActive(false);
                    }
                }
                else
                {
                    menuFav.transform.GetChild(i).gameObject.SetActive(true);
                }
            }
        }
        else
        {
            maindata.current.menu2 = false;

            //menguncupkan kembali menu icon yang ada didalam child menu container kanan atas
            for (int i = 0; i < menuFav.transform.childCount; i++)
            {
                menuFav.transform.GetChild(i).gameObject.SetActive(false);
            }
        }
    }

    public void ClickMenuDrive(GameObject menudrive)
    {
        // Needs maindata.vrmchild, maindata.vrmodeobj and maindata.current.joystick set, because
        // none of them is null-checked here. Rottttt is turned off on the model and, for dino, jw
        // and space, the third-person components and the drive panel's second child are turned on.
        menudrive.SetActive(true);
        menuFav.SetActive(false);
        menuheader.SetActive(false);            
        
        

        maindata.vrmchild.transform.GetChild(0).GetComponent<Rottttt>().enabled = false;

        if (maindata.Category.Equals("dino") || maindata.Category.Equals("jw") || maindata.Category.Equals("space"))
        {
            maindata.vrmchild.transform.GetChild(0).GetComponent<UnityStandardAssets.Characters.ThirdPerson.ThirdPersonCharacter>().enabled = true;
            maindata.vrmchild.transform.GetChild(0).GetComponent<UnityStandardAssets.Characters.ThirdPerson.ThirdPersonUserControl>().enabled = true;
            menudrive.transform.GetChild(1).gameObject.SetActive(true);
        }

        // The model is recentred and extended tracking turned on before its facing is set from
        // rotDeft, with 1 giving -90 and 0 giving +90 degrees about Y.
        maindata.vrmchild.transform.localPosition = new Vector3(0f, 0f, 0f);
        maindata.vrmodeobj.GetComponent<DefaultTrackableEventHandlerWear4D>().extendTracking();
        
        if (maindata.vrmodeobj.GetComponent<DefaultTrackableEventHandlerWear4D>().rotDeft == 1)
        {
            maindata.vrmchild.transform.localEulerAngles = new Vector3(0f, -90f, 0f);
        }
        else if (maindata.vrmodeobj.GetComponent<DefaultTrackableEventHandlerWear4D>().rotDeft == 0)
        {
            maindata.vrmchild.transform.localEulerAngles = new Vector3(0f, 90f, 0f);
        }

        // Enabling both images and the second child's raycast target lets the joystick draw and
        // take touches; ClickMenuDriveBack clears these same three settings.
        maindata.current.joystick.transform.GetChild(0).GetComponent<Image>().enabled = true;
        maindata.current.joystick.transform.GetChild(1).GetComponent<Image>().enabled = true;
        maindata.current.joystick.transform.GetChild(1).GetComponent<Image>().raycastTarget = true;
    }

    public void ClickMenuDriveBack(GameObject menudrive)
    {
        menudrive.SetActive(false);
        menuFav.SetActive(true);
        menuheader.SetActive(true);
        if (maindata.vrmodeobj != null)
            maindata.vrmodeobj.GetComponent<DefaultTrackableEventHandlerWear4D>().nonactiveExtendTracking();

        // Reverses ClickMenuDrive: Rottttt is turned back on, the third-person components are
        // turned off for dino, jw and space, and the model is recentred and re-faced.
        if (maindata.vrmodeobj != null)
        {
            maindata.vrmchild.transform.GetChild(0).GetComponent<Rottttt>().enabled = true;

            if (maindata.Category.Equals("dino") || maindata.Category.Equals("jw") || maindata.Category.Equals("space"))
            {
                maindata.vrmchild.transform.GetChild(0).GetComponent<UnityStandardAssets.Characters.ThirdPerson.ThirdPersonCharacter>().enabled = false;
                maindata.vrmchild.transform.GetChild(0).GetComponent<UnityStandardAssets.Characters.ThirdPerson.ThirdPersonUserControl>().enabled = false;
            }

            maindata.vrmchild.transform.localPosition = new Vector3(0f, 0f, 0f);

            if (maindata.vrmodeobj.GetComponent<DefaultTrackableEventHandlerWear4D>().rotDeft == 1)
            {
                maindata.vrmchild.transform.localEulerAngles = new Vector3(0f, -90f, 0f);
            }
            else if (maindata.vrmodeobj.GetComponent<DefaultTrackableEventHandlerWear4D>().rotDeft == 0)
            {
                maindata.vrmchild.transform.localEulerAngles = new Vector3(0f, 90f, 0f);
            }
        }

        // The joystick is hidden even when no model object is set.
        maindata.current.joystick.transform.GetChild(0).GetComponent<Image>().enabled = false;
        maindata.current.joystick.transform.GetChild(1).GetComponent<Image>().enabled = false;
        maindata.current.joystick.transform.GetChild(1).GetComponent<Image>().raycastTarget = false;
    }

    /// <summary>
    /// Does nothing while maindata.vrmodeStyle is null. nameVR and category are saved to
    /// PlayerPrefs, and with a gyroscope the Vuforia XR device is loaded before VRModeScn loads.
    /// </summary>
    public void ClickMenuVRMode()
    {
        if (maindata.vrmodeStyle != null)
        {
            PlayerPrefs.SetString("nameVR", maindata.vrmodeStyle);
            PlayerPrefs.SetString("category", maindata.Category);

            if(SystemInfo.supportsGyroscope)
            {
                // The XR device is loaded and enabled before LoadScene is called, so these
                // settings are already changed when VRModeScn loads.
                UnityEngine.XR.XRSettings.LoadDeviceByName("Vuforia");
                UnityEngine.XR.XRSettings.enabled = true;
                SceneManager.LoadScene("VRModeScn");
            }
            else
            {
                // Without a gyroscope the VR scene is not loaded, and child 3 of the menu is
                // greyed and its Button disabled so it cannot be pressed again.
                menuFav.transform.GetChild(3).GetComponent<Image>().color = new Color32(77, 77, 77, 255);
                menuFav.transform.GetChild(3).GetComponent<Button>().enabled = false;
            }
        }
    }

    public void soundOnOff(GameObject SomeButtons)
    {
        // ini untuk ganti sprite //
        AudioSource[] aSources = FindObjectsOfType<AudioSource>();

            if (!_mute)
            {
                _mute = true;

                for (int i = 0; i < aSources.Length; i++)
                {
                    aSources[i].enabled = false;
                }

                SomeButtons.transform.GetChild(0).gameObject.SetActive(false);
                SomeButtons.transform.GetChild(1).gameObject.SetActive(true);
                SomeButtons.transform.GetChild(2).GetComponent<Text>().text = "unmute";

                // GameObject.Find needs an active object named MainData that carries an
                // AudioListener.
                GameObject.Find("MainData").GetComponent<AudioListener>().enabled = false;
                SomeButtons.name = "Unmute";

                // Start reads this stored value back the next time the scene loads.
                PlayerPrefs.SetString("mute", "mute");
            }
            else
            {
                _mute = false;

                for (int i = 0; i < aSources.Length; i++)
                {
                    aSources[i].enabled = true;
                }

                SomeButtons.transform.GetChild(0).gameObject.SetActive(true);
                SomeButtons.transform.GetChild(1).gameObject.SetActive(false);
                SomeButtons.transform.GetChild(2).GetComponent<Text>().text = "mute";

                GameObject.Find("MainData").GetComponent<AudioListener>().enabled = true;
                SomeButtons.name = "Mute";

                PlayerPrefs.SetString("mute", "unmute");
            }
            // SoundManager receives the new listening state, which is true when unmuted.
            SoundManager.Instance.TurnListener(!_mute);
    }

    /// <summary>
    /// Unlike the timmer in active_menu_fav, this one does not first check that the Animator is
    /// enabled. The wait in seconds equals the number of clips on layer 0, so one clip gives one
    /// second.
    /// </summary>
    IEnumerator timmer(GameObject obj)
    {
        obj.GetComponent<Animator>().SetBool("hint", false);
        obj.GetComponent<Animator>().SetTrigger("sethint");
        yield return new WaitForSeconds(obj.GetComponent<Animator>().GetCurrentAnimatorClipInfo(0).Length);
        obj.SetActive(false);
    }
}
