using UnityEngine;

public class FollowDog : MonoBehaviour {

    public Transform target;

    float _position;

    void Update()
    {
        _position = transform.position.y - target.position.y;
        if (Dog.instance.rigid2D.velocity.y > 0f && _position <= 0f)
        {
            Debug.Log(_position);
            transform.position = new Vector3(0f, target.position.y, transform.position.z);
        }
    }
}
