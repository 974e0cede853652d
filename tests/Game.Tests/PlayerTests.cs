/*
 * Plays the game as a user would through Player, whose Do takes a command and returns the screen
 * text the assertions search. Launch.Game on the same folder acts as a relaunch on one device, so
 * persistence tests start, act and launch again. GameOver runs a game until it ends on its own.
 * Spawn puts a pooled obstacle on the dog to trigger its hit or pick-up. Host.Step and wait
 * commands advance game time so countdowns, physics and pop-ups can complete.
 */
using System.IO;
using System.Linq;
using TalreNia.MobileSP;
using UnityEngine;
using Xunit;

/// <summary>The game's jobs from the player, through the scene it builds.</summary>
public class PlayerTests
{
    private static string GameOver(Player player)
    {
        // With no input the run ends within 4 s, so the returned screen is the game-over one.
        player.Do("start");
        return player.Do("wait 4");
    }

    internal static void Spawn<T>(Player player, int obstacle, Vector3 at) where T : Obstacle
    {
        Spawner spawner = player.scene.spawner;
        // The index picks the prefab; the obstacle starts at the given point heading just slightly
        // down, so it overlaps the dog at once, and a 0.1 s step lets the contact fire.
        spawner.pooler.GetObject<T>(spawner.obstacles[obstacle], at).Init(at, at + Vector3.down * 0.01f, 100);
        Host.Step(0.1f);
    }

    [Fact]
    public void Launch_shows_the_last_run_and_resets_edited_prefs()
    {
        string folder = Launch.NewFolder();
        Player player = Launch.Game(folder);
        GameOver(player);
        GameManager.AddDiamond(3);
        int best = GameManager.GetScore();
        player.Do("mute");

        // A relaunch on the same folder must show the best score, diamonds and mute state kept
        // from the last run.
        string home = Launch.Game(folder).Screen();
        Assert.Contains("[home PLAY]", home);
        Assert.Contains("BEST " + best + " m", home);
        Assert.Contains("diamonds 3", home);
        Assert.Contains("(muted)", home);

        // BestScore is changed directly and the cloud folder deleted, so the saved data no longer
        // match; the next launch resets best score and diamonds to 0.
        PlayerPrefs.SetInt("BestScore", 999);
        PlayerPrefs.Save();
        Directory.Delete(GPlayManager.CloudFolder, true);
        home = Launch.Game(folder).Screen();
        Assert.Contains("BEST 0 m", home);
        Assert.Contains("diamonds 0", home);
    }

    [Fact]
    public void A_run_spawns_rows_swims_changes_lane_and_sinks()
    {
        Player player = Launch.Game();
        Dog dog = player.scene.dog;
        player.Do("start");
        float y = dog.transform.position.y;
        player.Do("tap");
        Assert.True(dog.transform.position.y > y);
        player.Do("left");
        // The lane change finishes within 0.6 s, by which time rows have spawned and the score is
        // at least 2.
        Assert.Contains("dog lane A", player.Do("wait 0.6"));
        Assert.True(GameManager.GetScore() >= 2);
        Assert.Contains(player.scene.spawner.pooler.objects, o => o.activeSelf && o.GetComponent<Obstacle>() != null);

        string over = player.Do("wait 4");
        Assert.Contains("dead", over);
        Assert.Contains("game over", over);
    }

    [Fact]
    public void A_water_current_pushes_the_dog_again_when_taken_back_from_the_pool()
    {
        Player player = Launch.Game();
        player.Do("start");
        Spawner spawner = player.scene.spawner;
        Vector3 at = player.scene.dog.transform.position;
        // Two rounds: the second takes the same current back from the pool after Hide, and it must
        // push the dog up again.
        for (int i = 0; i < 2; i++)
        {
            WaterForceStatic current = spawner.pooler.GetObject<WaterForceStatic>(spawner.waterForcesPref, at);
            current.Init(WaterForce.Type.Up);
            player.scene.dog.rigid2D.velocity = Vector2.zero;
            Host.Frame();
            Assert.True(player.scene.dog.rigid2D.velocity.y > 0);
            current.Hide();
            // 0.6 s lets the hidden current return to the pool before it is taken again.
            Host.Step(0.6f);
            player.scene.dog.transform.position = at;
        }
    }

