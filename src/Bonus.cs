/*
 * Diamond pickup that homes in on the dog once the dog aims within range, and otherwise moves
 * under the base Obstacle update. Touching the player by collision or trigger plays a sound,
 * spawns a particle, adds one diamond and disables the object. Disabling it resets the homing
 * state.
 */
using UnityEngine;

public class Bonus : Obstacle
{
    public float speed;
    public Rigidbody2D rigid2D;

    /// <summary>
    /// Latches true once homing starts, so the bonus keeps chasing even if the dog stops aiming or
    /// leaves aimingDistance.
    /// </summary>
    private bool _aiming;

    protected override void FixedUpdate()
    {
        if (_aiming || (Dog.instance.aiming && Vector3.Distance(transform.position, Dog.instance.transform.position) <= Dog.instance.aimingDistance))
        {
            _aiming = true;
            // speed is the distance covered per fixed step, and MoveTowards never overshoots the
            // dog.
            transform.position = Vector3.MoveTowards(transform.position, Dog.instance.gameObject.transform.position, speed);
            // Sleeping the rigidbody stops physics from moving it while the position is set
            // directly.
            rigid2D.Sleep();
        }
        else
        {
            base.FixedUpdate();
        }
    }

    public override void OnCollisionEnter2D(Collision2D other)
    {
        if (other.gameObject.tag == "Player")
        {
            SoundManager.instance.Play(SoundManager.FXSound.Gold, SoundManager.AudioGroup.FXB);
            Instantiate(particle, transform.position, Quaternion.identity);
            GameManager.AddDiamond(1);
            gameObject.SetActive(false);
            return;
        }
    }

    public override void OnTriggerEnter2D(Collider2D other)
    {
        if(other.gameObject.tag == "Player")
        {
            SoundManager.instance.Play(SoundManager.FXSound.Gold, SoundManager.AudioGroup.FXB);
            Instantiate(particle, transform.position, Quaternion.identity);
            GameManager.AddDiamond(1);
            gameObject.SetActive(false);
            return;
        }

        base.OnTriggerEnter2D(other);
    }

    private void OnDisable()
    {
        // Waking the body and clearing the latch let a re-enabled bonus return to the base
        // FixedUpdate.
        rigid2D.WakeUp();
        _aiming = false;
    }
}
