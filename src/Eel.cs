/*
 * Boss that shifts its body between corridors and strikes the one it lands in. Attack, guarded by
 * busy, picks a different corridor and calls Move. FixedUpdate lerps the body there, and OnEndMove
 * shows the warning, starts the warm-up sound and runs Lightning, which fires the strike after
 * attackDelay and clears busy. Damage taken while standing still sets cancelAttack, so the pending
 * strike is dropped.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Eel : Monster
{
    public float attackDelay;
    public float moveSpeed;

    protected bool canMove;
    protected Vector3 currentPosition;
    protected Vector3 endPosition;
    protected float timeStartedLerping;
    protected int currentCorridor;

    public Animator[] feedbacks;
    public Vector3[] corridors;
    public Transform body;

    bool cancelAttack;
    bool busy;

    public override void Init(BossPattern pattern)
    {
        attackDelay = pattern.attackDelay;
        moveSpeed = pattern.moveSpeed;

        base.Init(pattern);
    }

    protected override void Attack()
    {
        if(busy)
        {
            return;
        }

        busy = true;

        // Always picks a corridor other than the current one: from 0 it picks 1 or 2, from 2 it
        // picks 0 or 1, and from 1 it picks 0 or 2 by mapping a rolled 1 to 2.
        if(currentCorridor == 0)
        {
            currentCorridor = UnityEngine.Random.Range(1, 3);
        }
        else if(currentCorridor == 2)
        {
            currentCorridor = UnityEngine.Random.Range(0, 2);
        }
        else
        {
            currentCorridor = UnityEngine.Random.Range(0, 2);
            if(currentCorridor == 1)
            {
                currentCorridor = 2; //0 - > 1 - > 2
            }
        }
       
        Move(corridors[currentCorridor]);
    }

    public override void Restart(bool reset)
    {
        busy = false;
        base.Restart(reset);
    }

    IEnumerator Lightning()
    {
        if (!cancelAttack)
        {
            yield return new WaitForSeconds(attackDelay);
            feedbacks[currentCorridor].SetTrigger("Hide");
            yield return new WaitForSeconds(0.125f);

            // Checked again after the delay, because damage may arrive during the wait.
            if (!cancelAttack)
            {
                if (isPlaying)
                {
                    PlayFx(SoundManager.FXSound.Electroshock);
                    anim.SetTrigger("Lightning");
                }
                else
                {
                    anim.SetTrigger("Idle");
                }

                busy = false;
            }
        }
        else
        {
            feedbacks[currentCorridor].SetTrigger("Hide");
        }
    }

    public virtual void Move(Vector3 endPosition)
    {
        if (currentHealth > 0 && !canMove)
        {
            this.endPosition = endPosition;

            // When the body is already at the target x, the lerp is skipped and the attack starts
            // at once.
            if (body.position.x != this.endPosition.x)
            {
                currentPosition = body.position;
                timeStartedLerping = Time.time;
                canMove = true;
            }
            else
            {
                OnEndMove();
            }
        }      
    }

    void OnEndMove()
    {
        feedbacks[currentCorridor].gameObject.SetActive(true);
        PlayFx(SoundManager.FXSound.EelWarmup, true);
        anim.SetTrigger("Attack");
        StartCoroutine(Lightning());
    }

    public virtual void FixedUpdate()
    {
        if (currentHealth > 0 && canMove)
        {
            float timeSinceStarted = Time.time - timeStartedLerping;
            // moveSpeed is the move duration in seconds: with 0.5 the body is halfway after 0.25
            // s, and Mathf.Lerp clamps the fraction so it stops exactly on the target.
            float percentageComplete = timeSinceStarted / moveSpeed;

            body.position = new Vector2(Mathf.Lerp(currentPosition.x, endPosition.x, percentageComplete), transform.position.y);

            if (percentageComplete >= 1.0f)
            {
                canMove = false;
                // cancelAttack is cleared only when a lerped move finishes, which re-arms the
                // strike for the new corridor.
                cancelAttack = false;
                OnEndMove();
            }
        }        
    }

    public override void SetDamage()
    {
        // Damage taken during a move leaves the coming attack alone; only a stationary eel has its
        // pending strike cancelled and busy released.
        if(!canMove)
        {
            cancelAttack = true;
            feedbacks[currentCorridor].SetTrigger("Hide");
            busy = false;
        }

        base.SetDamage();
    }
}
