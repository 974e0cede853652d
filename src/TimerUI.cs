/*
 * Counts time toward targetTime, raising OnTick every tick seconds and OnElapsed when the target
 * is reached. Init resets and configures the timer, and Launch then starts it. Launch either flags
 * FixedUpdate to add scaled time, or, when running in pause, starts a coroutine that adds unscaled
 * time once per frame and restarts itself until the target is met. Reset clears both counters and
 * stops the FixedUpdate path.
 */
using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// This is basically a countdown timer.
/// </summary>
public class TimerUI : MonoBehaviour
{
    public float targetTime;
    private bool _isActive;
    public bool autoRestart;

    /// <summary>
    /// Execute's when the targetTime has elapsed.
    /// </summary>
    public Action OnElapsed;
    /// <summary>
    /// This sets how long you will wait to call OnTick. Will call OnTick when the set amount of seconds elapses.
    /// </summary>
    public float tick = 1f;
    /// <summary>
    /// Called after the amount of seconds elapses, which is set in tick.
    /// </summary>
    public Action OnTick;

    private float _curTime;
    private float _elapsedTime;
    private bool _runInPause;


    public void Init(float targetTime, bool runInPause = false, bool autoReset = false)
    {
        StopAllCoroutines();
        Reset();
        this.targetTime = targetTime;
        this.autoRestart = autoReset;
        this._runInPause = runInPause;

    }

    public void Launch()
    {
        if (!_runInPause)
        {
            _isActive = true;
        }
        else
        {
            StartCoroutine(TimerUnscaledDeltaTime());
        }
    }

    public void Reset()
    {
        _isActive = false;
        _curTime = 0;
        _elapsedTime = 0;
    }

    private void FixedUpdate()
    {
        if (_isActive == true)
        {
            // Inside FixedUpdate, Time.deltaTime is the fixed step and follows timeScale, so this
            // path stops while the game is paused at timeScale 0.
            _curTime += Time.deltaTime;
            _elapsedTime += Time.deltaTime;

            if (_curTime >= tick)
            {
                // The tick counter restarts at zero rather than carrying the overshoot, so with
                // tick 1 and 0.02 s steps, small excess is dropped each tick.
                _curTime = 0;
                if (OnTick != null)
                {
                    // Informe l'évènement
                    OnTick();
                }
            }

            if (_elapsedTime >= targetTime)
            {
                // Counters are cleared before OnElapsed runs, so a handler may call Init or Launch
                // again; afterwards autoRestart decides whether counting resumes.
                Reset();
                if (OnElapsed != null)
                {
                    // Informe l'évènement
                    OnElapsed();
                }

                _isActive = autoRestart;
            }

        }
    }

    IEnumerator TimerUnscaledDeltaTime()
    {
        // Waiting for the end of each frame makes this path advance once per rendered frame using
        // unscaled time, independent of timeScale.
        yield return new WaitForEndOfFrame();
        _curTime += Time.unscaledDeltaTime;
        _elapsedTime += Time.unscaledDeltaTime;

        if (_curTime >= tick)
        {
            _curTime = 0;
            if (OnTick != null)
            {
                // Informe l'évènement
                OnTick();
            }
        }

        if (_elapsedTime >= targetTime)
        {
            Reset();
            if (OnElapsed != null)
            {
                // Informe l'évènement
                OnElapsed();
            }

            // An auto-restart here starts this coroutine again.
            if (autoRestart)
                StartCoroutine(TimerUnscaledDeltaTime());
        }
        else if(_elapsedTime < targetTime)
        {
            // Reset zeroes the counters but does not stop this coroutine chain.
            StartCoroutine(TimerUnscaledDeltaTime());
        }
    }

}
