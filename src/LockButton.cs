using UnityEngine;
using Vuforia;

public class LockButton : MonoBehaviour
{
    public void OnClick()
    {
        // The lock scene reads the selected card's product and photo placement from the singleton.
        DefaultTrackableEventHandlerWear4D tracker = ARSceneController.Instance.GetSelectedTracker();
        ModelController modelController = tracker.GetModelController();
        WOWAppData.Instance.productName = tracker.productName;
        WOWAppData.Instance.productCategory = tracker.Category;
        WOWAppData.Instance.photoModePosition = modelController.photoPosition;
        WOWAppData.Instance.photoModeScale = modelController.photoScale;
        WOWAppData.Instance.photoModeRotation = modelController.photoRotation;

        // Scene change comes last so the product and photo placement are all stored before the
        // lock scene reads them.
        ARSceneController.Instance.ChangeScene(WOWEnums.Scene.LOCK_MODE, tracker.Category);
    }
}
