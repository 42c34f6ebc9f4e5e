using UnityEngine;
using UnityEngine.UI;
using System.Collections;
#if UNITY_EDITOR
using UnityEditor;
#endif

public class RecordScreenVideo : MonoBehaviour {
    public static bool recording;
    public GameObject popUpViewLastVideo;
    public GameObject popUpViewLastVideojw;
    public GameObject popUpViewLastVideospace;
    public Image imgPoint;

    public static float time = 0;

    public static string folderpath;

    private recvideo recVideoFunction;

    void Awake() {
        recVideoFunction = imgPoint.transform.parent.GetComponent<recvideo>();
    }

    void Start() {
    }

    void Update() {
        if (recording) {
            time += Time.deltaTime * 0.2f;
            imgPoint.transform.GetChild(0).GetComponent<Image>().fillAmount = Mathf.Clamp(time, 0, 1);

            if (imgPoint.transform.GetChild(0).GetComponent<Image>().fillAmount == 1) {
                recording = false;
                time = 0;
                imgPoint.gameObject.SetActive(false);
                imgPoint.transform.GetChild(0).GetComponent<Image>().fillAmount = 0;
                recVideoFunction.StopRecording();
                StartCoroutine(SaveVideo());
            }
        }
    }

    public void popUpViewLAstVideoRec() {
        if (maindata.Category.Equals("jw")) {
            popUpViewLastVideojw.SetActive(false);
        } else {
            popUpViewLastVideo.SetActive(false);
        }
        string videoName = "Wow4D" + System.DateTime.Now.ToString("yyyyMMddHHmmss") + ".mp4";
        string tempFilePath = recVideoFunction.GetFilePath().Replace("file://", string.Empty);
        NativeGallery.SaveVideoToGallery(tempFilePath, "Wow4D", videoName, null);

        NotificationPanelController.Instance.ShowNotification(WOWEnums.NotificationType.VIDEO_SAVED, NotificationPanelController.Instance.HideNotification);
    }

    private IEnumerator SaveVideo() {
        NotificationPanelController.Instance.ShowNotification(WOWEnums.NotificationType.PLEASE_WAIT);

        while (recVideoFunction.GetFilePath().Equals(string.Empty)) {
            yield return null;
        }

        NotificationPanelController.Instance.ShowNotification(WOWEnums.NotificationType.VIDEO_SAVING, SaveRecording, CancelRecording, true);
    }

    private void SaveRecording() {
        NotificationPanelController.Instance.HideNotification();

        string videoName = "Wow4D" + System.DateTime.Now.ToString("yyyyMMddHHmmss") + ".mp4";
        string tempFilePath = recVideoFunction.GetFilePath();

        tempFilePath = tempFilePath.Replace("file://", string.Empty);
        NativeGallery.SaveVideoToGallery(tempFilePath, "Wow4D", videoName, null);

        NotificationPanelController.Instance.ShowNotification(WOWEnums.NotificationType.VIDEO_SAVED, NotificationPanelController.Instance.HideNotification);
    }

    private void CancelRecording() {
    }

    public void taken() {
        transform.GetComponent<ShareScreenShoot>().shoot();
    }

    public void GetVideoPaths() {
    }
}
