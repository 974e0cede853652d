/*
 * Boss that slides sideways to follow the dog and always turns to face it. Attack moves it to the
 * dog's current corridor, and each dog move event schedules a move to the dog's destination after
 * waitForSharkMove. A move only starts when none is running. Touching the dog or a barrel plays
 * the bite sound and the base attack animation before the usual collision handling.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Shark : Monster
{
    /// <summary>
    /// While true, Move and OnDogMove start nothing new.
    /// </summary>
    public bool canMove;
    public Transform startPosition;
    public Transform endPosition;
    public Vector2 dogPosition;
    public Vector2 sharkPosition;

    public float step = 0.5f;
    public float moveSpeed = 1.0f;
    public float waitForSharkMove = 1.2f;
    private float _timeStartedLerping;
    private float time;

    public override void Init(BossPattern pattern)
    {
        moveSpeed = pattern.moveSpeed;
        waitForSharkMove = pattern.waitForMove;

        base.Init(pattern);
    }

    protected override void Start()
    {
        canMove = true;
        dog.OnMove += OnDogMove;
        base.Start();
    }

    protected override void OnDestroy()
    {
        dog.OnMove -= OnDogMove;
        base.OnDestroy();
    }

    private void OnDogMove()
    {
        if(canMove || !gameObject.activeInHierarchy)
        {
            return;
        }

        StartCoroutine(MoveShark());
    }

    private IEnumerator MoveShark()
    {
        yield return new WaitForSeconds(waitForSharkMove);
        // dog.endPosition is read after the wait, not when the event fired.
        Move(dog.endPosition);
    }

    /// <summary>
    /// Only sets canMove; it is an overload separate from the inherited Restart(bool) that
    /// GameManager events call.
    /// </summary>
    public void Restart()
    {
        canMove = true;
    }

    public void Move(Transform endPosition)
    {
        if (currentHealth > 0)
        {
            if (!canMove)
            {
                this.endPosition = endPosition;
            }
            // A target at the shark's current x starts no slide.
            if (transform.position.x != this.endPosition.position.x && !canMove)
            {
                sharkPosition = transform.position;
                dogPosition = this.endPosition.position;
                _timeStartedLerping = Time.time;
                canMove = true;
            }
        }
    }

    public void FixedUpdate()
    {
        if (currentHealth > 0)
        {
            if (canMove)
            {
                float timeSinceStarted = Time.time - _timeStartedLerping;
                // moveSpeed is the slide duration in seconds: with 1.0 the shark is halfway after
                // 0.5 s, and Mathf.Lerp clamps so it ends on the target.
                float percentageComplete = timeSinceStarted / moveSpeed;

                transform.position = new Vector2(Mathf.Lerp(sharkPosition.x, dogPosition.x, percentageComplete), transform.position.y);

                if (percentageComplete >= 1.0f)
                {
                    canMove = false;
                }
            }
           
            Vector3 direction = dog.transform.position - transform.position;
            float angle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;
            // Subtracting 90 degrees points the local up axis, rather than the right axis, at the
            // dog.
            transform.eulerAngles = new Vector3(0, 0, angle - 90);
        }
    }

    private IEnumerator Forward()
    {
        while (true)
        {
            if (isPlaying)
            {
                yield return new WaitForSeconds(10);
                transform.position = new Vector2(transform.position.x, transform.position.y - step);
            }
            yield return new WaitForEndOfFrame();
        }
    }

    protected override void Attack()
    {
        Move(dog.currentCorridor);
    }

    public override void OnCollisionEnter2D(Collision2D other)
    {
        if (other.gameObject == dog.gameObject || other.gameObject.GetComponent<Barrel>() != null)
        {
            PlayFx(SoundManager.FXSound.SharkAttack);
            // Calls Monster.Attack directly to play only the attack animation, bypassing the
            // override that would move the shark.
            base.Attack();
        }

        base.OnCollisionEnter2D(other);
    }

    public override void Die()
    {
        base.Die();
    }
}
