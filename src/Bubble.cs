/*
 * Projectile that destroys mines and destructible obstacles it passes through and kills the player
 * on contact, spawning its particle if one is set.
 */
using UnityEngine;

public class Bubble : CanonBall
{
    public override void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.tag == "Mine" || other.gameObject.tag == "Destructible")
        {
            other.gameObject.GetComponent<Obstacle>().Destroy();
        }

        if (other.gameObject.tag == "Player")
        {
            other.gameObject.GetComponent<Dog>().Die(false);

            if(particle != null)
            {
                Instantiate(particle, transform.position, Quaternion.identity);
            }
        }
    }

    private void OnDisable()
    {
        // Zeroed so a re-enabled bubble starts at rest.
        rigid.velocity = new Vector2(0, 0f);
    }
}
