/*
 * Pickup that makes the dog invincible on either a physical collision or a trigger overlap with
 * the player, then deactivates itself for reuse; a dead dog cannot pick it up.
 */
using UnityEngine;

public class Invicible : Obstacle {

	public override void OnCollisionEnter2D (Collision2D other)
	{
		if (other.gameObject.tag == "Player" && Dog.instance.isDead == false) {
			SoundManager.instance.Play (SoundManager.FXSound.Gold, SoundManager.AudioGroup.FXB, false, true);
			Dog.instance.Invicible ();
			gameObject.SetActive (false);
		}
	}

	public override void OnTriggerEnter2D (Collider2D other)
	{
		if (other.gameObject.tag == "Player" && Dog.instance.isDead == false) {
			SoundManager.instance.Play (SoundManager.FXSound.Gold, SoundManager.AudioGroup.FXB, false, true);
			Dog.instance.Invicible ();
			gameObject.SetActive (false);
		} else {
			// Non-player triggers, and a dead dog's touch, fall through to Obstacle, which only
			// reacts to the bottom limit.
			base.OnTriggerEnter2D (other);
		}
	}
}
