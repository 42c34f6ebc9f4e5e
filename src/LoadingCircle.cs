using UnityEngine;

/// <summary>
/// Spins a loading icon around Z at a fixed speed.
/// </summary>
public class LoadingCircle : MonoBehaviour
{
    private RectTransform rectComponent;
    private float rotateSpeed = 200f;

    // Use this for initialization
    void Start()
    {
        rectComponent = GetComponent<RectTransform>();
    }

    // Update is called once per frame
    void Update()
    {
        // Scaled by deltaTime, so it turns 200 degrees per second whatever the frame rate.
        rectComponent.Rotate(0f, 0f, rotateSpeed * Time.deltaTime);
    }
}
