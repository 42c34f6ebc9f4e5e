/*
 * Steers this object from the Horizontal and Vertical input axes: yaw about Y and motion along its
 * forward axis.
 */
using UnityEngine;

public class ControllingRover : MonoBehaviour
{
    public float movementSpeed = 10f;
    public float turningSpeed = 60f;

    // Update is called once per frame
    void Update()
    {
        // Time.deltaTime makes turningSpeed degrees per second.
        float turn = UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager.GetAxis("Horizontal") * turningSpeed * Time.deltaTime;
        transform.Rotate(0, turn, 0);
        float move = UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager.GetAxis("Vertical") * movementSpeed * Time.deltaTime;
        transform.Translate(0, 0, move);
    }
}
