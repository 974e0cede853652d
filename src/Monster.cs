/*
 * Base class for every boss. It holds health, the animator and the dog, and drives a timed attack
 * loop. Init copies health and interval from a BossPattern and starts AttackLoop, which calls
 * Attack every interval seconds while playing. GameManager restart and stop events, subscribed in
 * Start and removed in OnDestroy, resume or pause that loop. Mine hits lower health and mirror it
 * into the animator's Health float, and the hit that crosses zero calls Die.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Monster : MonoBehaviour
{
    public int id;
    public float maxHealth;
    public float currentHealth;
    public Animator anim;
    public Dog dog;

    public float interval;
    public float basicDamage = 25;

    public bool isPlaying;

    public static Action OnDie;

    public AudioSource audio;
    private float elapsedTime;

    protected virtual void Awake()
    {
        audio = GetComponent<AudioSource>();
        // Health starts from the inspector maxHealth until Init replaces it with the pattern's
        // value.
        currentHealth = maxHealth;
        anim.SetFloat("Health", currentHealth);
        GameObject player = GameObject.FindGameObjectWithTag("Player");
        if(player != null)
        {
            dog = player.GetComponent<Dog>();
        }
    }

    protected virtual void Start()
    {
        GameManager.OnRestart += Restart;
        GameManager.OnStop += Stop;
    }

    protected virtual void OnEnable()
    {
       
    }

    public virtual void Init(BossPattern pattern)
    {
        isPlaying = true;
        maxHealth = pattern.maxHealth;
        currentHealth = pattern.maxHealth;
        interval = pattern.interval;
        anim.SetFloat("Health", currentHealth);
        // Each call starts another AttackLoop coroutine, alongside any already running on this
        // object.
        StartCoroutine(AttackLoop());
    }

    protected virtual void OnDestroy()
    {
        GameManager.OnRestart -= Restart;
        GameManager.OnStop -= Stop;
    }

    public virtual void Restart(bool reset)
    {
        if(reset)
        {
            currentHealth = maxHealth;
            anim.SetFloat("Health", currentHealth);
        }

        elapsedTime = 0;
        isPlaying = true;
    }

    public virtual void Stop()
    {
        isPlaying = false;
    }

    protected virtual IEnumerator AttackLoop()
    {
        while (true)
        {
            if (isPlaying)
            {
                // elapsedTime grows by frame time, so with interval 2 Attack fires about every two
                // seconds of play. It is reset when play stops or when health is below zero.
                elapsedTime += Time.deltaTime;

                if (elapsedTime >= interval && currentHealth > 0 && isPlaying)
                {                   
                    elapsedTime = 0;
                    Attack();
                }
                else if (currentHealth < 0 || !isPlaying)
                {
                    elapsedTime = 0;
                }

                yield return new WaitForEndOfFrame();
            }
            else
            {
                elapsedTime = 0;
                yield return new WaitForEndOfFrame();
            }
        }
    }

    protected virtual void Attack()
    {
        anim.SetTrigger("Attack");
    }

    public virtual void OnTriggerEnter2D(Collider2D other)
    {
        if(other.gameObject.tag == "Destructible")
        {
            other.GetComponent<Obstacle>().Destroy();
        }
    }

    public virtual void OnCollisionEnter2D(Collision2D other)
    {
        // Any contact with the dog kills it before the obstacle checks below run.
        if(other.gameObject == dog.gameObject)
        {
            dog.Die(false);
        }

        if(other.gameObject.tag == "Destructible")
        {
            other.gameObject.GetComponent<Obstacle>().Destroy();
        }
        else if(other.gameObject.tag == "Mine")
        {
            other.gameObject.GetComponent<Obstacle>().Destroy();
            SetDamage();
        }
    }

    public virtual void SetDamage(float damage)
    {
        currentHealth -= damage;
        anim.SetFloat("Health", currentHealth);
        anim.SetTrigger("Damage");

        // Die fires only on the hit that takes health from above zero to zero or below. With 25
        // health, a 25-point hit gives 0 and calls Die; a further hit gives -25 and does not.
        if (currentHealth <= 0 && currentHealth + damage > 0)
        {
            Die();
        }
    }

    public virtual void SetDamage()
    {
        currentHealth -= basicDamage;
        anim.SetFloat("Health", currentHealth);
        anim.SetTrigger("Damage");

        // Same single-death rule as SetDamage(float), using basicDamage.
        if (currentHealth <= 0 && currentHealth + basicDamage > 0)
        {
            Die();
        }
    }

    public void PlayFx(SoundManager.FXSound sound, bool loop = false)
    {
        audio.loop = loop;
        audio.PlayOneShot(SoundManager.instance.GetFX(sound));
    }

    public virtual void Die()
    {
        // Clearing isPlaying before raising the static OnDie makes AttackLoop stop attacking.
        isPlaying = false;
        anim.SetTrigger("Die");
        OnDie();
    }
}
