/*
 * Lets a toggle play the selected tracker's action animations one at a time. OnEnable fetches the
 * Animator and counts its parameters whose names contain "action". A tap while the Animator is
 * idle fires the next action trigger, and Update keeps isPlaying and the toggle in step with
 * whether the Animator has left idle. Disabling returns the Animator to idle and clears the
 * toggle.
 */
using UnityEngine;
using UnityEngine.UI;

public class pilihAnim : MonoBehaviour {
    /// <summary>
    /// Stays at 1 until OnEnable counts the action parameters.
    /// </summary>
    private int parameterSize = 1;

    [HideInInspector]
    public Animator anims;

    private int parameterTemp;

    /// <summary>
    /// Static, so it is shared by all instances; each instance writes it on enable, disable, tap
    /// and every frame.
    /// </summary>
    public static AnimatorStateInfo currentState;
    private AnimatorControllerParameter[] parameters;
    private Toggle thisToggle;
    private bool isPlaying;

    /// <summary>
    /// Turning the toggle off while an action plays is undone, so it cannot be cleared
    /// mid-animation; Update clears it once idle resumes.
    /// </summary>
    public void OnClick(Toggle change) {
        if (change.isOn && !isPlaying) {
            TapAnim();
        } else if (isPlaying && !change.isOn) {
            change.isOn = true;
        }
    }

    private void GetParameterSize() {
        parameterSize = 0;
        for (int i = 0; i < anims.parameterCount; i++) {
            if (parameters[i].name.Contains("action")) {
                parameterSize++;
            }
        }
    }

    /// <summary>
    /// Does nothing unless layer 0 is in the idle state, so taps during an action are ignored.
    /// </summary>
    public void TapAnim() {
        if (anims != null) {
            currentState = anims.GetCurrentAnimatorStateInfo(0);

            if (currentState.IsName("idle")) {
                ARSceneController.Instance.GetSelectedTracker().actionIndex++;
                // Cycles actionIndex from 1 to parameterSize. With 4 action parameters that is
                // 1, 2, 3, 4, 1; index 0 is skipped after wrapping.
                if (ARSceneController.Instance.GetSelectedTracker().actionIndex > parameterSize) {
                    ARSceneController.Instance.GetSelectedTracker().actionIndex = 1;
                }
                anims.SetTrigger("action" + ARSceneController.Instance.GetSelectedTracker().actionIndex);
            }
        }
    }

    private void OnEnable() {
        Vuforia.DefaultTrackableEventHandlerWear4D tracker = ARSceneController.Instance.GetSelectedTracker();
        anims = tracker.GetActionAnimator();

        if (anims != null) {
            parameters = anims.parameters;
            GetParameterSize();
            currentState = anims.GetCurrentAnimatorStateInfo(0);
            anims.gameObject.SetActive(true);
        } else {
            Debug.Log("ANIMS NULL!");
        }
    }

    private void OnDisable() {
        if (anims != null) {
            currentState = anims.GetCurrentAnimatorStateInfo(0);
            if (!currentState.IsName("idle")) {
                anims.Play("idle");
            }
        }
        // Runs even when anims is null, so the toggle always ends up off after disabling.
        isPlaying = false;
        thisToggle.isOn = false;
    }

    private void Awake() {
        thisToggle = gameObject.GetComponent<Toggle>();
        isPlaying = false;
    }

    private void Update() {
        if (anims != null) {
            currentState = anims.GetCurrentAnimatorStateInfo(0);
            if (isPlaying && currentState.IsName("idle")) {
                isPlaying = false;
                thisToggle.isOn = false;
            } else if (!isPlaying && !currentState.IsName("idle")) {
                isPlaying = true;
            }
        }
    }
}
