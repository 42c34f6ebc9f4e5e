using UnityEngine;
using Vuforia;

/// <summary>
/// Switches the AR camera between the rear and the front camera. isCameraDepan stores "depan"
/// for the front camera and "belakang" for the rear one, for pinchZoomLibrary.
/// </summary>
public class CameraDeviceController : MonoBehaviour
{
    public bool isReady;
    public bool isFrontFacing;

    void Start()
    {
        isFrontFacing = CameraDevice.Instance.GetCameraDirection() == CameraDevice.CameraDirection.CAMERA_FRONT;
        StoreDirection();
        isReady = true;
    }

    public void SwapCamera()
    {
        isReady = false;
        CameraDevice.CameraDirection direction = isFrontFacing ? CameraDevice.CameraDirection.CAMERA_BACK : CameraDevice.CameraDirection.CAMERA_FRONT;
        CameraDevice.Instance.Stop();
        CameraDevice.Instance.Deinit();
        CameraDevice.Instance.Init(direction);
        CameraDevice.Instance.Start();
        isFrontFacing = !isFrontFacing;
        StoreDirection();
        isReady = true;
    }

    private void StoreDirection()
    {
        PlayerPrefs.SetString("isCameraDepan", isFrontFacing ? "depan" : "belakang");
    }
}
