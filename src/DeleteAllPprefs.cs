/*
 * Clears every PlayerPrefs key when its object starts, then logs a warning.
 */
using UnityEngine;

public class DeleteAllPprefs : MonoBehaviour
{
    private void Start()
    {
        PlayerPrefs.DeleteAll();
        Debug.LogWarning("deleted");
    }
}
