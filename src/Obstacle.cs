/*
 * Base for pooled objects that glide in a straight line and react to the player, monsters and the
 * bottom limit. Init places the object at its start point, activates it, and lets FixedUpdate
 * interpolate towards the end point. The object deactivates itself when it arrives, reaches the
 * bottom limit or is hit. Subclasses override the contact hooks and fall back to these defaults,
 * and Destroy picks its sound by the concrete type.
 */
using UnityEngine;

public class Obstacle : MonoBehaviour
{
	public GameObject particle;
	public AudioSource audio;
	/// <summary>
	/// Seconds one trip from start to end takes; Init stores its speed argument here, so larger
	/// values mean slower movement.
	/// </summary>
	public float timeToThrow;
	public Vector2 startPosition;
	public Vector2 endPosition;

	private float _curTime;
	private bool _move;
	public void Init (Vector2 startPosition, Vector2 endPosition, float speed)
	{
		transform.position = startPosition;
		this.startPosition = startPosition;
		this.endPosition = endPosition;
		gameObject.SetActive (true);
		timeToThrow = speed;
		_curTime = 0;
		_move = true;
	}

	protected virtual void FixedUpdate ()
	{
		if (_move) {
			// Progress fraction: with timeToThrow 2 and a 0.02 s step, each step adds 0.01, so the
			// object arrives after 100 steps.
			_curTime += Time.deltaTime / timeToThrow;
			transform.position = Vector2.Lerp (startPosition, endPosition, _curTime);
			if (_curTime >= 1) {
				_curTime=0;
				gameObject.SetActive (false);
			}

		}

	} 
	public virtual void OnTriggerEnter2D(Collider2D other)
	{
		if (other.tag == "Limit" && other.name == "Bottom") {
			gameObject.SetActive (false);
		}
	}

	public virtual void OnCollisionEnter2D(Collision2D other)
	{

		if (other.gameObject.tag == "Player" || other.gameObject.tag == "Monster") {
			if (other.gameObject.tag == "Player") {
				// Only barrels stun the dog; other obstacles that hit the player are just
				// destroyed.
				if(this is Barrel){
					Dog.instance.Stunt ();
					GameManager.TotalBrokenBox = 1;
				}

			}	
			Destroy ();
		}
	}

	/// <summary>
	/// Deactivates rather than destroys, so pooled objects can be reused through Init.
	/// </summary>
	public virtual void Destroy(){
		if (particle) {
			Instantiate (particle, transform.position, Quaternion.identity);
		}
		if (this is Barrel) {
			SoundManager.instance.Play (SoundManager.FXSound.Break, SoundManager.AudioGroup.FXB, false, false);
		} else if(this is Mine){
			SoundManager.instance.Play (SoundManager.FXSound.Explosion, SoundManager.AudioGroup.FXB, false, false);
		}
		gameObject.SetActive (false);
	}

	public void PlayFx(SoundManager.FXSound sound, bool loop = false)
	{

		audio.loop = loop;
		audio.PlayOneShot (SoundManager.instance.GetFX (sound));
	}
}
