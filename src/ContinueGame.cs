/*
 * Continue prompt that counts down totalSecond seconds each time it is shown. OnEnable shows the
 * cost, enables the buy button only when diamonds cover it, and starts the timer. Each tick lowers
 * the displayed number, and when time runs out the popups are shown and the prompt hides itself.
 */
using UnityEngine.UI;
using UnityEngine;


public class ContinueGame : MonoBehaviour
{
	public GameManager gameManager;
	/// <summary>
	/// Holds the seconds remaining, counting down from totalSecond.
	/// </summary>
	private int _secondsLeft = 0;
	public int totalSecond = 5;
	public TimerUI timer;
	public Text timerText;
	public Button buyBtn ;
	public Text cost;

	void Start ()
	{
		timer.OnTick += OnTick;
		timer.OnElapsed += OnElapsed;

	}

	public void OnEnable(){
		cost.text = gameManager.continueCost.ToString ();
		buyBtn.interactable = (gameManager.Diamonds >= gameManager.continueCost);
		timerText.text = totalSecond.ToString ();
		_secondsLeft = totalSecond;
		timer.Init (totalSecond, false, false);
		timer.Launch ();
	}

	public void OnDisable()
	{
		// Resetting on hide stops a countdown left running from ending the prompt after it has
		// closed.
		timer.Reset ();
	}

	void OnTick()
	{
		_secondsLeft--;
		timerText.text = _secondsLeft.ToString ();
	}

	void OnElapsed()
	{
		timer.Reset ();
		gameManager.DisplayPopUps ();
		gameObject.SetActive (false);
	}
}
