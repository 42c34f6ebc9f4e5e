/*
 * Turns off the Vuforia background plane under this object once, on the first frame.
 */
using UnityEngine;
using Vuforia;

public class BackgroundOff : MonoBehaviour {
    private bool mBackgroundWasSwitchedOff = false;

    void Update () {
        if (!mBackgroundWasSwitchedOff)
        {
            var bgPlane = GetComponentInChildren<BackgroundPlaneBehaviour>();
            if (bgPlane.enabled)
            {
                bgPlane.enabled = false;
            }
            // Set regardless, so the lookup never repeats.
            mBackgroundWasSwitchedOff = true;
        }
    }
}
