/*
 * Clamps a rigidbody's vertical speed between minVelocity.y and maxVelocity.y on every physics
 * step, unless Pause is running.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LimitVelocity : MonoBehaviour
{
    public Rigidbody2D rigid2D;
    public Vector2 maxVelocity;
    public Vector2 minVelocity;
    bool _paused;

    private void FixedUpdate()
    {
        if (!_paused)
        {

            if (rigid2D.velocity.y >= maxVelocity.y)
            {
                // Clamping also sets the horizontal speed to zero.
                rigid2D.velocity = new Vector2(0, maxVelocity.y);
            }
            if (rigid2D.velocity.y <= minVelocity.y)
            {
                rigid2D.velocity = new Vector2(0, minVelocity.y);
            }
        }
    }

    /// <summary>
    /// Must be run with StartCoroutine; if pauses overlap, the first one to finish unpauses.
    /// </summary>
    public IEnumerator Pause(float time)
    {
        _paused = true;
        yield return new  WaitForSeconds(time);
        _paused = false;
    }
}
