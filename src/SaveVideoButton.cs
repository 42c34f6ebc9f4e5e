/*
 * Saves a recorded video into the device gallery, then restores the normal UI. SetPathAndPanel
 * must receive the recording path before OnClick. OnClick hides UIPanel, saves the video and shows
 * a notification whose callback is ShowUIPanel. OnCancelClick reaches the same restore step
 * directly, turning UICamera back on after OnEnable hid it.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class SaveVideoButton : MonoBehaviour
{
    [SerializeField]
    private GameObject UIPanel;

    [SerializeField]
    private GameObject UICamera;

    [SerializeField]
    private GameObject parentPanel;

    private string filePath;

    public void SetPathAndPanel(string filePath)
    {
        this.filePath = filePath;
    }

    public void OnClick()
    {
        string format = "yyyyMMddHHmmss";
        // The timestamp has one-second resolution, so two saves within the same second get the
        // same name.
        string file_name = "Wow4D" + DateTime.Now.ToString(format) + ".mp4";

        filePath = filePath.Replace("file://", string.Empty);

        NativeGallery.SaveVideoToGallery(filePath, "Wow4D", file_name);

        UIPanel.SetActive(false);
        NotificationPanelController.Instance.ShowNotification(WOWEnums.NotificationType.VIDEO_SAVED, ShowUIPanel);
    }

    public void OnCancelClick()
    {
        ShowUIPanel();
    }

    private void ShowUIPanel()
    {
        NotificationPanelController.Instance.HideNotification();
        parentPanel.SetActive(false);
        UIPanel.SetActive(true);
        UICamera.SetActive(true);
    }

    private void OnEnable()
    {
        UICamera.SetActive(false);
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
