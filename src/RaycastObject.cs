/*
 * Each frame casts a ray along this object's forward axis and records what lies ahead. Its reach
 * is set in Start to the parent's FeedingAnim distance plus 2. With the eat flag on it watches for
 * food; otherwise, with walk on, it watches for animals and the slope of the surface it hits.
 */
using UnityEngine;

public class RaycastObject : MonoBehaviour {
    public Transform otherTransform;

    private Vector3 relativePoint;
    private GameObject parent;
    private float deploymentHeight;

    public bool frontFood;
    public bool frontEnemy;

    public float differenceAngle;
    public float differenceAngleEat;

    private Animator anim;
    private Vuforia.DefaultTrackableEventHandlerWear4D tracker;
   
    // Use this for initialization
    void Start () {
        anim = transform.GetComponent<Animator>();
        deploymentHeight = transform.parent.GetComponent<FeedingAnim>().distance + 2f;
    }
	
	// Update is called once per frame
	void Update () {
        RaycastHit hit;
        Ray ray = new Ray(transform.position, transform.forward);
       
        // Eat is checked first. A hit with another tag leaves the flag unchanged; only a miss
        // clears it.
        if (anim.GetBool("eat")) {
            if (Physics.Raycast(ray, out hit, deploymentHeight)) {
                if (hit.collider.tag == "food") {
                    frontFood = true;
                }
            } else {
                frontFood = false;
            }
        } else if (anim.GetBool("walk")) {
            if (Physics.Raycast(ray, out hit, deploymentHeight)) {
                if (hit.collider.tag == "animal") {
                    frontEnemy = true;
                }
                // Set for any hit: 0 for a floor whose normal matches this object's up axis, 90
                // for a wall struck head-on while upright.
                differenceAngle = Vector3.Angle(hit.normal, transform.up);
            } else {
                frontEnemy = false;
            }
           
        }
    }

  
}
