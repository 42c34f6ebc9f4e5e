/*
 * Runs the AR scene. Vuforia tracker handlers report found and lost targets through
 * AddTrackedObject and RemoveTrackedObject. The controller keeps the list of tracked targets and
 * one selected target, and each change of selection rebuilds the menus, header buttons, logo and
 * background music for that target's category. Every UI method branches on whether the category is
 * "jw" and uses one of two parallel sets of panels and buttons. The class also switches between AR
 * and handheld VR through XRSettings and the mixed reality controller, loads the other mode
 * scenes, asks before asset downloads and schedules a rating prompt from PlayerPrefs; Awake must
 * run before any tracker reports, and Update prunes targets whose model has gone inactive.
 */
using UnityEngine;
using UnityEngine.XR;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Vuforia;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// Awake stores a single instance in Instance, and a second copy destroys its own GameObject, so
/// other scripts reach the controller through Instance.
/// </summary>
public class ARSceneController : MonoBehaviour {

	//Singleton
	public static ARSceneController Instance;

	public GameObject ARImageTrackers;

	[Header("UI")]
    public GameObject finderMarker;
    public Button rotateButton;
	public InsertInfoPanel infoPanel;

	/// <summary>
	/// Marker shown on the selected target only while two or more targets are tracked;
	/// SelectTrackedObject reparents it under that target's model.
	/// </summary>
	public GameObject selectedCursor;
	public bool isFoodReady;
	public GameObject cameraPanel;

	[Header("Joystick")]
	public GameObject joystick;
	public Sprite baseJoystick;
	public Sprite joystickButton;
	public Sprite baseJoystickJW;
	public Sprite joystickButtonJW;

	[Header("Generic Main UI")]
	public GameObject menuPanel;
    public GameObject menuARPanel;
	public GameObject menuVRARPanel;
	public GameObject menuHeader;
	public GameObject menuAction;
	public GameObject logo;
	public GameObject logoTest;
	public GameObject loadingScreen;
	public Toggle viewButton;
	public Toggle actionButton;
    public Button settingButton;
	public Button hintButton;

	[Header("Generic Sub UI")]
	public Button VRModeButton;
	public Button holoModeButton;
	public Button VRARModeButton;
	public Button lockModeButton;
	public Toggle playButton;
    public Toggle skeletonButton;
	public Toggle skeletonInDriveButton;
	public Button driveButton;
	public GameObject driveModePanel;

	[Header("Generic Download Permission")]
	public GameObject downloadPermissionPanel;
	public Toggle downloadReminderToggle;

	[Header("JW Main UI")]
	public GameObject menuJWPanel;
    public GameObject menuARJWPanel;
	public GameObject menuVRARJWPanel;
	public GameObject menuJWHeader;
	public GameObject menuJWAction;
	public GameObject logoJW;
	public GameObject logoJWES;
	public GameObject logoJWFR;
	public GameObject logoJWCare;
	public GameObject logoJWMellero;
	public GameObject logoJWNL;
	public GameObject logoJWVAR;
	public GameObject logoLegalJW;
	public GameObject loadingScreenJW;
	public Toggle viewJWButton;
	public Toggle actionJWButton;
    public Button settingJWButton;
	public Button hintJWButton;

	[Header("JW Sub UI")]
	public Button holoModeJWButton;
	public Button VRARModeJWButton;
	public Button lockModeJWButton;
	public Toggle playJWButton;
	public Toggle skeletonJWButton;
	public Toggle skeletonInDriveJWButton;
	public Button driveJWButton;
	public GameObject driveModeJWPanel;
	bool isRequired;

	/// <summary>
	/// Set by ChangeScene. While it is true, RemoveTrackedObject ignores lost targets, so targets
	/// dropping out during the scene load do not tear down the UI or start a new selection.
	/// </summary>
	[HideInInspector]
	public bool isChangeScene;

	[Header("JW Download Permission")]
	public GameObject downloadPermissionPanelJW;
	public Toggle downloadReminderToggleJW;

	/// <summary>
	/// Targets currently tracked, in the order they were found. Awake creates the list, and methods
	/// that can run before then return early while it is null. When the selected target is lost,
	/// the last entry becomes the new selection.
	/// </summary>
	List<DefaultTrackableEventHandlerWear4D> trackedObjects;
	/// <summary>
	/// The target whose menus, logo and music are showing, or null when there is none; set only by
	/// SelectTrackedObject and cleared by ResetTrackedObject.
	/// </summary>
	DefaultTrackableEventHandlerWear4D selectedObject;
	/// <summary>
	/// Result of the last SearchFoodTracker call, read through GetFood.
	/// </summary>
	DefaultTrackableEventHandlerWear4D foodObject;
	/// <summary>
	/// Target waiting for the answer to the download prompt; DownloadPermitted prepares its asset
	/// and DownloadNotPermitted drops it.
	/// </summary>
	DefaultTrackableEventHandlerWear4D downloadedObject;

