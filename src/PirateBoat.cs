/*
 * Boss boat that fires from one of three cannons. Attack picks a cannon at random, shows its
 * warning feedback and triggers its Shoot animation. The cannon later calls Shoot, which hides the
 * warning and, if the boss is still playing and alive, spawns a pooled cannonball above that
 * cannon. Restart and Stop handlers are subscribed in Awake and removed in OnDestroy.
 */
using UnityEngine;

public class PirateBoat : Monster
{
	public Canon[] canons;
	public ObjectPooler pooler;
	public GameObject canonBallPref;
	private int _choosenCanon;
	public float offset;
	public SpriteRenderer canonA;
	public SpriteRenderer canonB;
	public SpriteRenderer canonC;
	public Animator[] feedbacks;
	public override void Init (BossPattern pattern)
	{
		base.Init (pattern);
	}

	protected override void Awake ()
	{
		GameManager.OnRestart += Restart;
		GameManager.OnStop += Stop;

		base.Awake ();
	}

	void OnDestroy()
	{
		GameManager.OnRestart -= Restart;
		GameManager.OnStop -= Stop;
	}

	protected override void Attack()
	{
		if (currentHealth > 0) {
			// Random.Range with int bounds excludes the upper bound, giving 0, 1 or 2, so canons
			// and feedbacks need at least three entries.
			_choosenCanon = Random.Range (0, 3);
			feedbacks[_choosenCanon].gameObject.SetActive (true);
			canons [_choosenCanon].anim.SetTrigger ("Shoot");
		} else {
			// With no health left, the warning for the last chosen cannon is hidden instead of
			// firing.
			feedbacks[_choosenCanon].gameObject.SetActive (false);
		}
	}

	public void Shoot(int canonIndex){
		feedbacks[canonIndex].gameObject.SetActive (false);
		// The warning is hidden before this check, so it clears even when the shot is skipped.
		if (isPlaying && currentHealth > 0) {
			PlayFx (SoundManager.FXSound.PirateBoatCanon, false);
			var canonBall = pooler.GetObject<CanonBall> (canonBallPref, new Vector3 (canons [canonIndex].transform.position.x, canons [canonIndex].transform.position.y + offset, 0));
			canonBall.Init ();
		}
	}
	public override void Die ()
	{
		// Every warning is cleared so none stays visible after death.
		for (int i = 0; i < feedbacks.Length; i++) {
			feedbacks [i].gameObject.SetActive (false);
		}
		PlayFx (SoundManager.FXSound.PirateBoatDie, false);
		base.Die ();
	}
}
