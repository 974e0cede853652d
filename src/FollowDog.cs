/*
 * Each frame, when the dog's rigidbody moves upward and this object is not above the target, snaps
 * it to x zero at the target's height, keeping its z.
 */
using UnityEngine;

public class FollowDog : MonoBehaviour {

    public Transform target;

    float _heightAboveTarget;

    void Update()
    {
        _heightAboveTarget = transform.position.y - target.position.y;
        if (Dog.instance.rigid2D.velocity.y > 0f && _heightAboveTarget <= 0f)
        {
            Debug.Log(_heightAboveTarget);
            transform.position = new Vector3(0f, target.position.y, transform.position.z);
        }
    }
}