	DateTime updateRateDate1;
	DateTime updateRateDate2;
	String dateString;
	DateTime startDate;

	bool isVRMode;

	/// <summary>
	/// Set by SetSubMenu from the target's events; ShowUIHeader shows the action and view toggles
	/// only when these are true.
	/// </summary>
	bool isActionAvailable;
	bool isViewAvailable;

	/// <summary>
	/// Latches after the first failed permission check, so Update shows the permission notice once
	/// and then does nothing more.
	/// </summary>
	bool isPermissionDenied;

	/// <summary>
	/// Duration makes the difference non-negative, so argument order does not matter, and Days
	/// keeps only whole days: two times 6 days 23 hours apart give 6.
	/// </summary>
	public int CheckDate(DateTime lastDate, DateTime currentDate){
		return currentDate.Subtract(lastDate).Duration().Days;
	}

	//////////////// TRACKER HANDLER //////////////////

	public void AddTrackedObject(DefaultTrackableEventHandlerWear4D foundObject){

        // Returns early when Awake has not yet created the list.
        if (trackedObjects == null) { return; }
		// A target already listed is not added twice, but the selection below still runs, so
		// finding it again makes it the selected one.
		if(!trackedObjects.Contains(foundObject)){
            trackedObjects.Add (foundObject);
		}

		// Selection waits inside SelectTrackedObject, so a target lost within that delay is not
		// selected.
		StartCoroutine (SelectTrackedObject (foundObject));
	}

	public void RemoveTrackedObject(DefaultTrackableEventHandlerWear4D lostObject){
        if (isChangeScene) { return; }

        if (trackedObjects == null) { return; }
        if (trackedObjects.Contains(lostObject)){
            trackedObjects.Remove (lostObject);
            // Losing the selected target moves the selection to the last entry, the most recently
            // found target still tracked; losing the only one clears everything.
            if(lostObject.Equals(selectedObject)){
				if(trackedObjects.Count > 0){
                    StartCoroutine(SelectTrackedObject (trackedObjects [trackedObjects.Count - 1]));
				} else {
					ResetTrackedObject ();
				}
			} else {
				// Losing an unselected target keeps the selection; with one target left the cursor
				// is no longer needed.
				if(trackedObjects.Count == 1){
                    selectedCursor.SetActive (false);
				}else if(trackedObjects.Count == 0){
					ResetTrackedObject ();
				}
			}
		}
	}

	/// <summary>
	/// HideUI runs while selectedObject is still set because it reads that target's category to
	/// close drive mode; clearing the field first would skip that step.
	/// </summary>
	public void ResetTrackedObject(){
        
		HideUI ();
		SoundManager.Instance.StopAllBGM ();
        selectedObject = null;
        if (selectedCursor != null)
        {
            selectedCursor.SetActive(false);
        }
	}

	public IEnumerator SelectTrackedObject(DefaultTrackableEventHandlerWear4D tracker){

		// Short pause before selecting; the membership check after it drops targets that were
		// removed in the meantime.
		yield return new WaitForSeconds (0.1f);

		if (trackedObjects.Contains (tracker)) {
			// The shared maindata fields are updated on every call, even when the target is
			// already selected.
			maindata.vrmodeobj = tracker.gameObject;
			maindata.vrmchild = tracker.parentModel;
			maindata.Category = tracker.Category;
			// Category, rotation, music and menus change only when the selection actually changes,
			// and the previous target's rotation is turned off before the new one's is turned on.
			if (!tracker.Equals (selectedObject)) {
                
                Language.Instance.ChangeCategory(tracker.Category);

				if (selectedObject != null) {
					selectedObject.EnableRotation (false);
				}
				selectedObject = tracker;
				selectedObject.EnableRotation (true);
				SoundManager.Instance.ChangeBGM (selectedObject.Category);
				ShowUI ();
			}

			// The cursor is used only when two or more targets are tracked. It is parented under
			// the selected model with local rotation and scale reset so it follows that model,
			// then moved to the tracker's cursorTarget when one is set.
			if (trackedObjects.Count > 1) {

				selectedCursor.transform.parent = tracker.parentModel.transform;

				selectedCursor.transform.localRotation = Quaternion.Euler(0, 0, 0);
				selectedCursor.transform.localScale = new Vector3 (1.0f, 1.0f, 1.0f);

				selectedCursor.SetActive (true);
				// Turns renderers and colliders under the cursor back on, including the cursor's
				// own.
				EnableRendererAndCollider (selectedCursor.transform, true);
				if (tracker.cursorTarget != null) {
					selectedCursor.transform.position = tracker.cursorTarget.transform.position;
				}
			} else {
				selectedCursor.SetActive (false);
			}
		}
	}

	public DefaultTrackableEventHandlerWear4D GetSelectedTracker(){
        
        return selectedObject;
	}

