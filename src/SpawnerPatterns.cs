/*
 * The obstacle patterns that Spawner plays, cellCount rows each (the 20 cells of every corridor).
 * GetPattern draws at random a pattern of the given difficulty, and with boss >= 0 only one whose
 * boss list holds that boss. GetBonusPattern draws a pattern whose bonusDifficulty is the given
 * one, played after a boss dies. Both give null when nothing matches. GetTimePerCell turns the
 * fall time that Spawner hands every obstacle (speed: the seconds from spawn point to bottom) into
 * the seconds between two rows, speed / cellsPerFall, so that rows stay one cell apart (the cell
 * the water forces are laid out by) at every speed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class SpawnerPatterns : MultiItemSO
{
    public List<SpawnerPattern> list = new List<SpawnerPattern>();

    public int cellCount = 20;

    /// <summary>
    /// How many cells the fall from spawn point to bottom spans.
    /// </summary>
    public float cellsPerFall = 10f;

    public SpawnerPatterns()
    {
    }

    public override void Add(BaseC item)
    {
        list.Add((SpawnerPattern)item);
    }

    public override void Remove(BaseC item)
    {
        list.Remove((SpawnerPattern)item);
    }

    public SpawnerPattern GetPattern(Difficulty difficulty, int boss)
    {
        return PickRandom(list.FindAll(p => p.difficulty == difficulty
            && (boss < 0 || (p.boss != null && p.boss.Contains(boss)))));
    }

    public SpawnerPattern GetBonusPattern(Difficulty difficulty)
    {
        return PickRandom(list.FindAll(p => p.bonusDifficulty == difficulty));
    }

    public float GetTimePerCell(float speed)
    {
        return speed / cellsPerFall;
    }

    private static SpawnerPattern PickRandom(List<SpawnerPattern> patterns)
    {
        if (patterns.Count == 0)
            return null;

        return patterns[UnityEngine.Random.Range(0, patterns.Count)];
    }
}
