/*
 * Strike area that destroys any obstacle it touches and electrocutes the player unless the dog is
 * invincible or already hit.
 */
using UnityEngine;

public class Lightning : MonoBehaviour
{
    private void OnTriggerEnter2D(Collider2D other)
    {
        if(other.gameObject.tag != "Player")
        {
            Obstacle obstacle = other.gameObject.GetComponent<Obstacle>();

            if(obstacle != null)
            {
                obstacle.Destroy();
            }
        }
        else
        {
            if(!Dog.instance.invincible && !Dog.instance.hited)
            {
                Dog.instance.Electrocuted();
            }
        }
    }
}
