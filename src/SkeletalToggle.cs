/*
 * Passes the state of the attached Toggle on to the selected tracker's skeletal display. The
 * tracker is fetched each time the object is enabled. On disable, if a tracker was held, the
 * toggle is unchecked and the reference is dropped.
 */
using UnityEngine;
using UnityEngine.UI;
using Vuforia;

[RequireComponent(typeof(Toggle))]
public class SkeletalToggle : MonoBehaviour
{
    private Toggle thisToggle;
    private DefaultTrackableEventHandlerWear4D tracker;

    public void OnClick(Toggle change)
    {
        if (tracker != null)
        {
            tracker.ShowSkeletal(change.isOn);
        }
    }

    private void OnEnable()
    {
        tracker = ARSceneController.Instance.GetSelectedTracker();
    }

    private void OnDisable()
    {
        if (tracker != null)
        {
            thisToggle.isOn = false;
            tracker = null;
        }
    }

    // Use this for initialization
    void Awake ()
    {
        thisToggle = gameObject.GetComponent<Toggle>();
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
