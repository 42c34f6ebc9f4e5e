/*
 * Moves the object forward by sped units per second until timeCounter reaches stopTime. It then
 * swaps AG[0] for AG[1] and sets the Animator's "idle" flag. Move restarts the coroutine, stopping
 * any run already in progress.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class brochiejalan : MonoBehaviour
{
	public Animator anim;
	public float sped;
    public GameObject[] AG;
    public float stopTime = 5;

    private float timeCounter = 0;
    private bool isMoveFinished = false;

    IEnumerator _SlideRoutine = null;

    public void Move()
    {
        if (_SlideRoutine != null)
            StopCoroutine(_SlideRoutine);

        _SlideRoutine = slidemoving();
        StartCoroutine(_SlideRoutine);
    }

    IEnumerator slidemoving()
    {
        float jarak = 10;

        // timeCounter is never reset, so after one full run a later Move goes straight to the
        // finishing step. With sped 2 and stopTime 5, the object travels about 10 units.
        while (timeCounter < stopTime)
        {
            transform.Translate(Vector3.forward * sped * Time.deltaTime);
            
            jarak -= sped * Time.deltaTime;
            timeCounter += Time.deltaTime;
            yield return null;
        }

        // isMoveFinished makes the swap happen only once, and AG needs at least two entries.
        if (!isMoveFinished)
        {
            isMoveFinished = true;

            AG[0].SetActive(false);
            AG[1].SetActive(true);

            anim.SetBool("idle", true);
        }
    }
}
