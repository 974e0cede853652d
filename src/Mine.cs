/*
 * Hazard that kills the dog on contact and records a burst mine; a monster also detonates it, and
 * Obstacle.Destroy plays the explosion sound.
 */
using UnityEngine;

public class Mine : Obstacle
{
	public override void OnTriggerEnter2D (Collider2D other)
	{
		base.OnTriggerEnter2D (other);
	}

	public override void OnCollisionEnter2D (Collision2D other)
	{
		if (other.gameObject.tag == "Player") {
			GameManager.TotalBurstMine = 1;
			Dog.instance.Die (false);
			Destroy();
		} else if (other.gameObject.tag == "Monster") {
			Destroy();
		}
	}
}
