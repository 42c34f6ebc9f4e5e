/*
 * Slows this model's child animation to half speed and, once the tagged scene controller is ready,
 * moves the main camera under cameraBox once.
 */
using UnityEngine;

public class SolarVRController : MonoBehaviour {
    [SerializeField] private GameObject cameraBox;

    private VRModeController controller;
    private Animation animation;
    private bool isInitialized;

    void Awake()
    {
        controller = GameObject.FindGameObjectWithTag("SceneController").GetComponent<VRModeController>();
        animation = transform.GetComponentInChildren<Animation>();
        if (animation != null)
        {
            // Only the clip named Take 001 is slowed.
            animation["Take 001"].speed = 0.5f;
        }
    }

    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
        if (!isInitialized && controller.isReady && Camera.main.transform != null)
        {
            isInitialized = true;
            Camera.main.transform.parent = cameraBox.transform;
            Camera.main.transform.localScale = new Vector3(1f, 1f, 1f);
            // This is world position, so the camera sits at the origin wherever cameraBox is.
            Camera.main.transform.position = Vector3.zero;
        }
    }
}
