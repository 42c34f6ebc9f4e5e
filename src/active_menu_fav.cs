/*
 * Controls the favorite-menu buttons and returns the AR view to its idle state. activefav lights
 * one child of the menu and enables its button, NonactivMenuFavorite greys out and disables all of
 * them, and resetUI hides the menu children, leaves drive mode, clears the menu flags on
 * maindata.current and closes the hint. Child 0 differs from the others: its Image sits on its own
 * first child instead of on itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Vuforia;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class active_menu_fav : MonoBehaviour
{
    public GameObject finderMarker;

    /// <summary>
    /// pilih is a child index of menufav. The child is set to white before the check below, so for
    /// child 5 on a matching product it turns white and then grey.
    /// </summary>
    public void activefav(int pilih, GameObject menufav)
    {
        if (pilih == 0)
        {
            menufav.transform.GetChild(pilih).GetChild(0).GetComponent<Image>().color = new Color32(255, 255, 255, 255);
        }
        else
        {
            menufav.transform.GetChild(pilih).GetComponent<Image>().color = new Color32(255, 255, 255, 255);
        }

        if (pilih == 5)
        {
            // Product names containing iPad or Tab keep child 5 grey and unclickable; any other
            // product enables its button.
            if (Application.productName.Contains("iPad") || Application.productName.Contains("Tab"))
            {
                menufav.transform.GetChild(pilih).GetComponent<Image>().color = new Color32(77, 77, 77, 255);
                menufav.transform.GetChild(pilih).GetComponent<Button>().enabled = false;
            }
            else
            {
                menufav.transform.GetChild(pilih).GetComponent<Button>().enabled = true;
            }
        }
        else
        {
            menufav.transform.GetChild(pilih).GetComponent<Button>().enabled = true;
        }
    }
    public void NonactivMenuFavorite(int pilih, GameObject menufav)
    {
        // Every child is set to grey 77,77,77 and its Button disabled, with child 0 coloured
        // through its own first child.
        for (int i = 0; i < menufav.transform.childCount; i++)
        {
            if (i == 0)
            {
                menufav.transform.GetChild(0).GetChild(0).GetComponent<Image>().color = new Color32(77, 77, 77, 255);
            }
            else
            {
                menufav.transform.GetChild(i).GetComponent<Image>().color = new Color32(77, 77, 77, 255);
            }

            menufav.transform.GetChild(i).GetComponent<Button>().enabled = false;
        }
    }

    public void resetUI(GameObject menufav, GameObject menudrive, GameObject menuheader, GameObject menuhint, GameObject arcam)
    {
        if (maindata.current == null)
        {
            // With no maindata.current nothing is reset, and the hint is not closed either.
            return;
        }

        // All menu children are hidden, and menu_1 and menu2 are cleared to match the collapsed
        // menu.
        for (int i = 0; i < menufav.transform.childCount; i++)
        {
            menufav.transform.GetChild(i).gameObject.SetActive(false);
        }

        menudrive.SetActive(false);
        menufav.SetActive(true);
        menuheader.SetActive(true);

        maindata.current.menu_1 = false;
        maindata.current.menu2 = false;

        // Extended tracking is turned off, and the model put back into its idle pose, only when a
        // model object is set.
        if (maindata.vrmodeobj != null)
        {
            maindata.vrmodeobj.GetComponent<DefaultTrackableEventHandlerWear4D>().nonactiveExtendTracking();
        }
        if (maindata.vrmodeobj != null)
        {
            // Rottttt is re-enabled and, for the dino, jw and space categories, the third-person
            // components are turned off, which undoes allmenu.ClickMenuDrive.
            if (maindata.vrmchild != null && maindata.vrmchild.transform.GetChild(0).GetComponent<UnityStandardAssets.Characters.ThirdPerson.ThirdPersonCharacter>() != null)
            {
                maindata.vrmchild.transform.GetChild(0).GetComponent<Rottttt>().enabled = true;
                if (maindata.Category.Equals("dino") || maindata.Category.Equals("jw") || maindata.Category.Equals("space"))
                {
                    maindata.vrmchild.transform.GetChild(0).GetComponent<UnityStandardAssets.Characters.ThirdPerson.ThirdPersonCharacter>().enabled = false;
                    maindata.vrmchild.transform.GetChild(0).GetComponent<UnityStandardAssets.Characters.ThirdPerson.ThirdPersonUserControl>().enabled = false;
                }
            }
            
            if (maindata.vrmchild != null)
            {
                maindata.vrmchild.transform.localPosition = new Vector3(0f, 0f, 0f);

                // rotDeft 1 turns the model to -90 degrees about Y and 0 turns it to +90; any
                // other value leaves its rotation unchanged.
                if (maindata.vrmodeobj.GetComponent<DefaultTrackableEventHandlerWear4D>().rotDeft == 1)
                {
                    maindata.vrmchild.transform.localEulerAngles = new Vector3(0f, -90f, 0f);
                }
                else if (maindata.vrmodeobj.GetComponent<DefaultTrackableEventHandlerWear4D>().rotDeft == 0)
                {
                    maindata.vrmchild.transform.localEulerAngles = new Vector3(0f, 90f, 0f);
                }
            }
        }

        // Disabling both joystick images and the second child's raycast target stops the joystick
        // from drawing or taking touches.
        if (maindata.current.joystick != null)
        {
            maindata.current.joystick.transform.GetChild(0).GetComponent<Image>().enabled = false;
            maindata.current.joystick.transform.GetChild(1).GetComponent<Image>().enabled = false;
            maindata.current.joystick.transform.GetChild(1).GetComponent<Image>().raycastTarget = false;
        }

        arcam.GetComponent<Autofocus>().enabled = true;

        StartCoroutine(timmer(menuhint));
    }
    /// <summary>
    /// Runs only if the hint's Animator is active and enabled, and otherwise the hint object stays
    /// active. The wait in seconds equals the number of clips on layer 0, so one playing clip gives
    /// one second.
    /// </summary>
    IEnumerator timmer(GameObject obj)
    {
        if(obj.GetComponent<Animator>().isActiveAndEnabled)
        {
            obj.GetComponent<Animator>().SetBool("hint", false);
            obj.GetComponent<Animator>().SetTrigger("sethint");
            yield return new WaitForSeconds(obj.GetComponent<Animator>().GetCurrentAnimatorClipInfo(0).Length);
            obj.SetActive(false);
        }
    }
}