	/// <summary>
	/// Works on a copy of the list, so the loop stays valid even when OnTrackingLost removes
	/// entries from trackedObjects.
	/// </summary>
	public void ResetAllTrackers(){
        if (trackedObjects == null) { return; }

        List<DefaultTrackableEventHandlerWear4D> trackersToHide = new List<DefaultTrackableEventHandlerWear4D>();
		for(int i = 0; i < trackedObjects.Count; i++){
			trackersToHide.Add (trackedObjects [i]);
		}

		for(int i = 0; i < trackersToHide.Count; i++){
			trackersToHide [i].OnTrackingLost ();
		}
    }

	/// <summary>
	/// Makes the given target the world origin so the camera moves around it; ResetARCamera returns
	/// to camera-centred tracking and zeroes the camera's local pose.
	/// </summary>
	public void SetARCameraToTracker(DefaultTrackableEventHandlerWear4D tracker){
		VuforiaARController.Instance.SetWorldCenterMode (VuforiaARController.WorldCenterMode.SPECIFIC_TARGET);
		VuforiaARController.Instance.SetWorldCenter (tracker.GetTrackableBehaviour());
	}
	public void ResetARCamera(){
		VuforiaARController.Instance.SetWorldCenterMode (VuforiaARController.WorldCenterMode.CAMERA);
		VuforiaARController.Instance.SetWorldCenter (null);
		Camera.main.transform.localRotation = Quaternion.Euler (0, 0, 0);
		Camera.main.transform.localPosition = Vector3.zero;
	}

	/// <summary>
	/// Applies to every tracked target, not only the selected one, and expects the list to exist.
	/// </summary>
	public void EnableTrackerRotation(bool isEnabled){
		for(int i = 0; i < trackedObjects.Count; i++){
			trackedObjects [i].EnableRotation (isEnabled);
		}
	}

    /// <summary>
    /// Expects a selected target. Child 0 of the joystick gets the base sprite and child 1 the
    /// button sprite, taken from the jw set or the generic set.
    /// </summary>
    public void ChangeJoystick()
    {
        if (selectedObject.Category.Equals("jw"))
        {
            joystick.transform.GetChild(0).GetComponent<Image>().sprite = baseJoystickJW;
            joystick.transform.GetChild(1).GetComponent<Image>().sprite = joystickButtonJW;
        }
        else
        {
            joystick.transform.GetChild(0).GetComponent<Image>().sprite = baseJoystick;
            joystick.transform.GetChild(1).GetComponent<Image>().sprite = joystickButton;
        }
    }

    /// <summary>
    /// Hides the header, action bar and setting button of the matching UI set, then shows its drive
    /// panel and the shared joystick with sprites for the selected target.
    /// </summary>
    public void ShowDriveMode(string category)
    {
        if (category.Equals("jw"))
        {
            menuJWHeader.SetActive(false);
            menuJWAction.SetActive(false);
            driveModeJWPanel.SetActive(true);
            settingJWButton.gameObject.SetActive(false);
        }
        else
        {
            menuHeader.SetActive(false);
            menuAction.SetActive(false);
            driveModePanel.SetActive(true);
            settingButton.gameObject.SetActive(false);
        }
        ChangeJoystick();
        joystick.SetActive(true);
    }

	/// <summary>
	/// Undoes ShowDriveMode for the given category, skipping unassigned fields, and brings the
	/// setting button back through ShowSettingButton.
	/// </summary>
	public void HideDriveMode(string category)
    {
        if (category.Equals("jw"))
        {
            if(menuJWHeader != null)
            {
                menuJWHeader.SetActive(true);
            }
            if(menuJWAction != null)
            {
                menuJWAction.SetActive(true);
            }
            if(driveModeJWPanel != null)
            {
                driveModeJWPanel.SetActive(false);
            }
        }
        else
        {
            if (menuHeader != null)
            {
                menuHeader.SetActive(true);
            }
            if (menuAction != null)
            {
                menuAction.SetActive(true);
            }
            if(driveModePanel != null)
            {
                driveModePanel.SetActive(false);
            }
        }
        if(joystick != null)
        {
            joystick.SetActive(false);
        }
        ShowSettingButton(category);
    }

