/*
 * Tests the game's data classes through the calls the game makes on them. DogItems saves and
 * merges owned dogs, SpawnerPatterns chooses patterns, Watcher compares values by name, and
 * GameSetting lists refill missing entries. Most tests launch the game through Launch.Game, so a
 * fresh scene and data folder back each case.
 */
using System.Linq;
using BKWatcher;
using UnityEngine;
using Xunit;

/// <summary>The game's own classes that were missing, through their callers.</summary>
public class GameClassesTests
{
    [Fact]
    public void DogItems_are_saved_restored_at_start_and_merged_from_the_cloud()
    {
        string folder = Launch.NewFolder();
        Launch.Game(folder);
        DogItems dogs = GameManager.DogItems;
        dogs.GetFromId(2).Buy();
        dogs.SaveItems();
        // Dog 1 is already owned at launch, so buying dog 2 saves the owned ids as "1,2".
        Assert.Equal("1,2", PlayerPrefs.GetString("DogItems"));

        // Relaunching on the same folder restores the owned dogs from prefs.
        Launch.Game(folder);
        dogs = GameManager.DogItems;
        Assert.True(dogs.GetFromId(2).Buyed);
        Assert.False(dogs.GetFromId(3).Buyed);

        // The cloud string adds dog 3; the non-numeric entry and the unknown id 99 add nothing, so
        // the saved list becomes "1,2,3".
        dogs.RestoreItems("3,Default,99");
        Assert.True(dogs.GetFromId(2).Buyed);
        Assert.True(dogs.GetFromId(3).Buyed);
        Assert.Equal("1,2,3", PlayerPrefs.GetString("DogItems"));
        Assert.True(dogs.GetFromId(0).isDefault);
    }

    [Fact]
    public void Patterns_are_chosen_by_difficulty_boss_and_bonus()
    {
        Player player = Launch.Game();
        SpawnerPatterns patterns = player.scene.spawner.patterns;
        // Repeated because patterns are drawn at random.
        for (int i = 0; i < 20; i++)
        {
            Assert.Equal(Difficulty.Normal, patterns.GetPattern(Difficulty.Normal, -1).difficulty);
            SpawnerPattern forBoss = patterns.GetPattern(Difficulty.Hard, 5);
            Assert.Equal(Difficulty.Hard, forBoss.difficulty);
            Assert.Contains(5, forBoss.boss);
            Assert.Equal(Difficulty.Easy, patterns.GetBonusPattern(Difficulty.Easy).bonusDifficulty);
        }
        // No pattern exists for boss 42, so null comes back.
        Assert.Null(patterns.GetPattern(Difficulty.Easy, 42));
        // Time per cell scales linearly: the value for 8 is twice the value for 4, to four
        // decimals.
        Assert.Equal(patterns.GetTimePerCell(4f) * 2, patterns.GetTimePerCell(8f), 4);
    }

    [Theory]
    [InlineData("Equal", false, true, false)]
    [InlineData("Different", true, false, true)]
    [InlineData("Greater", false, false, true)]
    [InlineData("GreaterOrEqual", false, true, true)]
    [InlineData("Less", true, false, false)]
    [InlineData("LessOrEqual", true, true, false)]
    public void Each_comparison_key_through_a_watcher_built_by_name(string key, bool below, bool equal, bool above)
    {
        Launch.Game();
        // Diamonds grow to 4, 5 and 6 against the watcher's target of 5, giving the below, equal
        // and above cases in turn; a new watcher is built and checked after each addition.
        bool[] fired = new[] { 4, 1, 1 }.Select(add =>
        {
            GameManager.AddDiamond(add);
            bool completed = false;
            Watcher watcher = Watcher.GetWatcher(() => completed = true, "GoldWatcher", new[] { "5", key });
            watcher.StartWatching();
            watcher.EndWatching();
            return completed;
        }).ToArray();
        Assert.Equal(new[] { below, equal, above }, fired);
    }

    [Fact]
    public void UpdateSettings_adds_only_what_is_missing()
    {
        foreach (GameSetting settings in new GameSetting[] { new LevelingGameSettings(), new MatchmakingGameSettings(), new PlayerILvlSettings() })
        {
            int count = settings.settings.Count;
            Setting removed = settings.settings[0];
            settings.settings.RemoveAt(0);
            // Called twice: the first call puts the removed setting back at the end, and the
            // second must add nothing.
            settings.UpdateSettings();
            settings.UpdateSettings();
            Assert.Equal(count, settings.settings.Count);
            Assert.Equal(removed.refName, settings.settings.Last().refName);
        }
    }
}
