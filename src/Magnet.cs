/*
 * Pickup that gives the dog the magnet effect on collision or trigger contact with the player,
 * then deactivates itself; unlike the invincibility pickup it does not check whether the dog is
 * dead.
 */
using UnityEngine;

public class Magnet : Obstacle {

	public override void OnCollisionEnter2D (Collision2D other)
	{
		if (other.gameObject.tag == "Player") {
			SoundManager.instance.Play (SoundManager.FXSound.Gold, SoundManager.AudioGroup.FXB, false, true);
			Dog.instance.Magnet ();
			gameObject.SetActive (false);
		}
	}

	public override void OnTriggerEnter2D (Collider2D other)
	{
		if (other.gameObject.tag == "Player") {
			SoundManager.instance.Play (SoundManager.FXSound.Gold, SoundManager.AudioGroup.FXB, false, true);
			Dog.instance.Magnet ();
			gameObject.SetActive (false);
		} else {
			base.OnTriggerEnter2D (other);
		}
	}
}
