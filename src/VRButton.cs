using UnityEngine;
using UnityEngine.XR;

public class VRButton : MonoBehaviour
{
    public void OnClick()
    {
        // The category is read before XR is enabled and is then passed on to the VR scene.
        string productCategory = ARSceneController.Instance.GetSelectedTracker().Category;
        XRSettings.LoadDeviceByName("Vuforia");
        XRSettings.enabled = true;

        // These values go into the singleton so they outlive the scene change.
        WOWAppData.Instance.markerName = ARSceneController.Instance.GetSelectedTracker().MarkerName;
        WOWAppData.Instance.productCategory = productCategory;

        ARSceneController.Instance.ChangeScene(WOWEnums.Scene.VR_MODE, productCategory);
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
