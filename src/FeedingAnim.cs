/*
 * Moves an AR animal toward a food target and back to its base each frame, driving its Animator as
 * it goes. LateUpdate reads the tracker's food-ready flag and the scene controller's food, then
 * sends the animal home, turns and walks it toward the food, or lets it eat once in range. The
 * detected flag is shared state: LookAndTranslate sets it when the animal comes within distance,
 * and backtoPosition clears it when the animal is more than 1 unit from its base. Every branch
 * sets the eat, walk and idle bools together so that exactly one is true.
 */
using UnityEngine;

public class FeedingAnim : MonoBehaviour {

    #region Properties

    public float rotationSpeed;

    public float speed;
    /// <summary>
    /// Reach threshold used both to set detected and to choose eating over walking in AnimalEat.
    /// </summary>
    public float distance = 2;
    public bool detected;

    public bool moving = true;
    private Transform target;
    private RaycastHit hit;
    private bool isThereAnyThing;

    private Transform basePos;

    private static int ground = Animator.StringToHash("Base Layer.ground");
    private static int idle = Animator.StringToHash("Base Layer.diam");
    private static int idle1 = Animator.StringToHash("Base Layer.diam1");
    private static int eat = Animator.StringToHash("Base Layer.makan");
    /// <summary>
    /// Frogs move only while the animator's current state hash equals this one, so a frog advances
    /// only during its jump animation.
    /// </summary>
    private static int jump = Animator.StringToHash("Base Layer.loncat");

    /******************************* rotate ****************************************/
    private Transform _transform;
    RaycastObject _rayObj;
    private Animator anim;
    private int range;

    private float trackerRotation = 0;

    /// <summary>
    /// LateUpdate returns at once until SetTracker supplies this.
    /// </summary>
    private Vuforia.DefaultTrackableEventHandlerWear4D tracker;

    private Vector3 fwd;

    public string foodName;
    bool isEat;

    bool isRotate;

    private AnimatorStateInfo curentBaseState;

    #endregion

    public void SetTracker(Vuforia.DefaultTrackableEventHandlerWear4D tracker) {
        this.tracker = tracker;
    }

    private void Awake() {

    }

    void Start() {
        // The first child must carry both the RaycastObject and the Animator.
        _rayObj = transform.GetChild(0).GetComponent<RaycastObject>();
        _transform = transform;
        anim = transform.GetChild(0).GetComponent<Animator>();
        anim.SetBool("idle", true);
        // The parent transform is the home point that backtoPosition walks back to.
        basePos = _transform.parent;
        fwd = transform.TransformDirection(Vector3.forward);
        range = 80;
    }

    // Update is called once per frame
    void Update() {
    }

    bool isRight;

    void LateUpdate() {
        if (_transform.name.Contains("Frog")) {
            // Read before any movement code so the frog's jump check uses this frame's state.
            curentBaseState = anim.GetCurrentAnimatorStateInfo(0);
        }

        if (tracker == null)
            return;
        if (!tracker.isFoodReady) {
            backtoPosition();
            tracker.EnableRotation(true);
            return;
        }

        Debug.Log("DETECTED" + detected);
        // Until the food is within distance (detected), the animal turns toward the food and walks
        // with tracker rotation off. After that, AnimalEat takes over.
        if (!detected) {
            tracker.EnableRotation(false);
            // A missing food is passed on as null; LookAndTranslate then sends the animal home.
            LookAndTranslate(ARSceneController.Instance.GetFood() != null ? ARSceneController.Instance.GetFood().targetFoodModel.transform : null);
        } else if (detected && ARSceneController.Instance.GetFood() != null) {
            AnimalEat(ARSceneController.Instance.GetFood().targetFoodModel.transform);
        }
    }

    #region Eat_Feeding

