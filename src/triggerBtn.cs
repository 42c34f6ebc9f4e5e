using UnityEngine;
using Vuforia;

/// <summary>
/// A tap on the model shows its card's info.
/// </summary>
public class triggerBtn : MonoBehaviour
{
    private DefaultTrackableEventHandlerWear4D tracker;

    public void SetTracker(DefaultTrackableEventHandlerWear4D tracker)
    {
        this.tracker = tracker;
    }

    void OnMouseDown()
    {
        ARSceneController.Instance.ShowInfo(tracker);
    }
}
