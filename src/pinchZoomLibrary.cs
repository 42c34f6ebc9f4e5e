/*
 * Turns touch gestures into transforms of an AR object. Two fingers pinch-scale this object's
 * parent and pan a target, and a one-finger horizontal drag spins the target about its local y
 * axis. The target is this object, or its parent when the category is "space"; scaling always
 * applies to the parent. The minimum, maximum and scale step start at zero until SetMinMaxSize
 * sets them.
 */
using UnityEngine;

public class pinchZoomLibrary : MonoBehaviour {
    private float jarakMove;
    private float TouchBegin;
    private float TouchMove;
    private Vector2 doubleTouchBegin;
    private Vector2 doubleTouchMove;
    private Vector2 jarakPan;

    private float maxsize;
    private float minsize;
    private float avgsize;

    private float speed = 0.25f;
    private string category = string.Empty;

    public static float focusFOV = 50.5f;
    private UnityEngine.EventSystems.EventSystem _eventSystem;

    private string isCameraSwitch;
    public static bool positioning;
    public static Transform postemp;
    /// <summary>
    /// doubleTouch stays true from the first two-finger frame until either finger ends. Meanwhile
    /// it blocks one-finger rotation, so lifting one finger of a pinch does not spin the object.
    /// </summary>
    private bool doubleTouch = false;
    private bool singleTouch = false;

    public void SetCategory(string category) {
        this.category = category;
    }

    public void SetMinMaxSize(float minSize, float maxSize, float speed) {
        minsize = minSize;
        maxsize = maxSize;
        // Scale change per pixel of pinch is the mean of the limits times 0.0025. With limits 0.5
        // and 1.5 the mean is 1, so each pixel changes the scale by 0.0025.
        avgsize = ((minsize + maxsize) / 2) * 0.0025f;
        this.speed = speed;
    }

    private void Start() {
        // Records the camera mode key read below; both known values lead to the same pan and
        // rotate math.
        PlayerPrefs.SetString("isCameraDepan", "belakang");
    }

    void Update() {
        Transform trans = this.transform;

        if (category.Equals("space")) {
            trans = this.transform.parent;
        }

        if (Input.touchCount == 2) {
            positioning = false;

            Touch touchZero = Input.GetTouch(0);
            Touch touchOne = Input.GetTouch(1);
            Vector2 touchZeroPreviousPosition = touchZero.position - touchZero.deltaPosition;
            Vector2 touchOnePreviousPosition = touchOne.position - touchOne.deltaPosition;
            float prevMagnitude = (touchZeroPreviousPosition - touchOnePreviousPosition).magnitude;
            float currentMagnitude = (touchZero.position - touchOne.position).magnitude;
            // Positive when the fingers move closer. For example, fingers 40 px closer with a
            // 0.0025 step cut each axis by 0.1 before it is clamped into [minsize, maxsize].
            float difference = prevMagnitude - currentMagnitude;

            this.transform.parent.localScale -= new Vector3(difference * avgsize, difference * avgsize, difference * avgsize);

            this.transform.parent.localScale = new Vector3(Mathf.Clamp(this.transform.parent.localScale.x, minsize, maxsize),
                                      Mathf.Clamp(this.transform.parent.localScale.y, minsize, maxsize),
                                      Mathf.Clamp(this.transform.parent.localScale.z, minsize, maxsize));

            // On the first two-finger frame both midpoints start equal, so any pan in that frame
            // moves by zero.
            if (!doubleTouch) {
                doubleTouchBegin = ((touchZero.position + touchOne.position) / 2);
                doubleTouchMove = ((touchZero.position + touchOne.position) / 2);

                doubleTouch = true;
                singleTouch = false;
            }

            float magni = Mathf.Abs(difference);
            // Panning runs only in frames where the pinch distance also changed by at least 0.2 px
            // and both fingers moved.
            if (magni >= 0.2f && touchZero.phase == TouchPhase.Moved && touchOne.phase == TouchPhase.Moved) {
                doubleTouchMove = ((touchZero.position + touchOne.position) / 2);

                jarakPan = (doubleTouchMove - doubleTouchBegin);

                // If the stored mode is neither value, newVector stays at the current position and
                // only the viewport clamp applies.
                Vector3 newVector = trans.localPosition;

                if (PlayerPrefs.GetString("isCameraDepan").Equals("depan")) {
                    newVector = new Vector3(trans.localPosition.x + (jarakPan.x * speed * Time.deltaTime), trans.localPosition.y + (jarakPan.y * speed * Time.deltaTime), trans.localPosition.z);
                } else if (PlayerPrefs.GetString("isCameraDepan").Equals("belakang")) {
                    newVector = new Vector3(trans.localPosition.x + (jarakPan.x * speed * Time.deltaTime), trans.localPosition.y + (jarakPan.y * speed * Time.deltaTime), trans.localPosition.z);
                }

                // The position is clamped to the viewport so the object cannot be panned off
                // screen. The local position is turned into a world point for this and back.
                Vector3 cameraPoint = Camera.main.WorldToViewportPoint(trans.parent.TransformPoint(newVector));
                cameraPoint.x = Mathf.Clamp01(cameraPoint.x);
                cameraPoint.y = Mathf.Clamp01(cameraPoint.y);

                newVector = trans.parent.InverseTransformPoint(Camera.main.ViewportToWorldPoint(cameraPoint));

                trans.localPosition = newVector;

                // Resetting the start point makes jarakPan a per-frame midpoint delta, scaled by
                // speed and deltaTime.
                doubleTouchBegin = ((touchZero.position + touchOne.position) / 2);
            }

            if (touchZero.phase == TouchPhase.Ended || touchOne.phase == TouchPhase.Ended) {
                doubleTouch = false;
            }
        }

        if (Input.touchCount == 1) {
            if (!doubleTouch) {
                Touch touchZero = Input.GetTouch(0);
                jarakMove = 0;

                if (!singleTouch) {
                    singleTouch = true;
                    // Start point of the drag, taken on the first single-touch frame.
                    TouchBegin = Input.GetTouch(0).position.x;

                    doubleTouch = false;
                }

                if (touchZero.phase == TouchPhase.Moved) {
                    TouchMove = Input.GetTouch(0).position.x;

                    // Horizontal movement since the last frame, in pixels. Rotation uses the
                    // negated value as degrees, so a 30 px drag to the right turns the target -30
                    // degrees about its local y axis.
                    jarakMove = -(TouchBegin - TouchMove);

                    TouchBegin = Input.GetTouch(0).position.x;

                    if (PlayerPrefs.GetString("isCameraDepan").Equals("depan")) {
                        trans.Rotate(0, -jarakMove, 0, Space.Self);
                    } else if (PlayerPrefs.GetString("isCameraDepan").Equals("belakang")) {
                        trans.Rotate(0, -jarakMove, 0, Space.Self);
                    }

                    positioning = false;
                }

                // Clearing singleTouch makes the next touch capture a fresh start point.
                if (touchZero.phase == TouchPhase.Ended) {
                    singleTouch = false;
                }
            }
        }
    }
}
