/*
 * Declares a MonoBehaviour whose Start method runs but does nothing.
 */
using UnityEngine;

public class DownloadJson : MonoBehaviour {

	void Start () {
		
	}
}
