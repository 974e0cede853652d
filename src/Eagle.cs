/*
 * Boss that drops on a random corridor and then returns to corridor index 1. Attack teleports it
 * to a random corridor and shows that corridor's warning. LaunchFall runs Fall, which triggers up
 * to targetCount fall animations spaced by timebtwTarget, waits timebtwReturn, and then lets
 * FixedUpdate slide it back and fire Appear or Return. A mine hit snaps it to corridor 1 and sets
 * _inDamage, which blocks attacks and the slide until Appear clears all three flags.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Eagle : Monster {
    public Transform[] corridors;
    public Animator[] feedback;
    public int targetCount = 3;
    public float timebtwTarget = 2;
    public float timebtwReturn = 2;
    private bool _isFalling;
    private bool _inDamage;
    /// <summary>
    /// Slide duration in seconds: with a fixed step of 0.02, _curTime grows by 0.16 per step and
    /// reaches 1 on the seventh.
    /// </summary>
    private float _timeToMove = 0.125f;
    private bool _canMove;
    private float _curTime;
    private int _indexFeedback;

    public override void Init(BossPattern pattern)
    {
        targetCount = pattern.targetCount;
        timebtwReturn = pattern.timeBetweenReturn;
        timebtwTarget = pattern.timeBtwTarget;
        _isFalling = false;

        base.Init(pattern);
    }

    protected override void Attack()
    {
        // Attacks are skipped during a fall sequence or after a mine hit, so the chosen corridor
        // cannot change mid-sequence.
        if (_isFalling)
        {
            return;
        }
        if(_inDamage)
        {
            return;
        }
        base.Attack();

        _indexFeedback = UnityEngine.Random.Range(0, corridors.Length);
        feedback[_indexFeedback].gameObject.SetActive(true);
        gameObject.transform.position = new Vector3(corridors[_indexFeedback].position.x, transform.position.y);
    }

    void FixedUpdate()
    {
        if(_canMove && !_inDamage)
        {
            _curTime += Time.deltaTime / _timeToMove;

            transform.position = Vector3.Lerp(new Vector3(corridors[_indexFeedback].position.x, transform.position.y), new Vector3(corridors[1].position.x, transform.position.y), _curTime);

            // An index of 1 means the eagle is already in place, so the slide ends at once.
            if (_curTime >= 1 || _indexFeedback == 1)
            {
                _canMove = false;
                _curTime = 0;
                
                Debug.Log("Launch appear");
                if (isPlaying)
                {
                    anim.SetTrigger("Appear");
                }
                else
                {
                    anim.SetTrigger("Return");
                }     
            }
        }
    }

    public void LaunchFall()
    {
        // A fall sequence already running is not started a second time.
        if(!_isFalling)
        {
            StartCoroutine(Fall());
        }
    }

    private IEnumerator Fall()
    {
        _isFalling = true;

        // Each pass aborts as soon as the eagle is damaged or play stops, so fewer than
        // targetCount falls may happen.
        for(int i = 0; i < targetCount; i++)
        {
            if(_inDamage)
            {
                break;
            }

            if (isPlaying)
            {
                yield return new WaitForSeconds(timebtwTarget);
            }
            else
            {
                break;
            }

            if(!_inDamage && isPlaying)
            {
                PlayFx(SoundManager.FXSound.EagleFall);
                anim.SetTrigger("Fall");
            }
            else
            {
                break;
            }
        }

        // After a mine hit the slide is never enabled, because the collision handler already
        // snapped the eagle to corridor 1 and hid the warning.
        if(_inDamage)
        {
            yield break;
        }
        else if(isPlaying)
        {
            yield return new WaitForSeconds(timebtwReturn);
        }

        if (_isFalling)
        {
            _canMove = true;
        }
        Debug.Log("Start move");
        feedback[_indexFeedback].SetTrigger("Hide");
    }

    public override void OnCollisionEnter2D(Collision2D other)
    {
        if(other.gameObject.tag == "Mine")
        {
            _inDamage = true;
            gameObject.transform.position = new Vector3(corridors[1].position.x, transform.position.y);
            feedback[_indexFeedback].SetTrigger("Hide");
            _indexFeedback = 1;
        }
        base.OnCollisionEnter2D(other);


    }

    public void Appear()
    {
        _inDamage = false;
        _canMove = false;
        _isFalling = false;
    }
}