    void AnimalEat(Transform foodItem)
    {
        // For example, with distance 2 the animal eats at 1.9 but keeps walking at 2.0.
        float dist = Vector3.Distance(_transform.position, foodItem.position);

        Debug.Log("CUR DIS" + dist);
        Debug.Log("Distance" + distance);

        if (dist < distance)
        {
            anim.SetBool("eat", true);
            anim.SetBool("walk", false);
            anim.SetBool("idle", false);
        }
        else
        {
            anim.SetBool("eat", false);
            anim.SetBool("walk", true);
            anim.SetBool("idle", false);

            if (_transform.name.Contains("Frog"))
            {
                if (curentBaseState.nameHash.Equals(jump))
                {
                    _transform.position = Vector3.MoveTowards(_transform.position, foodItem.position, speed * Time.deltaTime);
                }
            }
            else
            {
                _transform.position = Vector3.MoveTowards(_transform.position, foodItem.position, speed * Time.deltaTime);
            }
        }
    }
    #endregion

    #region KejarMakanan

    void LookAndTranslate(Transform foodItem)
    {     
        // Refreshes the food lookup by name before it is checked for null below.
        ARSceneController.Instance.SearchFoodTracker(foodName);

        if (ARSceneController.Instance.GetFood() == null || foodItem == null)
        {
            tracker.isFoodReady = false;
            backtoPosition();
        }
        else
        {
            // The food position in the animal's local space; its x sign tells which side the food
            // is on.
            Vector3 nearestResult = base.transform.InverseTransformPoint(ARSceneController.Instance.GetFood().targetFoodModel.transform.position);

            // Values from 0 to 0.07 cause no turn, giving a dead band. Each turn is rotationSpeed
            // degrees per frame, with no Time.deltaTime scaling, so the turn rate depends on frame
            // rate.
            if (nearestResult.x < 0)
            {
                _transform.transform.Rotate(0, rotationSpeed, 0);
            }
            else if (nearestResult.x > 0.07f)
            {
                _transform.transform.Rotate(0, -rotationSpeed, 0);
                isRight = true;
            }
                            
            if (_transform.name.Contains("Frog"))
            {
                if (curentBaseState.nameHash.Equals(jump))
                {
                    _transform.position = Vector3.MoveTowards(_transform.position, foodItem.position, speed * Time.deltaTime);
                }
            }
            else
            {
                _transform.position = Vector3.MoveTowards(_transform.position, foodItem.position, speed * Time.deltaTime);
            }
            // For example, with distance 2, a step that ends 1.5 away sets detected, and from the
            // next frame AnimalEat takes over.
            detected = Vector3.Distance(_transform.position, foodItem.position) < distance;
                
            anim.SetBool("idle", false);
            anim.SetBool("walk", true);
            anim.SetBool("eat", false);            
        }
    }

    #endregion

    //backtoMarkerUtama
    private void backtoPosition() {
        if (tracker == null)
            return;
        // Within 1 unit the animal counts as home and idles. For example, 0.8 away gives idle,
        // while 1.2 away keeps it walking.
        if (Vector3.Distance(_transform.position, basePos.position) > 1) {
            if (detected) {
                detected = false;
            }

            if (isRight)
            {
                isRight = false;
            }

            // While the tracker reports isRotate90, the animal stays in place and its animator
            // bools are left as they were.
            if (!tracker.isRotate90)
            {
                Vector3 targetDir = _transform.position - basePos.position;
                // Zeroing y keeps the turn horizontal, so the animal does not pitch toward a base
                // that sits higher or lower.
                targetDir.y = 0;
                Quaternion rotation = Quaternion.LookRotation(targetDir);
                _transform.localRotation = Quaternion.Slerp(_transform.localRotation, rotation, Time.deltaTime * rotationSpeed);
                if (_transform.name.Contains("Frog"))
                {
                    if (curentBaseState.nameHash.Equals(jump))
                    {
                        Debug.Log("LOMPAT");
                        _transform.position = Vector3.MoveTowards(_transform.position, basePos.position, speed * Time.deltaTime);
                    }
                }
                else
                {
                    _transform.position = Vector3.MoveTowards(_transform.position, basePos.position, speed * Time.deltaTime);
                }
                anim.SetBool("eat", false);
                anim.SetBool("walk", true);
                anim.SetBool("idle", false);
            }
        } else {
            anim.SetBool("idle", true);
            anim.SetBool("walk", false);
            anim.SetBool("eat", false); 
        }
    }
}
