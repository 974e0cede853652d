/*
 * Keeps boss patterns in a typed list and picks one at random for a requested difficulty.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BossPatterns : MultiItemSO
{

    public SpawnerPatterns spawnerPatterns;

    public List<BossPattern> list = new List<BossPattern>();

    public BossPatterns()
    {
    }

    public override void Add(BaseC item)
    {
        list.Add((BossPattern)item);
    }

    public override void Remove(BaseC item)
    {
        list.Remove((BossPattern)item);
    }

    internal BossPattern GetPattern(Difficulty difficulty)
    {
        var patterns = list.FindAll(p => p.difficulty == difficulty);
        // The int overload of Range excludes its upper bound; with no match it returns 0, and
        // indexing the empty list then throws.
        return patterns[UnityEngine.Random.Range(0, patterns.Count)];
    }
}
