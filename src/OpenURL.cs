/*
 * Opens the configured URL through Unity when clicked, unless URL is empty.
 */
using UnityEngine;

public class OpenURL : MonoBehaviour {
    public string URL;

    public void OnClick() {
        if(!URL.Equals(string.Empty)) {
            Application.OpenURL(URL);
        }
    }
}
