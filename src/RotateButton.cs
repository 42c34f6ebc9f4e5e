using UnityEngine;
using Vuforia;

public class RotateButton : MonoBehaviour
{
    public void OnClick()
    {
        // Each press moves the selected card's model to the other holder: the rotated one first,
        // then back.
        DefaultTrackableEventHandlerWear4D tracker = ARSceneController.Instance.GetSelectedTracker();
        tracker.isRotate90 = !tracker.isRotate90;
        GameObject holder = tracker.isRotate90 ? tracker.threeDObject : tracker.rotatedObject;
        if (holder.transform.childCount > 0)
        {
            tracker.Rotate90(holder.transform.GetChild(0).gameObject, !tracker.isRotate90);
        }
    }
}