    [Fact]
    public void A_tap_after_a_lane_change_swims()
    {
        Player player = Launch.Game();
        player.Do("start");
        player.Do("left");
        player.Do("wait 0.6");
        float y = player.scene.dog.transform.position.y;
        player.Do("tap");
        Assert.True(player.scene.dog.transform.position.y > y);
    }

    [Fact]
    public void The_top_edge_holds_the_dog_on_the_screen()
    {
        Player player = Launch.Game();
        Dog dog = player.scene.dog;
        player.Do("start");
        // Placed near the top and made invincible, so repeated taps press the dog against the top
        // edge without an obstacle ending the run.
        dog.transform.position = new Vector3(0, 3.5f);
        dog.Invicible();
        for (int i = 0; i < 20; i++)
            player.Do("tap");
        Assert.True(dog.onTop);
        // After 3 s without taps the dog has sunk below y = 4 and left the edge.
        player.Do("wait 3");
        Assert.True(dog.transform.position.y < 4f);
        Assert.False(dog.onTop);
    }

    [Fact]
    public void Prefs_set_just_before_quitting_are_kept()
    {
        string folder = Launch.NewFolder();
        Player player = Launch.Game(folder);
        player.Do("rate");
        // Quitting right after the pref is set must still keep it for the next launch.
        player.Quit();
        Launch.Game(folder);
        Assert.Equal(1, PlayerPrefs.GetInt("RateUs"));
    }

    [Fact]
    public void Hits_and_pick_ups()
    {
        Player player = Launch.Game();
        Dog dog = player.scene.dog;
        player.Do("start");
        // Kinematic, so the dog stays at its spot and each spawned obstacle lands on it.
        dog.rigid2D.isKinematic = true;
        Vector3 at = dog.transform.position;

        // Indexes into the spawner's list: 0 barrel, 1 mine, 2 bonus, 4 magnet, 5 invincibility.
        Spawn<Barrel>(player, 0, at);
        Assert.True(dog.stunted);
        Assert.Equal(1, GameManager.CurrentBrokenBox);
        Host.Step(1.1f);

        Spawn<Bonus>(player, 2, at);
        Assert.Equal(1, player.scene.gameManager.Diamonds);

        Spawn<Magnet>(player, 4, at);
        Assert.True(dog.aiming);
        // With the magnet active, a bonus 2.5 above the dog is still collected within 0.2 s.
        Spawn<Bonus>(player, 2, at + new Vector3(0, 2.5f));
        Host.Step(0.2f);
        Assert.Equal(2, player.scene.gameManager.Diamonds);

        Spawn<Invicible>(player, 5, at);
        Assert.True(dog.invincible);
        dog.transform.position = at;
        // Invincible, so the mine leaves the dog alive.
        Spawn<Mine>(player, 1, at);
        Assert.False(dog.isDead);
        Host.Step(3.1f);

        // One extra life: the next mine uses it and leaves the dog alive with 0 lives, the mine
        // counter reaching 2 with the earlier one; the third mine kills.
        dog.LifeCount = 1;
        dog.transform.position = at;
        Spawn<Mine>(player, 1, at);
        Assert.True(dog.hited);
        Assert.Equal(0, dog.LifeCount);
        Assert.Equal(2, GameManager.TotalBurstMine);
        Host.Step(3.1f);
        dog.transform.position = at;
        Spawn<Mine>(player, 1, at);
        Assert.True(dog.isDead);
    }

