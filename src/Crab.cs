/*
 * Boss that shows a warning before attacking and fires pooled bubbles. Shoot and SetDamage both
 * hide that warning, and touching the dog picks a left or right catch animation.
 */
using UnityEngine;

public class Crab : Monster {
    public GameObject bubblePref;
    public ObjectPooler pooler;
    public Animator feedback;
    public float offset;
    protected override void Attack()
    {
        feedback.gameObject.SetActive(true);
        base.Attack();
    }

    public void Shoot()
    {
        feedback.SetTrigger("Hide");
        PlayFx(SoundManager.FXSound.Bubble);
        // The bubble appears offset units above the crab and is readied with Init after leaving
        // the pool.
        pooler.GetObject<Bubble>(bubblePref, new Vector3(transform.position.x, transform.position.y + offset)).Init();
    }

    public override void SetDamage()
    {
        feedback.SetTrigger("Hide");
        base.SetDamage();
    }

    public override void OnTriggerEnter2D(Collider2D other)
    {
        if(other.name == "Dog")
        {
            // Only corridors A and C have a catch animation; in any other corridor only the clamp
            // sound plays.
            if(dog.currentCorridor == dog.corridorA)
            {
                anim.SetTrigger("CatchL");
            }
            else if(dog.currentCorridor == dog.corridorC)
            {
                anim.SetTrigger("CatchR");
            }
            
            PlayFx(SoundManager.FXSound.Clamp);
        }
    }
}
