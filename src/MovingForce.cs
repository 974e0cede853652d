/*
 * Obstacle subtype with no behaviour of its own; it moves and reacts exactly as Obstacle does.
 */
using UnityEngine;

public class MovingForce : Obstacle
{

}
