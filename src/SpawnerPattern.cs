/*
 * Serializable spawner layout: three corridors of twenty item slots, three water force arrays and
 * a boss int list, with enums for what a slot or force holds.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class SpawnerPattern : BaseC
{
    public Difficulty difficulty;
    public Difficulty bonusDifficulty;

    public WaterForce[] waterForcesA;
    public WaterForce[] waterForcesB;
    public WaterForce[] waterForcesC;

    public bool enableForce;

    public List<int> boss = new List<int>();

    public ItemPattern[] corridorA = new ItemPattern[20];
    public ItemPattern[] corridorB = new ItemPattern[20];
    public ItemPattern[] corridorC = new ItemPattern[20];
}

[Serializable]
public class ItemPattern
{
    public enum Type
    {
        /// <summary>
        /// Barrel, Mine and Bonus take 0, 1 and 2 implicitly while the rest are pinned, so
        /// reordering entries only shifts the first three numbers.
        /// </summary>
        Barrel,
        Mine,
        Bonus,
        None = 100,
        ForceUP = 3,
        ForceDown = 4,
        Chest = 6,
    }
    public Type item = Type.None;
}

[Serializable]
public class WaterForce
{
    public enum Type
    {
        Up,
        Down,
        None,
    }

    public Type type = WaterForce.Type.None;

}
