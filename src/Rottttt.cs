using UnityEngine;

/// <summary>
/// Turns its model about the vertical axis with a one-finger drag.
/// </summary>
public class Rottttt : MonoBehaviour
{
    public float speed = 0.5f;

    void Update()
    {
        if (Input.touchCount == 1)
        {
            Touch touch = Input.GetTouch(0);
            if (touch.phase == TouchPhase.Moved)
            {
                transform.Rotate(0, -touch.deltaPosition.x * speed, 0, Space.Self);
            }
        }
    }
}
