/*
 * Collectible chest: when the player's trigger touches it, it plays the gold sound, spawns its
 * particle, counts one chest in GameManager and hides itself for reuse.
 */
using UnityEngine;

public class Chest : Obstacle
{
	public override void OnTriggerEnter2D (Collider2D other)
	{
		if (other.gameObject.tag == "Player") {
			SoundManager.instance.Play (SoundManager.FXSound.Gold, SoundManager.AudioGroup.FXB, false, true);
			if (particle)
				Instantiate (particle, transform.position, Quaternion.identity);		
			GameManager.AddChest ();
			gameObject.SetActive (false); 
		} else {
			// Other triggers fall back to Obstacle, which hides the chest when it reaches the
			// bottom limit.
			base.OnTriggerEnter2D (other);

		}
	}
}
