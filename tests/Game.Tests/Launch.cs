using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the player on a data folder of its own (a launch of the game on one device).</summary>
public static class Launch
{
    public static string NewFolder() => Path.Combine(Path.GetTempPath(), "dog-tests", Guid.NewGuid().ToString("N"));

    public static Player Game(string folder = null, int seed = 1, string cloud = null)
    {
        Host.Reset();
        UnityEngine.Random.InitState(seed);
        Host.SetDataFolder(folder ?? NewFolder());
        TalreNia.MobileSP.GPlayManager.CloudFolder = cloud;
        return new Player(Scene.Load());
    }
}
