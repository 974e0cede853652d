/*
 * Runs the whole game through a Player driven by text commands such as "start", "tap", "wait 0.5"
 * and "shop", and checks its services: achievement watchers and the rewards they grant, the cloud
 * save shared between data folders, the leaderboard file, interstitial and rewarded video ads, and
 * in-app purchase of dogs. Most tests play to game over with the GameOver helper, then read
 * PlayerPrefs, files in the launch folders, or the screen text that Player.Do returns. Private
 * state, such as the achievements' _watchers map and the dog's selected item, is read through
 * reflection with Field. Persistence across sessions is checked by launching again on the same
 * folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using BKWatcher;
using GooglePlayGames.BasicApi;
using TalreNia.MobileSP;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The services in the running game: achievements, cloud save, leaderboard, ads, store.</summary>
public class ServiceTests
{
    /// <summary>Starts a run, taps now and then, and leaves the dog to sink until the game over panel shows.</summary>
    private static string GameOver(Player player, int taps = 0)
    {
        // After "start", each tap is followed by 0.3 seconds of play so the taps are spread over
        // the run.
        player.Do("start");
        for (int i = 0; i < taps; i++)
        {
            player.Do("tap");
            player.Do("wait 0.3");
        }
        // Up to 40 waits of half a second (20 seconds of game time) give the dog time to sink, and
        // the loop stops as soon as the end panel is active.
        for (int i = 0; i < 40 && !player.scene.gameManager.endPanel.activeSelf; i++)
            player.Do("wait 0.5");
        Assert.True(player.scene.gameManager.endPanel.activeSelf);
        // The screen text at game over is returned for callers that want to check it.
        return player.Screen();
    }

    /// <summary>
    /// Reads a non-public instance field by name. A wrong name makes GetField return null, so the
    /// call throws NullReferenceException if the game's field is renamed.
    /// </summary>
    private static T Field<T>(object target, string name) =>
        (T)target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);

    /// <summary>
    /// The achievements component holds one watcher per achievement id still being watched, and ids
    /// leave this map once they are reached.
    /// </summary>
    private static Dictionary<string, Watcher> Watchers(Player player) =>
        Field<Dictionary<string, Watcher>>(player.scene.achievements, "_watchers");

    /// <summary>A store that sells everything; only tests put it in place of the unpaid stand-in.</summary>
    private class PayingStore : InAppPurchaseManager
    {
        /// <summary>
        /// Product ids in the order BuyProduct was asked for them.
        /// </summary>
        public readonly List<string> bought = new List<string>();

        public override string GetPriceString(string productId) => "0.99 $";

        /// <summary>
        /// Reports success synchronously inside the call, so the game's purchase callback has run
        /// before BuyProduct returns.
        /// </summary>
        public override void BuyProduct(string productId, Action<bool> onPurchased)
        {
            bought.Add(productId);
            onPurchased(true);
        }
    }

    [Fact]
    public void Achievements_watch_from_start_and_one_reached_in_play_is_reported_once_and_gives_its_dog()
    {
        string folder = Launch.NewFolder();
        var player = Launch.Game(folder);
        // CrateBreakWatcher appears twice because two watched achievements use that class. The
        // list is in ordinal order to match the sort below.
        string[] classes = { "BeatBossWatcher", "CrateBreakWatcher", "CrateBreakWatcher", "FinishModeWatcher", "GoldWatcher",
            "HidenSkinWatcher", "MineBusrtWatcher", "NoCreateBreakWatcher", "SkinWatcher", "TapWatcher", "TryHardWatcher" };
        Assert.Equal(classes, Watchers(player).Values.Select(w => w.GetType().Name).OrderBy(n => n, StringComparer.Ordinal));
        // The Poodle starts unowned, so owning it later can only come from the achievement reward.
        Assert.False(GameManager.DogItems.GetFromId(3).Buyed);

        // "Tapper": 10 taps in play, checked at game over; it gives the Poodle (id 3), which the gallery then shows owned.
        GameOver(player, taps: 10);
        Achievement tapper = Achievement.Load("achievement_tapper");
        Assert.True(tapper.IsUnlocked);
        Assert.True(Achievement.Load("achievement_new_skin").IsUnlocked);
        // A reached achievement's watcher is dropped, so it cannot fire again in this session.
        Assert.DoesNotContain("achievement_tapper", Watchers(player).Keys);
        Assert.Contains("3", PlayerPrefs.GetString("DogItems").Split(','));
        player.Do("shop");
        player.Do("swipe left");
        // The second swipe brings the gallery to the Poodle, which is shown without a buy button
        // because it is owned.
        Assert.Contains("gallery [Poodle]]", player.Do("swipe left"));

        player.Do("home");
        GameOver(player, taps: 10);
        // A second qualifying run leaves the unlock time untouched, so the achievement is reported
        // only once.
        Assert.Equal(tapper.LastModifiedTime, Achievement.Load("achievement_tapper").LastModifiedTime);

        // Relaunching on the same folder checks that ownership and the reduced watcher set come
        // back from saved data, while an unreached achievement is still watched.
        player = Launch.Game(folder);
        Assert.True(GameManager.DogItems.GetFromId(3).Buyed);
        Assert.DoesNotContain("achievement_tapper", Watchers(player).Keys);
        Assert.Contains("achievement_boss_beater", Watchers(player).Keys);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void Mine_Burster_counts_the_mine_that_ends_the_run()
    {
        var player = Launch.Game();
        player.Do("start");
        Dog dog = player.scene.dog;
        // A kinematic dog stays where the mine is spawned instead of sinking away from it.
        dog.rigid2D.isKinematic = true;
        // Two mines are already counted, so the mine that kills the dog is expected to be the one
        // that unlocks the achievement, even though the run ends on it.
        GameManager.TotalBurstMine = 2;
        PlayerTests.Spawn<Mine>(player, 1, dog.transform.position);
        player.Do("wait 0.5");
        Assert.True(dog.isDead);
        Assert.True(Achievement.Load("achievement_mine_burster").IsUnlocked);
    }

    [Fact]
    public void Crates_Breaker_is_won_at_the_hundredth_crate()
    {
        var player = Launch.Game();
        for (int i = 0; i < 100; i++)
            GameManager.TotalBrokenBox = 1;
        GameOver(player);
        Assert.True(Achievement.Load("achievement_crates_breaker").IsUnlocked);
    }

    [Fact]
    public void Cloud_save_is_created_takes_a_higher_best_and_dogs_from_another_device_and_keeps_them()
    {
        // One shared cloud folder and two device folders, a and b.
        string cloud = Launch.NewFolder(), a = Launch.NewFolder(), b = Launch.NewFolder();
        string save = Path.Combine(cloud, GPlayManager.SavedGameFile);

        var player = Launch.Game(b, cloud: cloud);
        // The first launch with the cloud enabled writes the save file right away.
        Assert.True(File.Exists(save));
        // B watches a rewarded video here. The 10 diamonds it earns are what the later screen
        // checks expect to stay B's own.
        player.Do("video");
        player.Do("wait 1");

        player = Launch.Game(a, cloud: cloud);
        GameOver(player, taps: 10);
        int best = GameManager.GetScore();
        // The cloud save is a serialized dictionary of string keys and string values, named like
        // the PlayerPrefs entries.
        var data = (Dictionary<string, string>)Extension.ByteArrayToObject(File.ReadAllBytes(save));
        Assert.Equal(best.ToString(), data["BestScore"]);
        Assert.Contains("3", data["DogItems"].Split(','));

        // B takes the best score and the Poodle, and still has them, and its own diamonds, at the next launch.
        for (int launch = 0; launch < 2; launch++)
        {
            // Two launches in a row show that the cloud values are merged into local data and
            // kept, not just read once.
            player = Launch.Game(b, cloud: cloud);
            Assert.Contains("BEST " + best + " m | diamonds 10 |", player.Do("wait 0.1"));
            Assert.True(GameManager.DogItems.GetFromId(3).Buyed);
        }

        // A best score edited by hand is still caught: best and diamonds reset, then the cloud's best taken again.
        PlayerPrefs.SetInt("BestScore", 999);
        // Saving writes the edited best to disk, so the next launch reads the altered value.
        PlayerPrefs.Save();
        player = Launch.Game(b, cloud: cloud);
        // The check resets best and diamonds to 0, and the cloud merge then restores the best, so
        // the best shows the cloud's value and diamonds stay at 0.
        Assert.Contains("BEST " + best + " m | diamonds 0 |", player.Do("wait 0.1"));
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void Leaderboard_gets_a_new_best_score_and_nothing_else()
    {
        string folder = Launch.NewFolder();
        var player = Launch.Game(folder);
        // The board file sits under a "cloud" subfolder of the launch folder.
        string board = Path.Combine(folder, "cloud", BKLeaderboard.LeaderboardFile);
        var reported = new List<string>();
        int best = 0;
        // Three runs: 3 taps sets a first best, 0 taps is expected not to beat it, and 10 taps
        // beats it. The expected list grows only when the score rises.
        foreach (int taps in new[] { 3, 0, 10 })
        {
            GameOver(player, taps);
            if (GameManager.GetScore() > best)
                reported.Add((best = GameManager.GetScore()).ToString());
            // After every run the file must hold exactly the reported bests, in order. Before the
            // first report the file may not exist.
            Assert.Equal(reported, File.Exists(board) ? File.ReadAllLines(board) : new string[0]);
        }
        // Two reports means the run with no taps did not beat the first best.
        Assert.Equal(2, reported.Count);
    }

    [Fact]
    public void Ads_interstitial_after_four_game_overs_before_the_panel_and_videos_reward_continue_and_gift()
    {
        var player = Launch.Game();
        GameManager gm = player.scene.gameManager;
        var panelShownAtClose = new List<bool>();
        // Records whether the end panel was already up at the moment each interstitial closed.
        BKAdsManager.InterstitialClosed += () => panelShownAtClose.Add(gm.endPanel.activeSelf);
        var viewAdsButton = new List<bool>();
        for (int i = 1; i <= 10; i++)
        {
            GameOver(player);
            // Integer division: after game overs 1 to 4 the count is 0, after 5 to 9 it is 1, and
            // after 10 it is 2. So an interstitial closes on every fifth game over.
            Assert.Equal(i / 5, panelShownAtClose.Count);
            viewAdsButton.Add(gm.viewAdsBtn.gameObject.activeSelf);
        }
        // Every interstitial closed before the end panel appeared.
        Assert.All(panelShownAtClose, Assert.False);
        // Over the first four game overs, the watch-video button alternates between hidden and
        // shown.
        Assert.Equal(new[] { false, true, false, true }, viewAdsButton.Take(4));

        int score = GameManager.GetScore();
        // "continue video" revives the dog and returns to play, with the score and pause controls
        // on screen.
        Assert.Contains("[score, pause", player.Do("continue video"));
        Assert.False(player.scene.dog.isDead);
        // Requiring score > 0 makes the check meaningful, since it rules out both sides being
        // zero.
        Assert.True(GameManager.GetScore() >= score && score > 0);

        int diamonds = GameManager.GetDiamond();
        player.Do("video");
        // A rewarded video outside a run gives a gift of 10 diamonds.
        Assert.Contains("gift x10", player.Do("wait 1"));
        Assert.Equal(diamonds + 10, GameManager.GetDiamond());
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void Store_prices_the_gallery_refuses_unpaid_and_a_paying_store_sells_the_dog()
    {
        string folder = Launch.NewFolder();
        var player = Launch.Game(folder);
        // The price label of the buy and select view, read through reflection.
        Text price = Field<Text>(player.scene.selectOrBuy, "currencyTxt");
        player.Do("shop");
        Assert.Contains("[gallery [Beagle, buy]]", player.Do("swipe left"));
        // With the default store no price is shown and buying leaves the Beagle unowned.
        Assert.Equal("", price.text);
        Assert.Contains("[gallery [Beagle, buy]]", player.Do("buy"));
        Assert.False(GameManager.DogItems.GetFromId(2).Buyed);

        // The store is a static instance. The swap is undone in finally so that later tests get
        // the unpaid default back.
        InAppPurchaseManager unpaid = InAppPurchaseManager.instance;
        var store = new PayingStore();
        InAppPurchaseManager.instance = store;
        try
        {
            // Swiping away and back refreshes the view, so it asks the new store for the price.
            player.Do("swipe left");
            player.Do("swipe right");
            Assert.Equal("0.99 $", price.text);
            Assert.Contains("[gallery [Beagle]]", player.Do("buy"));
            // The Beagle's product id. After the purchase, DogItems lists ids 1 and 2.
            Assert.Equal(new[] { "dog_beagle" }, store.bought);
            Assert.Equal("1,2", PlayerPrefs.GetString("DogItems"));
            // Selecting an owned dog returns to play and makes it the dog's item.
            Assert.Contains("[score]", player.Do("select"));
            Assert.Equal("Beagle", Field<DogItem>(player.scene.dog, "_dogItem").name);
        }
        finally
        {
            InAppPurchaseManager.instance = unpaid;
        }

        // A relaunch shows that both the purchase and the selection persist.
        player = Launch.Game(folder);
        Assert.True(GameManager.DogItems.GetFromId(2).Buyed);
        Assert.Equal("Beagle", Field<DogItem>(player.scene.dog, "_dogItem").name);
        Assert.Empty(Host.Exceptions);
    }
}
