using UnityEngine;

/// <summary>
/// Hides its object on the first frame that any touch is present.
/// </summary>
public class CloseOnTouch : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (gameObject.activeSelf && Input.touchCount > 0)
        {
            gameObject.SetActive(false);
        }
    }
}
