/*
 * Loops this object horizontally: it tweens linearly to stopPositionX, jumps back to
 * spawnPositionX and starts over, so a scrolling layer repeats forever.
 */
using UnityEngine;
using DG.Tweening;

public class ParalaxController : MonoBehaviour
{
    Vector3 startPosition;
    [SerializeField] float stopPositionX;
    [SerializeField] float spawnPositionX;
    [SerializeField] float paralaxSpeed = 10f;

    private void Start()
    {
        startPosition = this.transform.position;
        StartMove();
    }

    private void StartMove()
    {
        // paralaxSpeed is the tween duration in seconds, so a larger value means slower travel.
        this.transform.DOMoveX(stopPositionX, paralaxSpeed)
            .OnComplete(Respawn)
            .SetEase(Ease.Linear);
    }

    private void Respawn()
    {
        this.transform.DOMoveX(spawnPositionX, 0);
        StartMove();
    }

    private void FollowFrontFinished()
    {
        this.transform.DOMoveX(stopPositionX, paralaxSpeed)
            .OnComplete(Respawn)
            .SetEase(Ease.Linear);

    }

    private void Update()
    {

    }

}
