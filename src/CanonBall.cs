/*
 * Pooled projectile fired by the pirate boat; Init activates it and gives it an upward impulse and
 * the configured velocity.
 */
using UnityEngine;

public class CanonBall : MonoBehaviour
{
	public GameObject particle;
	public Vector2 velocity;
	public Rigidbody2D rigid;
	public float speed;

	public void Init ()
	{
		gameObject.SetActive (true);
		rigid.AddForce (Vector2.up * speed, ForceMode2D.Impulse);
		rigid.velocity = velocity;
	}

	/// <summary>
	/// A mine or destructible obstacle is destroyed and the ball is stopped and retired. Hitting
	/// the player kills the dog and spawns the particle, but leaves the ball active.
	/// </summary>
	public virtual void OnTriggerEnter2D(Collider2D other)
	{
		if (other.gameObject.tag == "Mine" || other.gameObject.tag == "Destructible") {
			other.gameObject.GetComponent <Obstacle >().Destroy ();
			rigid.velocity = Vector2.zero;
			gameObject.SetActive (false);
		}
		if (other.gameObject.tag == "Player") {
			other.gameObject.GetComponent<Dog> ().Die (false);
			if (particle) {
				Instantiate (particle, transform.position, Quaternion.identity);
			}
		}
	}
}
