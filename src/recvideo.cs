using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The record button: starts a screen recording that RecordScreenVideo times, and hands the saved
/// file's path on when the recording ends.
/// </summary>
public class recvideo : MonoBehaviour
{
    [SerializeField] private Image imgPoint;
    [SerializeField] private SaveVideoButton saveVideoButton;

    private string filePath = string.Empty;

    public void StartRecording()
    {
        filePath = string.Empty;
        imgPoint.gameObject.SetActive(true);
        ScreenRecorder.StartRecording();
        RecordScreenVideo.recording = true;
    }

    public void StopRecording()
    {
        ScreenRecorder.StopRecording(path =>
        {
            filePath = "file://" + path;
            if (saveVideoButton != null)
            {
                saveVideoButton.SetPathAndPanel(filePath);
            }
        });
    }

    /// <summary>
    /// Empty until the recorded file has been written.
    /// </summary>
    public string GetFilePath()
    {
        return filePath;
    }
}
