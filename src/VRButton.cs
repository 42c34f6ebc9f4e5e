using System.Collections;
using UnityEngine;
using UnityEngine.XR;

public class VRButton : MonoBehaviour
{
    public void OnClick()
    {
        // The category is read before XR is enabled and is then passed on to the VR scene.
        string productCategory = ARSceneController.Instance.GetSelectedTracker().Category;
        StartCoroutine(LoadDevice("Vuforia"));

        // These values go into the singleton so they outlive the scene change.
        WOWAppData.Instance.markerName = ARSceneController.Instance.GetSelectedTracker().MarkerName;
        WOWAppData.Instance.productCategory = productCategory;

        ARSceneController.Instance.ChangeScene(WOWEnums.Scene.VR_MODE, productCategory);
    }

    /// <summary>
    /// The device loads at the start of the next frame, so XR is turned on one frame later.
    /// </summary>
    IEnumerator LoadDevice(string deviceName)
    {
        XRSettings.LoadDeviceByName(deviceName);
        yield return null;
        XRSettings.enabled = true;
    }

    // Use this for initialization
    void Start ()
    {

    }

    // Update is called once per frame
    void Update ()
    {
		
	}
}
