using System.Collections;
using System.IO;
using UnityEngine;

/// <summary>
/// Captures the screen, asks whether to keep it and saves it to the gallery.
/// </summary>
public class ShareScreenShoot : MonoBehaviour
{
    private string filePath;
    private string fileName;

    public void shoot()
    {
        StartCoroutine(Capture());
    }

    private IEnumerator Capture()
    {
        // Waits for the frame to finish rendering so the capture holds the whole frame.
        yield return new WaitForEndOfFrame();
        // Names have one-second precision: two shots in the same second share a file and the later
        // overwrites it.
        fileName = "Wow4D" + System.DateTime.Now.ToString("yyyyMMddHHmmss") + ".png";
        filePath = Path.Combine(Application.persistentDataPath, fileName);
        ScreenCapture.CaptureScreenshot(filePath);
        NotificationPanelController.Instance.ShowNotification(WOWEnums.NotificationType.PICTURE_SAVING, SavePicture, CancelPicture, true);
    }

    private void SavePicture()
    {
        NotificationPanelController.Instance.HideNotification();
        NativeGallery.SaveImageToGallery(filePath, "Wow4D", fileName);
        NotificationPanelController.Instance.ShowNotification(WOWEnums.NotificationType.PHOTO_SAVED, NotificationPanelController.Instance.HideNotification);
    }

    private void CancelPicture()
    {
    }
}
