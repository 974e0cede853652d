/*
 * Pause control that freezes play by setting Time.timeScale to 0. On resume it shows a
 * countDown-second countdown before restoring timeScale to 1. The pause button is hidden while
 * play is stopped and during the countdown, and is shown again on restart and when the countdown
 * ends.
 */
using UnityEngine;
using UnityEngine.UI;

public class PauseMenu : MonoBehaviour
{
	public GameObject background;
	public Text timerTxt;
	public Button pauseBtn;
	public Button playBtn;
	public TimerUI timer;
	private int _curCount;
	public int countDown = 3;
	void Start()
	{
		timer.OnTick += OnTick;
		timer.OnElapsed += OnElapsed;
		GameManager.OnRestart += OnRestart;
		GameManager.OnStop += OnStop;
	
	}

	void OnDestroy()
	{
		GameManager.OnRestart -= OnRestart;
		GameManager.OnStop -= OnStop;
	}

	/// <summary>
	/// The bool parameter matches the OnRestart event signature and is not used here.
	/// </summary>
	void OnRestart(bool continueRun=false)
	{
		pauseBtn.gameObject.SetActive (true);
	}

	void OnStop()
	{
		pauseBtn.gameObject.SetActive (false);
	}
	public void Play()
	{
		// The counter restarts from countDown on every resume, so 3 shows 3, 2, 1 and then 0
		// before play continues.
		_curCount = countDown;
		timerTxt.text = _curCount.ToString ();
		timerTxt.gameObject.SetActive (true);
		pauseBtn.gameObject.SetActive (false);
		playBtn.gameObject.SetActive (false);

		timer.Init (countDown,true,false);
		timer.Launch ();

	}

	public void Pause()
	{
		background.SetActive(true);
		pauseBtn.gameObject.SetActive(false);
		playBtn.gameObject.SetActive (true);
		Time.timeScale = 0;
	}

	void OnTick()
	{
		_curCount--;
		timerTxt.text = _curCount.ToString ();
	}

	void OnElapsed()
	{
		background.SetActive (false);
		timerTxt.gameObject.SetActive (false);
		pauseBtn.gameObject.SetActive (true);
		// Play resumes only here, after the countdown, not when the play button is pressed.
		Time.timeScale = 1;
	}
}