    [Fact]
    public void The_extra_life_comes_back_after_its_countdown()
    {
        Player player = Launch.Game();
        player.scene.dog.debug = true;
        player.Do("start");
        // The run starts with no extra life; after 60 s its countdown has given one back.
        Assert.Equal(0, player.scene.dog.LifeCount);
        Host.Step(60f);
        Assert.Equal(1, player.scene.dog.LifeCount);
        Assert.Equal("AddLife", player.scene.gameManager.life.state);
    }

    [Fact]
    public void Game_over_keeps_the_best_and_shows_the_pop_ups_in_turn()
    {
        Player player = Launch.Game();
        GameManager gm = player.scene.gameManager;
        // A minimum of 1 makes the continue offer appear; the diamonds for a box bring the new dog
        // button, and the added chest brings the chest screen later.
        gm.minScoreToContinue = 1;
        GameManager.AddDiamond(gm.boxCost);
        GameManager.AddChest();
        string over = GameOver(player);
        int score = GameManager.GetScore();
        Assert.Contains("game over", over);
        Assert.Contains("continue", over);
        Assert.Contains("new dog button", over);
        Assert.Equal(score + " m", gm.partyScoreTxt.text);
        Assert.Equal(score, PlayerPrefs.GetInt("BestScore"));

        // 5.5 s later the continue offer has gone and the chest screen is up.
        Assert.Contains("chest", player.Do("wait 5.5"));
        Assert.DoesNotContain("continue", player.Screen());
        // The minimum is raised and the score pushed up by 210 before the chest screen is closed,
        // after which the rate us pop-up follows.
        gm.minScoreToContinue = 1000;
        for (int i = 0; i < 210; i++)
            GameManager.AddScore();
        player.Do("wait 6.5");
        Assert.Contains("rate us", player.Do("chest"));
        Assert.DoesNotContain("chest", player.Screen());
        player.Do("later");
        Assert.DoesNotContain("rate us", player.Screen());
    }

    [Fact]
    public void Continue_with_diamonds_or_a_video()
    {
        Player player = Launch.Game();
        GameManager gm = player.scene.gameManager;
        gm.minScoreToContinue = 1;
        // Exactly the continue cost, so continuing with gold leaves 0 diamonds.
        GameManager.AddDiamond(gm.continueCost);
        GameOver(player);
        string screen = player.Do("continue gold");
        Assert.Contains("pause 3", screen);
        Assert.Equal(0, gm.Diamonds);
        Assert.False(player.scene.dog.isDead);
        // A 3-step countdown runs before play resumes at normal time scale.
        Assert.Contains("score", player.Do("wait 3.5"));
        Assert.Equal(1f, Time.timeScale);

        player.Do("wait 5");
        Assert.Contains("continue", player.Screen());
        // With no diamonds left the gold continue is refused and the offer stays; the video
        // continue is taken and holds the game paused at time scale 0.
        Assert.Contains("continue", player.Do("continue gold"));
        screen = player.Do("continue video");
        Assert.Contains("pause", screen);
        Assert.False(player.scene.dog.isDead);
        Assert.Equal(0f, Time.timeScale);
    }

    [Fact]
    public void The_chest_screen_pays_chests_and_taps()
    {
        Player player = Launch.Game();
        GameManager.AddChest();
        GameManager.AddChest();
        Assert.Contains("chest", GameOver(player));
        player.Do("chest");
        player.Do("chest");
        player.Do("chest");
        // Each tap on the chest screen counts; after four the screen reads chest X 4, and after 6
        // s the total of 24 is shown and paid on the next tap.
        Assert.Contains("chest X 4", player.Do("chest"));
        player.Do("wait 6");
        Assert.Equal("Total = 24", player.scene.tapChest.totalGold.text);
        player.Do("chest");
        Assert.Equal(24, player.scene.gameManager.Diamonds);
        Assert.DoesNotContain("chest", player.Screen());
    }

