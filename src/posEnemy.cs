/*
 * Each frame converts the enemy position into this object's local space.
 */
using UnityEngine;

public class posEnemy : MonoBehaviour {
    public Transform enemy;
    
    void Update() {
        Vector3 anuPos = transform.InverseTransformPoint(enemy.position);
    }
}
