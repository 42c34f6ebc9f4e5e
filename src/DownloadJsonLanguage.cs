/*
 * A MonoBehaviour whose Start and Update methods are empty, so it does nothing.
 */
using UnityEngine;
using UnityEngine.Networking;

public class DownloadJsonLanguage : MonoBehaviour
{
    void Start()
    {
    }
    void Update()
    {
    }
}