    [Fact]
    public void Pause_and_play_after_the_countdown()
    {
        Player player = Launch.Game();
        player.scene.dog.debug = true;
        player.Do("start");
        player.Do("wait 1");
        Assert.Contains("pause", player.Do("pause"));
        int score = GameManager.GetScore();
        // While paused the score does not move.
        player.Do("wait 2");
        Assert.Equal(score, GameManager.GetScore());
        // Play starts a 3-second countdown: 2.1 s later it reads 1, and after one more second the
        // pause is gone and scoring resumes.
        Assert.Contains("pause 3", player.Do("play"));
        Assert.Contains("pause 1", player.Do("wait 2.1"));
        Assert.DoesNotContain("pause", player.Do("wait 1"));
        player.Do("wait 1");
        Assert.True(GameManager.GetScore() > score);
    }

    [Fact]
    public void The_gallery_shows_usable_dogs_selects_owned_ones_and_refuses_purchases()
    {
        Player player = Launch.Game();
        DogItems dogs = GameManager.DogItems;
        Assert.Contains("gallery [Pug]", player.Do("shop"));
        Assert.Contains("gallery [Beagle, buy]", player.Do("swipe left"));
        // Buying Beagle without diamonds is refused, and selecting an unowned dog keeps the
        // gallery open on the buy option.
        player.Do("buy");
        Assert.False(dogs.list[1].Buyed);
        Assert.Contains("buy", player.Do("select"));
        // The gallery lists only usable dogs.
        Assert.Equal(dogs.list.Count(d => !d.unusable), player.scene.scrollSnap.multiItems.itemList.Count);

        // Once owned, selecting the dog goes straight to play, saves index 1 as the selected dog
        // and puts its head sprite on the dog.
        dogs.list[1].Buy();
        player.Do("home");
        player.Do("shop");
        player.Do("swipe left");
        Assert.Contains("score", player.Do("select"));
        Assert.Equal(1, PlayerPrefs.GetInt("SelectedDog"));
        Assert.Same(dogs.list[1].Head, player.scene.dog.head.sprite);
    }

    [Fact]
    public void The_random_box_draws_a_dog_to_play_with()
    {
        Player player = Launch.Game();
        GameManager gm = player.scene.gameManager;
        // Exactly the box cost, so drawing spends every diamond.
        GameManager.AddDiamond(gm.boxCost);
        Assert.Contains("random box", player.Do("newdog"));
        player.Do("box");
        Assert.Equal(0, gm.Diamonds);
        // The drawn dog is found by the name the box shows; it must be owned and saved in prefs.
        DogItem drawn = GameManager.DogItems.list.Find(d => d.Name == player.scene.randomDog.dogName.text);
        Assert.True(drawn.Buyed);
        Assert.Contains(drawn.id.ToString(), PlayerPrefs.GetString("DogItems"));
        player.Do("box select");
        Assert.Contains("score", player.Do("box play"));
        Assert.Same(drawn.Head, player.scene.dog.head.sprite);
    }

    [Fact]
    public void A_video_gift_adds_diamonds()
    {
        Player player = Launch.Game();
        // One video gift gives 10 diamonds, shown after 1 s along with 10 particles.
        Assert.Contains("gift x10", player.Do("video"));
        Assert.Contains("diamonds 10", player.Do("wait 1"));
        Assert.Equal(10, player.scene.giftDisplayer.particleSystem.particleCount);
        Assert.DoesNotContain("gift", player.Do("gift close"));
    }

    [Fact]
    public void Two_video_gifts_in_a_row_show_all_the_diamonds()
    {
        Player player = Launch.Game();
        player.Do("video");
        // A second gift before the first is shown must add to it, not replace it.
        player.Do("video");
        Assert.Contains("diamonds 20", player.Do("wait 1"));
    }

    [Fact]
    public void Music_muted_and_back_across_launches()
    {
        string folder = Launch.NewFolder();
        Player player = Launch.Game(folder);
        Assert.Contains("(muted)", player.Do("mute"));
        Assert.Contains("(muted)", Launch.Game(folder).Screen());
        // Mute toggles, and the setting survives each relaunch.
        Assert.DoesNotContain("(muted)", Launch.Game(folder).Do("mute"));
        Assert.DoesNotContain("(muted)", Launch.Game(folder).Screen());
    }

