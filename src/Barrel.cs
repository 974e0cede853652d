/*
 * A barrel obstacle that hands every collision to the inherited Obstacle handling unchanged.
 */
using UnityEngine;

public class Barrel : Obstacle
{
    public override void OnCollisionEnter2D(Collision2D other)
    {
        base.OnCollisionEnter2D(other);
    }
}
