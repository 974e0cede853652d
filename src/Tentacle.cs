/*
 * A single tentacle of the octopus boss. It hides itself ttl seconds after being enabled or when
 * the game stops. It grabs the dog on contact and holds it at catchPoint each frame. On a mine hit
 * it damages the octopus and hides every tentacle. Hide removes it from the octopus list and frees
 * the dog if this tentacle held it.
 */
using System.Collections.Generic;
using UnityEngine;

public class Tentacle : MonoBehaviour
{
    public SpriteRenderer spriteRenderer;
    public Octopus octopus;
    public Dog dog;
    public Animator tentacleAnim;
    public float ttl;
    public Transform catchPoint;

    private bool isCatch;
    private bool needHiden;
    public AudioSource audio;

    private void Start()
    {
        Invoke("Hide", ttl);
        GameManager.OnStop += Hide;
    }

    private void OnDestroy()
    {
        GameManager.OnStop -= Hide;
    }

    private void OnEnable()
    {
        Invoke("Hide", ttl);
    }

    public void Init(Octopus octopus, Dog dog)
    {
        isCatch = false;
        needHiden = true;
        this.octopus = octopus;
        this.dog = dog;
    }

    public void OnCollisionEnter2D(Collision2D other)
    {
        // A dog already caught, invincible or already hit is not grabbed.
        if(other.gameObject.tag == "Player" &&  !dog.catched && !dog.invincible && !Dog.instance.hited)
        {
            // Once the octopus has stopped, contact hides the tentacle instead of grabbing.
            if (!octopus.isPlaying)
            {
                Hide();
                return;
            }
            tentacleAnim.SetTrigger("Catch");
            dog.catched = true;
            isCatch = true;

            audio.PlayOneShot(SoundManager.instance.GetFX(SoundManager.FXSound.OctopusTentacle));
        }

        if(other.gameObject.tag == "Mine")
        {
            if(octopus.isPlaying)
            {
                octopus.SetDamage();
            }

            // Iterates backward because each Hide removes its entry from the octopus list.
            for(int i = octopus.tentacles.Count - 1; i >= 0; i--)
            {
                octopus.tentacles[i].Hide();
            }
        }
    }

    private void Update()
    {
        if(octopus.currentHealth > 0)
        {
            if (dog.catched && isCatch)
            {
                dog.gameObject.transform.position = catchPoint.position;
            }
        }
        else
        {
            // needHiden makes the death-time Hide run once; Init re-arms it.
            if (needHiden)
            {
                needHiden = false;
                Hide();
            }
        }
    }

    public void Hide()
    {
        tentacleAnim.SetTrigger("Hide");
        octopus.tentacles.Remove(this);
        if (isCatch)
        {
            dog.catched = false;
            isCatch = false;
        }
    }
}