    [Fact]
    public void Difficulty_goes_up_and_down_only_where_unlocked()
    {
        string folder = Launch.NewFolder();
        Player player = Launch.Game(folder);
        // Nothing is unlocked, so plus keeps Easy.
        player.Do("plus");
        Assert.Equal(Difficulty.Easy, player.scene.spawner.BossDifficulty);

        PlayerPrefs.SetInt("UnlockedMode", 1);
        PlayerPrefs.Save();
        player = Launch.Game(folder);
        player.Do("plus");
        Assert.Equal(Difficulty.Normal, player.scene.spawner.BossDifficulty);
        // Normal is the top unlocked mode, so plus is disabled and a second plus changes nothing.
        Assert.False(player.scene.gameManager.plusBtn.interactable);
        Assert.Equal("Normal", player.scene.gameManager.stamps.state);
        player.Do("plus");
        Assert.Equal(Difficulty.Normal, player.scene.spawner.BossDifficulty);
        player.Do("minus");
        Assert.Equal(Difficulty.Easy, player.scene.spawner.BossDifficulty);
    }

    [Fact]
    public void The_home_screen_steps_down_from_the_mode_last_played()
    {
        string folder = Launch.NewFolder();
        Launch.Game(folder);
        PlayerPrefs.SetInt("UnlockedMode", 1);
        PlayerPrefs.Save();
        Player player = Launch.Game(folder);
        player.Do("plus");
        GameOver(player);
        player.Do("home");
        // After a run in Normal, minus on the home screen steps down from the mode last played to
        // Easy.
        player.Do("minus");
        Assert.Equal(Difficulty.Easy, player.scene.spawner.BossDifficulty);
    }

    [Fact]
    public void Share_saves_the_watermarked_shot_and_rate_opens_the_store()
    {
        Player player = Launch.Game();
        GameOver(player);
        // Cleared so only the share's Android calls are checked.
        AndroidJavaObject.Calls.Clear();
        player.Do("share");
        string shot = Path.Combine(Application.persistentDataPath, "DiD_ScreenShot0.png");
        // The saved file must start with the expected image header bytes, and its file URI must be
        // passed to the share intent.
        Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, File.ReadAllBytes(shot).Take(4));
        Assert.Contains(AndroidJavaObject.Calls, c => c.Contains("parse(file:///" + shot));
        Assert.Contains(AndroidJavaObject.Calls, c => c.EndsWith("startActivity(android.content.Intent.createChooser)"));

        player.Do("rate");
        // Rate opens the store page for the app's Android id and records RateUs.
        Assert.Equal("market://details?id=" + player.scene.gameManager.shareTool.androidID, Application.openedURLs.Last());
        Assert.Equal(1, PlayerPrefs.GetInt("RateUs"));
    }

    [Fact]
    public void Sharing_again_shares_the_file_last_saved()
    {
        Player player = Launch.Game();
        GameOver(player);
        // Each share, including a loot share in between, must pass a file path that exists.
        foreach (string command in new[] { "share", "share", "shareloot", "share" })
        {
            AndroidJavaObject.Calls.Clear();
            player.Do(command);
            Host.Step(0.1f);
            string shared = AndroidJavaObject.Calls.Single(c => c.Contains("parse(file:///")).Split("file:///")[1].TrimEnd(')');
            Assert.True(File.Exists(shared), command + " " + shared);
        }
    }

    [Fact]
    public void Labels_follow_the_language()
    {
        Player player = Launch.Game();
        Assert.Contains("home PLAY", player.Screen());
        Assert.Contains("home JOUER", player.Do("language French"));
        // An unknown language leaves the English labels in place.
        Assert.Contains("home PLAY", player.Do("language Unknown"));
    }
}
