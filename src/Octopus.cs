/*
 * Boss that grabs the dog with pooled tentacles placed at the dog's corridor. Attack is skipped
 * while the dog is caught or play has stopped; otherwise it runs ShowTentacles. ShowTentacles
 * shows a warning at the dog for attackDelay, then activates a tentacle there unless the spot
 * touches the head or an active tentacle. Placed tentacles are kept in tentacles, and all of them
 * are hidden when the octopus dies or hits a mine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Octopus : Monster
{
    public GameObject tentaclesPref;
    public ObjectPooler pooler;

    public float attackDelay;
    public SpriteRenderer feedback;
    public SpriteRenderer head;
    public List<Tentacle> tentacles = new List<Tentacle>();

    public override void Init(BossPattern pattern)
    {
        attackDelay = pattern.attackDelay;

        base.Init(pattern);
    }

    protected override void Attack()
    {
        if (dog.catched)
            return;

        if (!isPlaying)
            return;

        StartCoroutine(ShowTentacles());
    }

    private IEnumerator ShowTentacles()
    {
        // The spot uses the corridor's x but the dog's own y.
        var dogPosition = new Vector3(dog.currentCorridor.position.x, dog.transform.position.y);
        feedback.transform.position = dogPosition;
        /// Check if feedback head is colliding
        if (!feedback.bounds.Intersects(head.bounds))
        {
            /// Init real tentacle with dog position
            var tentacleGo = pooler.GetObject(tentaclesPref, dogPosition);

            /// Desactivate tentacle for not destroy other
            tentacleGo.SetActive(false);
            var tentacle = tentacleGo.GetComponentInChildren<Tentacle>();
            tentacle.Init(this, dog);
            /// Check that no active tentacle overlaps
            var result = tentacles.Find(t => t.spriteRenderer.bounds.Intersects(tentacle.spriteRenderer.bounds) && t.gameObject.activeInHierarchy);
            // If an active tentacle overlaps, the pooled tentacle stays inactive and no warning is
            // shown.
            if (result == null)
            {
                Debug.LogWarning("WARMUP");
                /// Wait for the attack delay
                feedback.gameObject.SetActive(true);
                yield return new WaitForSeconds(attackDelay);
                feedback.gameObject.SetActive(false);
                /// Activate real tentacle
                if (isPlaying)
                {
                    // Added and activated only after the delay and only while still playing, so a
                    // stop during the warning leaves it inactive.
                    tentacles.Add(tentacleGo.GetComponentInChildren<Tentacle>());
                    tentacleGo.SetActive(true);

                    /// And flip tentacle by side
                    if (dogPosition.x < 0)
                    {
                        // Flips so the x scale is negative left of x = 0 and positive right of it;
                        // the sign checks keep a reused pooled object from being flipped back.
                        if(tentacleGo.transform.localScale.x > 0)
                        {
                            tentacleGo.transform.localScale = new Vector3(-tentacleGo.transform.localScale.x, tentacleGo.transform.localScale.y);
                        }
                    }

                    if (dogPosition.x > 0)
                    {
                        if (tentacleGo.transform.localScale.x < 0)
                        {
                            tentacleGo.transform.localScale = new Vector3(tentacleGo.transform.localScale.x * -1, tentacleGo.transform.localScale.y);
                        }
                    }
                }
            }
        }
        else
        {
            yield return new WaitForEndOfFrame();
        }
    }

    public override void Die()
    {
        // The index stays at 0 because each Hide removes that tentacle from the list, so the loop
        // runs until the list is empty.
        for (int i = 0; i < tentacles.Count; i++, i--)
        {
            tentacles[i].Hide();
        }
        tentacles.Clear();
        base.Die();
    }

    public override void OnCollisionEnter2D(Collision2D other)
    {
        if(other.gameObject.tag == "Mine")
        {
            // Iterates backward because Hide removes entries from this list.
            for(int i = tentacles.Count - 1; i >= 0; i--)
            {
                tentacles[i].Hide();
            }
        }
        
        base.OnCollisionEnter2D(other);
    }
}
