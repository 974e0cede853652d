/*
 * Boss that climbs toward the player in steps and is knocked back by mines. Each attack plays the
 * attack animation and, when no motion is running and the whale is below maxHeight, starts
 * Forward, which lerps it up by forwardStep over timeToForward. Any collision cancels a climb, and
 * a mine collision starts Backward, which lerps it down by backwardStep over timeToBackward.
 * Stopping the game runs ReturnStart, which lowers it to minHeight. While either flag is set,
 * attacks start no climb.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Whale : Monster
{
    bool forwarding = false;
    bool backwarding = false;

    public float forwardStep;
    public float backwardStep;

    public float timeToForward = 1.0f;
    public float timeToBackward = 2.0f;

    public float maxHeight = 3.42f;
    public float minHeight = -1.84f;

    public override void Init(BossPattern pattern)
    {
        forwarding = false;
        backwarding = false;
        // Starts at the pattern's minHeight; clearing the flags first also ends any climb or
        // knock-back loop still running.
        transform.position = new Vector3(transform.position.x, pattern.minHeight);

        timeToForward = pattern.timeToForward;
        timeToBackward = pattern.timeToBackward;

        forwardStep = pattern.forwardStep;
        backwardStep = pattern.backwardStep;

        maxHeight = pattern.maxHeight;
        minHeight = pattern.minHeight;

        base.Init(pattern);
    }

    public override void Stop()
    {
        if(gameObject.activeInHierarchy)
        {
            StartCoroutine(ReturnStart());
        }
        
        base.Stop();
    }

    protected override void Attack()
    {
        // The animation trigger fires even when no climb follows.
        base.Attack();

        if (forwarding || backwarding)
            return;

        if(transform.position.y < maxHeight)
        {
            StartCoroutine(Forward());
        }
    }

    private IEnumerator Forward()
    {
        forwarding = true;
        Vector3 startPosition = transform.position;
        Vector3 endPosition = new Vector3(transform.position.x, transform.position.y + forwardStep, 0);

        float timeStartedLerping = Time.time;
        while (forwarding)
        {
            float timeSinceStarted = Time.time - timeStartedLerping;
            float percentageComplete = timeSinceStarted / timeToForward;

            transform.position = Vector3.Lerp(startPosition, endPosition, percentageComplete);
            yield return new WaitForEndOfFrame();
            // Uses the fraction from before the frame: with forwardStep 1 and timeToForward 1 from
            // y 3.0, reaching maxHeight 3.42 ends the climb after about 0.42 s.
            if (percentageComplete >= 1.0f || transform.position.y >= maxHeight)
            {
                forwarding = false;
            }
        }
    }

    public override void OnCollisionEnter2D(Collision2D other)
    {
        // Any collision, not only with a mine, ends the current climb, because Forward's loop
        // checks this flag.
        forwarding = false;

        if (other.gameObject.tag == "Mine" && !backwarding)
        {
            StartCoroutine(Backward());
        }

        base.OnCollisionEnter2D(other);
    }

    private IEnumerator Backward()
    {
        backwarding = true;
        Vector3 startPosition = transform.position;
        Vector3 endPosition = new Vector3(transform.position.x, transform.position.y - backwardStep, 0);

        float timeStartedLerping = Time.time;
        while (backwarding)
        {
            float timeSinceStarted = Time.time - timeStartedLerping;
            float percentageComplete = timeSinceStarted / timeToBackward;

            transform.position = Vector3.Lerp(startPosition, endPosition, percentageComplete);
            yield return new WaitForEndOfFrame();
            if (percentageComplete >= 1.0f || transform.position.y <= minHeight)
            {
                backwarding = false;

				// Snapping to minHeight keeps the whale from resting below it.
				if (transform.position.y <= minHeight)
				{
					transform.position = new Vector3(transform.position.x, minHeight);
				}
            }
        }
    }

    private IEnumerator ReturnStart()
    {
        // Reuses backwarding, so attacks and mine knock-backs are ignored while it returns; the
        // return takes timeToBackward whatever the distance.
        backwarding = true;
        Vector3 startPosition = transform.position;
        Vector3 endPosition = new Vector3(transform.position.x, minHeight, 0);

        float timeStartedLerping = Time.time;
        while (backwarding)
        {
            float timeSinceStarted = Time.time - timeStartedLerping;
            float percentageComplete = timeSinceStarted / timeToBackward;

            transform.position = Vector3.Lerp(startPosition, endPosition, percentageComplete);
            yield return new WaitForEndOfFrame();
            if (percentageComplete >= 1.0f || transform.position.y <= minHeight)
            {
                backwarding = false;

                if (transform.position.y <= minHeight)
                {
                    transform.position = new Vector3(transform.position.x, minHeight);
                }
            }
        }
    }

    public override void Die()
    {
        base.Die();
    }
}
