using UnityEngine;
using Vuforia;

public class HoloButton : MonoBehaviour
{
    public void OnClick()
    {
        // The hologram scene reads the selected card's product and placement from the singleton.
        DefaultTrackableEventHandlerWear4D tracker = ARSceneController.Instance.GetSelectedTracker();
        ModelController modelController = tracker.GetModelController();
        WOWAppData.Instance.productName = tracker.productName;
        WOWAppData.Instance.productCategory = tracker.Category;
        WOWAppData.Instance.holoModePosition = modelController.hologramPosition;
        WOWAppData.Instance.holoModeScale = modelController.hologramScale;

        // Scene change comes last so every WOWAppData field is written before the hologram scene
        // starts reading it.
        ARSceneController.Instance.ChangeScene(WOWEnums.Scene.HOLO_MODE, tracker.Category);
    }
}