    public void ShowSettingButton(string category)
    {
        if (category.Equals("jw"))
        {
            if(settingJWButton != null)
            {
                settingJWButton.gameObject.SetActive(true);
            }
        }
        else
        {
            if(settingButton != null)
            {
                settingButton.gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Shows only one panel; ShowUI calls HideUIPanel first so the other category's panel does not
    /// stay visible.
    /// </summary>
    public void ShowUIPanel(string category){
		if(category.Equals("jw")){
            if (menuJWPanel != null)
            {
                menuJWPanel.SetActive(true);
            }
		} else {
            if (menuPanel != null)
            {
                menuPanel.SetActive(true);
            }
		}
	}

	public void HideUIPanel(){
        if (menuPanel != null)
        {
            menuPanel.SetActive(false);
        }
        if (menuJWPanel != null)
        {
            menuJWPanel.SetActive(false);
        }
	}

	/// <summary>
	/// The view and action toggles depend on flags set by SetSubMenu, so that call must come first.
	/// The other category's header is hidden here, while the hint and rotate buttons are shown
	/// whenever they are assigned.
	/// </summary>
	public void ShowUIHeader(string category){
        if (category.Equals("jw"))
        {
            if (viewJWButton != null && isViewAvailable) { viewJWButton.gameObject.SetActive(true); }
			if(actionJWButton != null && isActionAvailable) { actionJWButton.gameObject.SetActive(true); }
            if (hintJWButton != null) { hintJWButton.gameObject.SetActive(true); }
            if (menuHeader != null)
            {
                menuHeader.SetActive(false);
            }
            if (menuJWHeader != null)
            {
                menuJWHeader.SetActive(true);
            }
        }
        else
        {
            if (viewButton != null && isViewAvailable) { viewButton.gameObject.SetActive(true); }
			if (actionButton != null && isActionAvailable) { actionButton.gameObject.SetActive(true); }
            if (hintButton != null) { hintButton.gameObject.SetActive(true); }
            if (menuHeader != null)
            {
                menuHeader.SetActive(true);
            }
            if (menuJWHeader != null)
            {
                menuJWHeader.SetActive(false);
            }
        }
        if (rotateButton != null) { rotateButton.gameObject.SetActive (true); }

	}

    /// <summary>
    /// Also turns every view and action toggle off, so a header shown again starts with them unset.
    /// </summary>
    public void HideUIHeader(){
        if (viewButton != null) { viewButton.gameObject.SetActive(false);viewButton.isOn = false; }
		if (actionButton != null) { actionButton.gameObject.SetActive(false);actionButton.isOn = false; }
        if (hintButton != null) { hintButton.gameObject.SetActive(false); }

        if (viewJWButton != null) { viewJWButton.gameObject.SetActive(false);viewJWButton.isOn = false; }
		if (actionJWButton != null) { actionJWButton.gameObject.SetActive(false);actionJWButton.isOn = false; }
        if (hintJWButton != null) { hintJWButton.gameObject.SetActive(false); }

        if (rotateButton != null) { rotateButton.gameObject.SetActive(false); }
	}

	/// <summary>
	/// Does nothing when showLogo is false. For jw, the reseller name picks one logo; any other
	/// name, including the default empty string, shows the plain jw logo, and the legal logo
	/// appears with every jw logo. Other categories choose between two logos by the stored
	/// "location" preference.
	/// </summary>
	public void ShowLogo(string category, string resellerName = "", bool showLogo = true){
        if (!showLogo) { return; }
        if (category.Equals("jw"))
        {
            switch (resellerName)
            {
                case "ES":

                    if (logoJWES != null) { logoJWES.SetActive(true); }

                    break;

                case "FR":

                    if (logoJWFR != null) { logoJWFR.SetActive(true); }

                    break;

                case "care":

                    if (logoJWCare != null) { logoJWCare.SetActive(true); }

                    break;

                case "mellero":

                    if (logoJWMellero != null) { logoJWMellero.SetActive(true); }

                    break;

                case "NL":

                    if (logoJWNL != null) { logoJWNL.SetActive(true); }

                    break;

                case "VAR":

                    if (logoJWVAR != null) { logoJWVAR.SetActive(true); }

                    break;

                default:

                    if (logoJW != null) { logoJW.SetActive(true); }

                    break;
            }


            if (logoLegalJW != null) { logoLegalJW.SetActive(true); }
        }
        else
        {
            if (PlayerPrefs.GetString("location").Equals("russian"))
            {
                if (logoTest != null) { logoTest.SetActive(true); }
            }
            else
            {
                if (logo != null) { logo.SetActive(true); }
            }
        }
		    
	}

	/// <summary>
	/// Hides every logo of both sets, so ShowUI can call it before ShowLogo without tracking which
	/// logo was shown.
	/// </summary>
	public void HideLogo(){
		if (logo != null) { logo.SetActive(false); }
        if (logoTest != null) { logoTest.SetActive(false); }

        if (logoJW != null) { logoJW.SetActive(false); }
        if (logoJWES != null) { logoJWES.SetActive(false); }
        if (logoJWFR != null) { logoJWFR.SetActive(false); }
        if (logoJWCare != null) { logoJWCare.SetActive(false); }
        if (logoJWMellero != null) { logoJWMellero.SetActive(false); }
        if (logoJWNL != null) { logoJWNL.SetActive(false); }
        if (logoJWVAR != null) { logoJWVAR.SetActive(false); }
        if (logoLegalJW != null) { logoLegalJW.SetActive(false); }
	}

	/// <summary>
	/// Passing true shows the AR menus and camera panel, enables target rotation and turns XR off
	/// in handheld AR. Passing false shows the VR/AR menus, hides the camera panel, disables
	/// rotation and loads the "vuforia" XR device in handheld VR. The argument is stored, and its
	/// negation goes into maindata.current.ArVrViewBool.
	/// </summary>
	public void SwitchARVR(bool isVRMode){

		if (isVRMode) {
            menuARJWPanel.SetActive(true);
            menuVRARJWPanel.SetActive(false);
            menuARPanel.SetActive (true);
			menuVRARPanel.SetActive (false);
			cameraPanel.SetActive (true);
			EnableTrackerRotation (true);

			StartCoroutine (SwitcherXRSettings (false, string.Empty));

		} else {
            menuARJWPanel.SetActive(false);
            menuVRARJWPanel.SetActive(true);
            menuARPanel.SetActive (false);
			menuVRARPanel.SetActive (true);
			cameraPanel.SetActive (false);
			EnableTrackerRotation (false);

			StartCoroutine (SwitcherXRSettings (true, "vuforia"));

		}
		this.isVRMode = isVRMode;
		maindata.current.ArVrViewBool = !isVRMode;
	}

	/// <summary>
	/// Compares productName exactly. The first match stops the loop with foodObject set; when no
	/// entry matches, the reset inside the loop leaves foodObject null; with an empty or missing
	/// list the previous value stays.
	/// </summary>
	public void SearchFoodTracker(string foodName){
        if (trackedObjects != null)
        {
            foreach (DefaultTrackableEventHandlerWear4D tracker in trackedObjects)
            {
                if (tracker.productName.Equals(foodName))
                {
                    foodObject = tracker;
                    break;
                }
                foodObject = null;
            }

        }
    }

	public DefaultTrackableEventHandlerWear4D GetFood(){
		return foodObject;
	}

    /// <summary>
    /// Starts from ResetSubMenu, so only the listed events end up enabled. Play, Skeleton and
    /// Driver mark the action group available, and Lock, HoloMode, VRAR and VRMode mark the view
    /// group; unknown names are ignored. Example: events {"Play","Lock"} with category "jw" enable
    /// playJWButton and lockModeJWButton, set both flags and turn lock mode on.
    /// </summary>
    public void SetSubMenu(string category, string[] events, string productName)
    {
        ResetSubMenu();

        isActionAvailable = false;
        isViewAvailable = false;

        for (int i = 0; i < events.Length; i++)
        {
            switch (events[i])
            {
                case "Play":

                    isActionAvailable = true;

                    if (category.Equals("jw"))
                    {
                        playJWButton.interactable = true;
                    }
                    else
                    {
                        playButton.interactable = true;
                    }

                    break;

                case "Skeleton":

                    isActionAvailable = true;

                    if (category.Equals("jw"))
                    {
                        skeletonJWButton.interactable = true;
						skeletonInDriveJWButton.interactable = true;
                    }
                    else
                    {
                        skeletonButton.interactable = true;
						skeletonInDriveButton.interactable = true;
                    }


                    break;

                case "Driver":

                    isActionAvailable = true;

                    if (category.Equals("jw"))
                    {
                        driveJWButton.interactable = true;
                    }
                    else
                    {
                        driveButton.interactable = true;
                    }

                    break;

                case "Lock":

                    isViewAvailable = true;

                    if (category.Equals("jw"))
                    {
                        lockModeJWButton.interactable = true;
                    }
                    else
                    {
                        lockModeButton.interactable = true;
                    }

                    maindata.current.lockmode = true;
                    break;

                case "HoloMode":

                    isViewAvailable = true;

                    if (category.Equals("jw"))
                    {
                        holoModeJWButton.interactable = true;
                    }
                    else
                    {
                        holoModeButton.interactable = true;
                    }

                    break;

                case "VRAR":

                    isViewAvailable = true;

                    // On tablets the VRAR button stays disabled, although the view group is still
                    // marked available.
                    if (!WOWAppData.Instance.isTablet)
                    {
                        if (category.Equals("jw"))
                        {
                            VRARModeJWButton.interactable = true;
                        }
                        else
                        {
                            VRARModeButton.interactable = true;
                        }
                    }

                    break;

                case "VRMode":

                    isViewAvailable = true;

                    // There is only a generic VR mode button, used for both categories.
                    VRModeButton.interactable = true;
					maindata.vrmodeStyle = productName;

                    break;

            }
        }
    }

    /// <summary>
    /// Clears the shared lock mode and VR style, disables every sub-menu button of both sets, turns
    /// their toggles off, and hides both drive panels and the joystick; unassigned fields are
    /// skipped.
    /// </summary>
    public void ResetSubMenu()
    {
        maindata.current.lockmode = false;
        maindata.vrmodeStyle = string.Empty;

        if (VRModeButton != null) { VRModeButton.interactable = false; }
        if (holoModeButton != null) { holoModeButton.interactable = false; }
        if (VRARModeButton != null) { VRARModeButton.interactable = false; }
        if (lockModeButton != null) { lockModeButton.interactable = false; }
        if (playButton != null) { playButton.interactable = false;playButton.isOn = false; }
		if (skeletonButton != null) { skeletonButton.interactable = false;skeletonButton.isOn = false; }
		if (skeletonInDriveButton != null) { skeletonInDriveButton.interactable = false;skeletonInDriveButton.isOn = false; }
		if (driveButton != null) { driveButton.interactable = false; }
		if (driveModePanel != null) { driveModePanel.SetActive(false); }

        if (holoModeJWButton != null) { holoModeJWButton.interactable = false; }
        if (VRARModeJWButton != null) { VRARModeJWButton.interactable = false; }
        if (lockModeJWButton != null) { lockModeJWButton.interactable = false; }
        if (playJWButton != null) { playJWButton.interactable = false;playJWButton.isOn = false; }
		if (skeletonJWButton != null) { skeletonJWButton.interactable = false;skeletonJWButton.isOn = false; }
		if (skeletonInDriveJWButton != null) { skeletonInDriveJWButton.interactable = false;skeletonInDriveJWButton.isOn = false; }
		if (driveJWButton != null) { driveJWButton.interactable = false; }
		if (driveModeJWPanel != null) { driveModeJWPanel.SetActive(false); }

        if (joystick != null) { joystick.SetActive(false); }
    }

	/// <summary>
	/// Hides the sub-menu buttons themselves rather than disabling them, and expects every one of
	/// them to be assigned.
	/// </summary>
	public void HideAllSubMenu(){
		VRModeButton.gameObject.SetActive (false);
		holoModeButton.gameObject.SetActive (false);
		VRARModeButton.gameObject.SetActive (false);
		lockModeButton.gameObject.SetActive (false);
		playButton.gameObject.SetActive (false);
		skeletonButton.gameObject.SetActive (false);
		driveButton.gameObject.SetActive(false);
		driveModePanel.SetActive (false);

		holoModeJWButton.gameObject.SetActive (false);
		VRARModeJWButton.gameObject.SetActive (false);
		lockModeJWButton.gameObject.SetActive (false);
		playJWButton.gameObject.SetActive (false);
		skeletonJWButton.gameObject.SetActive (false);
		driveJWButton.gameObject.SetActive(false);
		driveModeJWPanel.SetActive (false);
	}

	/// <summary>
	/// Replaces the current scene, since LoadSceneAsync defaults to single mode, and finishes when
	/// loading completes.
	/// </summary>
	IEnumerator LoadScene(string sceneName){
		AsyncOperation _async = SceneManager.LoadSceneAsync (sceneName);
		yield return _async;
	}

	/// <summary>
	/// SetSubMenu runs before ShowUIHeader because it sets the flags that the header reads. Each
	/// show step follows the matching hide, so only the selected category's panel, header and logo
	/// stay visible; with no selection it falls back to HideUI.
	/// </summary>
	public void ShowUI(){
		if (selectedObject != null) {
			SetSubMenu(selectedObject.Category, selectedObject.events, selectedObject.productName);

			HideUIPanel ();
			ShowUIPanel (selectedObject.Category);

			HideUIHeader ();
			ShowUIHeader (selectedObject.Category);

			HideLogo ();
            ShowLogo(selectedObject.Category, selectedObject.nama_reseller);
		} else {
			HideUI ();
		}
	}

	/// <summary>
	/// Closes drive mode in the selected target's category when there is one, then clears the
	/// sub-menu, header and logos of both sets; the main panel stays as it is.
	/// </summary>
	public void HideUI(){
        if (selectedObject != null)
        {
            HideDriveMode(selectedObject.Category);
        }
		ResetSubMenu ();
		HideUIHeader ();
		HideLogo ();
	}

	/// <summary>
	/// Loads the info text for the target's product and category, then fills the info panel's image
	/// and language text; a null target is ignored.
	/// </summary>
	public void ShowInfo(DefaultTrackableEventHandlerWear4D tracker){
        if (tracker == null) { return; }
		Language.Instance.LoadInfoScript (tracker.productName, tracker.Category);
        infoPanel.GetImageInfo(tracker.productName, tracker.Category);
        infoPanel.GetLanguageText(tracker.Category);
	}

	/// <summary>
	/// The loading screen and isChangeScene are set before the load starts, so targets lost while
	/// the old scene unloads do not trigger RemoveTrackedObject's reset. Each listed Scene value
	/// maps to one scene name.
	/// </summary>
	public void ChangeScene(WOWEnums.Scene nextScene, string category){

        NotificationPanelController.Instance.HideNotification();

        ShowLoadingScreen(true, category);
        Instance.isChangeScene = true;

		SoundManager.Instance.StopAllBGM ();

		string sceneName = string.Empty;

		switch (nextScene) {
			case WOWEnums.Scene.AR_MODE :

				sceneName = "Wow4DPlus";

				break;

			case WOWEnums.Scene.LOCK_MODE :

				sceneName = "CameraFeature";

				break;

			case WOWEnums.Scene.HOLO_MODE :

				sceneName = "HoloMode";

				break;

			case WOWEnums.Scene.VR_MODE :

				sceneName = "VRModeScn";

				break;
		}

		StartCoroutine (LoadScene (sceneName));

	}

    /// <summary>
    /// An empty category falls back to the selected target's category, or to Language's current
    /// category when nothing is selected; "jw" uses the jw loading screen and anything else the
    /// generic one.
    /// </summary>
    public void ShowLoadingScreen(bool show, string category = "")
    {
        if (category.Equals(string.Empty))
		{
			category = selectedObject != null ? selectedObject.Category : Language.Instance.GetCategory();
		}

        if (category.Equals("jw"))
        {
            loadingScreenJW.SetActive(show);
        }
        else
        {
            loadingScreen.SetActive(show);
        }
	}

	/// <summary>
	/// Keeps the target until the user answers and opens the prompt for its category with the
	/// reminder toggle reset to off; a null target is ignored.
	/// </summary>
	public void ShowDownloadPermission(DefaultTrackableEventHandlerWear4D downloadedObject){

        if (downloadedObject == null) { return; }

		this.downloadedObject = downloadedObject;
		if (this.downloadedObject.Category.Equals ("jw")) {
			downloadReminderToggleJW.isOn = false;
			downloadPermissionPanelJW.SetActive (true);
		} else {
			downloadReminderToggle.isOn = false;
			downloadPermissionPanel.SetActive (true);
		}
	}

	public void DownloadPermitted(){
        if (downloadedObject == null) { return; }

        // Reads the toggle of whichever prompt is open, so this must happen before
        // HideDownloadPermission closes them. The preference is written only once, and a later
        // unticked answer does not remove it.
        bool isReminded = (downloadPermissionPanel.activeSelf && downloadReminderToggle.isOn) || (downloadPermissionPanelJW.activeSelf && downloadReminderToggleJW.isOn);
		if (!PlayerPrefs.HasKey ("downloadPermission") && isReminded) {
			PlayerPrefs.SetInt ("downloadPermission", 1);
		}

		downloadedObject.PrepareAsset ();
		HideDownloadPermission ();
	}

	public void DownloadNotPermitted(){
		downloadedObject = null;
		HideDownloadPermission ();
	}

	void HideDownloadPermission(){
		downloadPermissionPanel.SetActive (false);
		downloadPermissionPanelJW.SetActive (false);
	}

	/// <summary>
	/// Accepting calls GoToPlayStore, and declining calls CancelRate, which changes nothing.
	/// </summary>
	void ShowRateUsUI(){
        NotificationPanelController.Instance.ShowNotification(WOWEnums.NotificationType.APP_RATING, GoToPlayStore, CancelRate, !isRequired);
    }

	/// <summary>
	/// Rating prompt schedule: with count 0 it fires once 7 or more whole days have passed
	/// since lastDate; with count 1 or 2 it fires after 120 days or more; from count 3 on it never
	/// fires. Once isRating is stored by GoToPlayStore no prompt is shown again.
	/// </summary>
	void RatingInterval(){
		int count = PlayerPrefs.GetInt ("counting");
		if (!PlayerPrefs.HasKey ("isRating")) {
			DateTime currentDate = DateTime.Now;
            // Expects lastDate to hold a dd/MM/yyyy date written earlier; the same format is used
            // when it is stored below.
            DateTime lastDate = DateTime.ParseExact(PlayerPrefs.GetString("lastDate"), "dd/MM/yyyy", null);
			if (count == 0) {
				if (CheckDate (lastDate, currentDate) >= 7) {
					ShowRateUsUI ();
					// The counter and date advance as soon as the prompt is shown, so a declined
					// prompt still moves to the next interval. Example: count 0 and 8 days since
					// lastDate shows the prompt and stores count 1 with today's date, and the next
					// prompt then needs 120 days.
					PlayerPrefs.SetInt ("counting", count + 1);
					PlayerPrefs.SetString ("lastDate", currentDate.ToString ("dd/MM/yyyy"));
				}
			} else if (count > 0 && count < 3) {
				if (CheckDate (lastDate, currentDate) >= 120) {
					ShowRateUsUI ();
					PlayerPrefs.SetInt ("counting", count + 1);
					PlayerPrefs.SetString ("lastDate", currentDate.ToString ("dd/MM/yyyy"));
				}

			}
		}
	}

	/// <summary>
	/// Storing isRating makes RatingInterval skip every later check.
	/// </summary>
	void GoToPlayStore(){
		Application.OpenURL ("market://details?id=com.RalveZa.Wow4D");
		PlayerPrefs.SetString ("isRating", "alreadyRating");
        NotificationPanelController.Instance.HideNotification();
    }

	void CancelRate(){
	}

	/// <summary>
	/// GetComponentsInChildren includes the object itself but skips inactive children in this
	/// overload, which is why it is called after the cursor is activated.
	/// </summary>
	void EnableRendererAndCollider(Transform objTransform, bool isEnabled){
		Renderer[] rends = objTransform.GetComponentsInChildren<Renderer> ();
		Collider[] cols = objTransform.GetComponentsInChildren<Collider> ();
		foreach (Renderer r in rends) {
			r.enabled = isEnabled;
		}
		foreach (Collider c in cols) {
			c.enabled = isEnabled;
		}

	}

	/// <summary>
	/// The device loads at the start of the next frame, so XR is turned on or off one frame later,
	/// before the viewer mode is set.
	/// </summary>
	IEnumerator SwitcherXRSettings(bool isEnabled, string deviceName){
		// The loading screen covers the switch and is hidden one end of frame plus 0.1 seconds
		// after the viewer mode is set; the empty category lets ShowLoadingScreen pick the
		// selected target's.
		ShowLoadingScreen (true, string.Empty);
		XRSettings.LoadDeviceByName (deviceName);
		yield return null;
		XRSettings.enabled = isEnabled;

		if (isEnabled) {
			SetARVRMode ();
		} else {
			SetARMode ();
		}

		yield return new WaitForEndOfFrame ();
		yield return new WaitForSeconds (0.1f);
		ShowLoadingScreen (false, string.Empty);
	}

	/// <summary>
	/// Builds a custom viewer description with fixed lens, tray and distortion values and a
	/// finger-touch button, applies it to the mixed reality controller, and only then switches to
	/// handheld VR.
	/// </summary>
	void SetARVRMode(){
		ICustomViewerParameters viewerParameter = Device.Instance.CreateCustomViewerParameters (1, "Vr Luna", "RalveZa");
		viewerParameter.SetButtonType (ViewerButtonType.FingerTouch);
		viewerParameter.SetScreenToLensDistance (0.070f);
		viewerParameter.SetInterLensDistance (0.060f);
		viewerParameter.SetTrayAlignment (ViewerTrayAlignment.Centre);
		viewerParameter.SetLensCentreToTrayDistance (0.035f);
		viewerParameter.AddDistortionCoefficient (0.441f);
		viewerParameter.AddDistortionCoefficient (0.156f);
		viewerParameter.SetFieldOfView (new Vector4 (40, 40, 40, 40));
		viewerParameter.SetContainsMagnet (false);

		MixedRealityController.Instance.SetViewerParameters (viewerParameter);
		MixedRealityController.Instance.SetMode (MixedRealityController.Mode.HANDHELD_VR);
	}

	void SetARMode(){
		MixedRealityController.Instance.SetMode (MixedRealityController.Mode.HANDHELD_AR);
	}

	void CloseApp(){
		Application.Quit ();
	}

	/// <summary>
	/// Before any tracker can report, creates the tracked list, resets the selection and
	/// scene-change state, and makes sure the thumbnail and cache folders exist. A duplicate
	/// controller destroys its GameObject after doing this setup.
	/// </summary>
	void Awake(){

		trackedObjects = new List<DefaultTrackableEventHandlerWear4D> ();
		selectedObject = null;
        isChangeScene = false;

		if (!Directory.Exists (WOWConfig.GetThumbTexPath ())) {
			Directory.CreateDirectory (WOWConfig.GetThumbTexPath ());
		}
		if (!Directory.Exists (WOWConfig.GetCachePath ())) {
			Directory.CreateDirectory (WOWConfig.GetCachePath ());
		}

		if (Instance == null) {
			Instance = this;
		} else if (Instance != this) {
			Destroy (gameObject);
		}
	}

	/// <summary>
	/// Any category other than "jw" shows the generic panel. The rating check runs once per scene
	/// start, and the header stays hidden until a target is selected.
	/// </summary>
	void Start(){
        if (Language.Instance.GetCategory().Equals("jw"))
        {
            ShowUIPanel("jw");
        }
        else
        {
            ShowUIPanel("dino");
        }
        RatingInterval ();
		HideUIHeader ();
	}

	/// <summary>
	/// Once any of the three permissions is missing, the notice is shown once with CloseApp as its
	/// action, and every later frame returns at the top, so target pruning stops too.
	/// </summary>
	void Update(){
        if (isPermissionDenied) { return; }

        if (!WOWAppData.Instance.isRecordAudioPermitted || !WOWAppData.Instance.isTakePicturePermitted || !WOWAppData.Instance.isWriteStoragePermitted)
        {
            isPermissionDenied = true;
            NotificationPanelController.Instance.ShowNotification(WOWEnums.NotificationType.PERMISSION_DENIED, CloseApp, null, false);
        }

        try
        {
            // Iterates over a copy because RemoveTrackedObject changes the list. A target whose
            // model has been deactivated is treated as lost, and any exception in this sweep is
            // discarded, so the sweep runs again next frame.
            if (trackedObjects != null && trackedObjects.Count > 0)
            {
                foreach (DefaultTrackableEventHandlerWear4D tracker in trackedObjects.ToArray())
                {
                    if (!tracker.threeDObject.activeSelf)
                    {
                        RemoveTrackedObject(tracker);
                    }
                }
            }
        }
        catch (Exception) { 
        
        }
	}
}
