/*
 * Moves an animated model with the cross-platform joystick. The vertical axis drives the
 * Animator's walk and speed parameters, and Update translates and turns the object only while
 * layer 0 is in the forward or backward state. Position and rotation return to the values captured
 * in Awake on every enable and disable. Two public methods toggle the joystick object held by
 * maindata.
 */
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;

public class dinoeggcontrol : MonoBehaviour {
	maindata MD;
	Animator anim;
	AnimatorStateInfo currentBaseState;

	public float speed;
	public float rotateSpeed;
	Vector3 posStart;
	Vector3 posrot;



	int walkState = Animator.StringToHash("base.maju");
	int backState = Animator.StringToHash("base.mundur");

	void Awake () {
		MD = GameObject.Find ("MainData").GetComponent<maindata> ();
		anim = GetComponent<Animator> ();
		posStart = transform.localPosition;
		posrot = transform.localEulerAngles;
	}
	

	void Update () {
		currentBaseState = anim.GetCurrentAnimatorStateInfo (0);

		// Any nonzero vertical input, forward or back, sets walk; the signed value goes to the
		// speed parameter.
		if (CrossPlatformInputManager.GetAxis ("Vertical") == 0) {
			anim.SetBool ("walk", false);
		} else {
			anim.SetBool ("walk", true);	
		}

		anim.SetFloat ("speed", CrossPlatformInputManager.GetAxis ("Vertical"));

		if (currentBaseState.fullPathHash == walkState) {
			// Movement scales with deltaTime, so speed 3 at 60 frames per second moves 0.05 units
			// a frame; turning does not, so full horizontal input with rotateSpeed 2 turns 2
			// degrees every frame.
			this.transform.Translate (Vector3.forward * speed * 1 * Time.deltaTime);
			transform.Rotate (0, CrossPlatformInputManager.GetAxis ("Horizontal") * rotateSpeed, 0);
		} else if (currentBaseState.fullPathHash == backState) {
			this.transform.Translate (Vector3.forward * speed * -1 * Time.deltaTime);
			transform.Rotate (0, CrossPlatformInputManager.GetAxis ("Horizontal") * rotateSpeed, 0);
		}
	}

	void OnEnable(){
		transform.localPosition = posStart;
		transform.localEulerAngles = posrot;	
	}

	void OnDisable(){
		transform.localPosition = posStart;
		transform.localEulerAngles = posrot;
	}


	public void closeController(){
		MD.joystick.SetActive (false);
	}

	public void openController(){
		MD.joystick.SetActive (true);
	}
}
