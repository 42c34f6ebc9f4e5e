using UnityEngine;
using Vuforia;

/// <summary>
/// Keeps the AR camera in continuous focus while enabled.
/// </summary>
public class Autofocus : MonoBehaviour
{
    void OnEnable()
    {
        CameraDevice.Instance.SetFocusMode(CameraDevice.FocusMode.FOCUS_MODE_CONTINUOUSAUTO);
    }

    void OnDisable()
    {
        CameraDevice.Instance.SetFocusMode(CameraDevice.FocusMode.FOCUS_MODE_NORMAL);
    }
}
