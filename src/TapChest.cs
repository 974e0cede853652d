/*
 * Bonus screen where the player taps a rising chest for extra gold. Init resets the counters.
 * Update slides the chest up over timeMax seconds and explodes it when time runs out, while
 * PopGold counts taps up to maxGold and explodes it early at that cap. Explode shows the totals
 * and plays the animation; once ReadyToQuit is called, the next tap runs UpdateGold, which pays
 * out and closes the screen.
 */
using UnityEngine;
using UnityEngine.UI;

public class TapChest : MonoBehaviour
{
	public GameManager gameManager;

	public int maxGold;
	public ParticleSystem particle;
	public ParticleSystem totalParticle;
	public Animator anim;
	public Text totalKeys;
	public Text totalTap;
	public Text tapCounter;
	public Text totalGold;

	public RectTransform chestRect;

	public float timeMax;
	private int _chestCount;
	private float _elapsedTime ;
	private int _tapCount;
	private bool _exploded;
	private bool _canQuit;

	public void Init(int chestCount)
	{
		_chestCount = chestCount;
		Input.multiTouchEnabled = true;
		_tapCount = 0;
		_elapsedTime = 0;
		_exploded = false;
		_canQuit = false;
	}
	// Update is called once per frame
	void Update ()
	{
		if (!_exploded) {
			_elapsedTime += Time.deltaTime;
			// (100 * t / timeMax) / 100 equals t / timeMax: with timeMax 5 and 2.5 s elapsed, the
			// chest is halfway from y -105 to y 87, which is y -9.
			var percent = (100 * _elapsedTime / timeMax) / 100;
			chestRect.localPosition = Vector2.Lerp (new Vector2 ( chestRect.localPosition.x,-105 ), new Vector2(chestRect.localPosition.x , 87), percent);
			if (_elapsedTime >= timeMax) {
				Explode ();
			}
		}
	}

	public void PopGold()
	{
	
		if (!_exploded && _tapCount < maxGold) {
			
			particle.Emit (1);
			_tapCount += 1;
			tapCounter.text = "X " + _tapCount;
			if (_tapCount >= maxGold) {
				Explode ();
			}
			
		}
		// Runs even after the explosion, so the first tap after ReadyToQuit collects the reward;
		// _canQuit is cleared first so a second tap cannot pay again.
		if (_canQuit) {
			_canQuit = false;
			UpdateGold ();
		}
	}

	void Explode()
	{
		// Guards against a double explosion when the tap cap and the timer are reached in the same
		// frame.
		if (!_exploded) {
			_exploded = true;
			totalKeys.text = "X "+ _chestCount + " = "+(_chestCount ) * GameManager.GoldPerChest;
			totalTap.text = "Bonus tap = "+ _tapCount;
			// Example: 3 chests with GoldPerChest 10 plus 7 taps gives 37.
			var total= ( _chestCount * GameManager.GoldPerChest)+ _tapCount;
			totalGold.text = "Total = " + total;
			totalParticle.Emit (total);
			anim.SetTrigger ("Explode");
			Input.multiTouchEnabled = true;
		}
	}

	public void ReadyToQuit()
	{
		_canQuit = true;
	}
	public void UpdateGold()
	{
		// Recomputes the same total as Explode, so _chestCount and _tapCount must not change
		// between the two.
		GameManager.AddDiamond ((_chestCount * GameManager.GoldPerChest) + _tapCount);
		gameManager.DisplayPopUps ();
		gameObject.SetActive (false);

	}

}
