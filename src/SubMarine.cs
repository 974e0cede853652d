/*
 * Boss that marks the dog's position with a series of targets and then locks them all. Each attack
 * plays the attack animation and runs LaunchTarget. LaunchTarget places up to targetCount pooled
 * targets at the dog's corridor, timebtwTarget seconds apart, then calls Locked on each one
 * placed. Disabling the submarine locks any targets still active.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SubMarine : Monster
{
    public GameObject targetPref;
    public ObjectPooler pooler;
    public List<Target> targets = new List<Target>();
    public int targetCount = 3;
    public float timebtwTarget = 2.5f;

    public override void Init(BossPattern pattern)
    {
        targetCount = pattern.targetCount;
        timebtwTarget = pattern.timeBtwTarget;

        base.Init(pattern);
    }

    protected override void Attack()
    {
        base.Attack();
        StartCoroutine(LaunchTarget());
    }

    private IEnumerator LaunchTarget()
    {
        // The list then holds only this attack's targets.
        targets.Clear();
        for(int i = 0; i < targetCount; i++)
        {
            // While the dog is dead, both the target and its wait are skipped, so the loop can
            // finish early.
            if (dog.isDead)
            {
                continue;
            }
            Target target = pooler.GetObject<Target>(targetPref, new Vector3(dog.currentCorridor.position.x, dog.transform.position.y));
            target.gameObject.SetActive(true);
            target.Init(dog, this);
            targets.Add(target);
            yield return new WaitForSeconds(timebtwTarget);
        }

        for(int i = 0; i < targets.Count; i++)
        {
            targets[i].Locked();
        }

        yield return null;
    }

    private void OnDisable()
    {
        for(int i = 0; i < targets.Count; i++)
        {
            if (targets[i].gameObject.activeInHierarchy)
            {
                targets[i].Locked();
            }
        }
    }

    public override void Die()
    {
        PlayFx(SoundManager.FXSound.SubmarineDie);
        base.Die();
    }
}
