/*
 * Runs xUnit facts against the player's scene, one per boss behaviour and a few for the flow
 * around bosses: the warning, a boss's death, the bonus pattern, the unlock and a restart. Every
 * fact launches a game. The boss facts call Boss to start a run with the Spawner's rows paused and
 * a chosen boss id and difficulty, pin the dog with Hold and put mines or barrels in lanes with
 * Drop. They then advance with Host.Step or Host.Frame and check positions, health, animator
 * triggers and the screen text. Pattern reads the Spawner's private currentPattern by reflection,
 * Count tallies animator triggers, and most facts end by checking that Host.Exceptions is empty.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>The eight bosses fought in the player's scene.</summary>
public class BossTests
{
    /// <summary>
    /// A and C are the x positions of the left and right lanes; the middle lane, B, is at x 0,
    /// which is how Hold picks a corridor from the sign of x.
    /// </summary>
    private const float A = -Scene.LaneWidth, C = Scene.LaneWidth;

    /// <summary>Holds the dog still at a spot (a kinematic body), as a debugger would; god mode makes it invincible too.</summary>
    private static Dog Hold(Player player, float x, float y, bool god = false)
    {
        Dog dog = player.scene.dog;
        // Being kinematic keeps physics from moving the dog, and zeroed velocity means a fact that
        // later sets isKinematic back to false starts the dog from rest.
        dog.rigid2D.isKinematic = true;
        dog.rigid2D.velocity = Vector2.zero;
        dog.transform.position = new Vector3(x, y);
        // The corridor is chosen by sign alone, so x should be A, 0 or C: an x of -1 gives
        // corridorA even if it is not lane A's position.
        dog.currentCorridor = x < 0 ? dog.corridorA : x > 0 ? dog.corridorC : dog.corridorB;
        dog.invincible = god;
        dog.invincibleElapsedTime = god ? 1000 : 0;
        return dog;
    }

    /// <summary>Starts a run, pauses the rows and brings out a boss through the Spawner's debug fields.</summary>
    private static T Boss<T>(Player player, int id, float x = 0, float y = -1.5f, bool god = false, Difficulty mode = Difficulty.Easy) where T : Monster
    {
        // The run starts before Hold, so the spot and corridor set here are the ones the boss
        // sees.
        player.Do("start");
        Hold(player, x, y, god);
        Spawner spawner = player.scene.spawner;
        spawner.isPlaying = false;
        spawner.testBoss = id;
        spawner.difficultyDebug = mode;
        // ChooseBoss comes after testBoss and difficultyDebug are set, since it is expected to
        // read them. The cast needs T to match the id as these facts use them: 0 Crab, 1 Eagle, 2
        // Eel, 3 Octopus, 4 PirateBoat, 5 Shark, 6 SubMarine, 7 Whale; a mismatch throws
        // InvalidCastException.
        spawner.ChooseBoss();
        return (T)spawner.currentMonster;
    }

    /// <summary>Sends a barrel or a mine from y down its lane to the bottom in the given seconds, as the Spawner does; 0 seconds holds it at y.</summary>
    private static T Drop<T>(Player player, float x, float y, float seconds = 2) where T : Obstacle
    {
        Spawner spawner = player.scene.spawner;
        // Mines come from the Spawner's second obstacle prefab and every other type from the
        // first.
        var obstacle = spawner.pooler.GetObject<T>(spawner.obstacles[typeof(T) == typeof(Mine) ? 1 : 0], new Vector3(x, y));
        // With seconds above 0 the target is (x, -7); with 0 the target is the start, over 100
        // seconds. For example, Drop<Mine>(player, 0, 1, 0) calls Init with (0, 1), (0, 1) and
        // 100, so the mine stays at y 1.
        obstacle.Init(new Vector2(x, y), new Vector2(x, seconds > 0 ? -7 : y), seconds > 0 ? seconds : 100);
        return obstacle;
    }

    private static int Pattern(Spawner spawner) =>
        (int)typeof(Spawner).GetField("currentPattern", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(spawner);

    /// <summary>
    /// Counts the entries in anim.triggers equal to the trigger, so a trigger fired twice counts 2.
    /// </summary>
    private static int Count(Animator anim, string trigger) => anim.triggers.Count(t => t == trigger);

    [Fact]
    public void After_the_patterns_a_warning_and_the_danger_sound_bring_the_boss_and_its_pattern_order()
    {
        var player = Launch.Game();
        Spawner spawner = player.scene.spawner;
        player.scene.dog.debug = true;
        player.Do("start");
        // The steps add up: at 18.5 the warning is still hidden, at 19.5 it shows with the
        // DangerZone sound while no boss is out, and at 22 the Crab has come with 50 health.
        Host.Step(18.5f);
        Assert.False(spawner.WarningPanel.activeSelf);
        Host.Step(1);
        Assert.Contains("warning", player.Screen());
        Assert.Contains(spawner.audio.oneShots, c => c.name == "DangerZone");
        Assert.Contains("boss none", player.Screen());
        Host.Step(2.5f);
        Assert.Contains("boss Crab health 50", player.Screen());
        Assert.Equal(4, spawner.currentMonster.interval);
        Host.Step(1);
        var order = new List<int> { Pattern(spawner) };
        for (int i = 0; i < 3; i++)
        {
            spawner.ChooseBossPattern();
            order.Add(Pattern(spawner));
        }
        // The Crab's order alternates 1 and 0, starting from the pattern picked one step after its
        // entry.
        Assert.Equal(new[] { 1, 0, 1, 0 }, order);

        // Hard Shark's pattern asks for a random order of its patterns 7 and 6.
        spawner.testBoss = 5;
        spawner.difficultyDebug = Difficulty.Hard;
        spawner.ChooseBoss();
        order.Clear();
        for (int i = 0; i < 10; i++)
        {
            spawner.ChooseBossPattern();
            order.Add(Pattern(spawner));
        }
        Assert.Equal(new[] { 6, 7 }, order.Distinct().OrderBy(p => p));
        // Ten draws give only 6 and 7, and at least one pair in a row repeats, which a strict
        // alternation like the Crab's never gives.
        Assert.Contains(order.Zip(order.Skip(1)), pair => pair.First == pair.Second);

        // With no pattern order, a pattern of the entry's type stands in.
        spawner.bossPatterns.list.ForEach(b => b.patternOrder.Clear());
        spawner.ChooseBossPattern();
        Assert.Equal(Difficulty.Hard, spawner.patterns.list[Pattern(spawner)].difficulty);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void Crab_warns_and_shoots_a_bubble_up_its_lane_that_clears_obstacles_and_hurts_the_dog()
    {
        var player = Launch.Game();
        var crab = Boss<Crab>(player, 0, A);
        // The dog is held in lane A, and the mine is held in lane B at y 1, in the bubble's path
        // up x 0.
        Obstacle mine = Drop<Mine>(player, 0, 1, 0);
        Host.Step(4.1f);
        // At 4.1, just past the Crab's interval of 4, its warning is up; 1.5 later the bubble is
        // out and the warning is gone.
        Assert.True(crab.feedback.gameObject.activeSelf);
        Host.Step(1.5f);
        // Single checks that the Crab's pooler has made exactly one object so far, the bubble.
        var bubble = crab.pooler.objects.Single().GetComponent<Bubble>();
        Assert.True(bubble.gameObject.activeSelf);
        Assert.True(bubble.rigid.velocity.y > 0);
        Assert.Equal(0, bubble.transform.position.x);
        Assert.False(crab.feedback.gameObject.activeSelf);
        Host.Step(0.5f);
        Assert.False(mine.gameObject.activeSelf);
        Assert.Contains("lives 0 swimming", player.Screen());

        player.Do("center");
        Host.Step(4);
        Assert.Contains("dead", player.Screen());
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void Eagle_falls_down_a_lane_targetCount_times_comes_back_and_a_mine_stops_its_fall()
    {
        var player = Launch.Game();
        var eagle = Boss<Eagle>(player, 1, 0, -2.5f, god: true, mode: Difficulty.Hard);
        Host.Step(3.05f);
        // The lane is the index of the one active warning; by 3.05 the eagle is over that lane's
        // corridor.
        int lane = System.Array.FindIndex(eagle.feedback, f => f.gameObject.activeSelf);
        Assert.Equal(eagle.corridors[lane].position.x, eagle.transform.position.x);
        Host.Step(4.7f);
        // In Hard mode this pass ends with three falls, then one Appear back at x 0, with all
        // warnings hidden.
        Assert.Equal(3, Count(eagle.anim, "Fall"));
        Assert.Equal(1, Count(eagle.anim, "Appear"));
        Assert.Equal(0, eagle.transform.position.x);
        Assert.All(eagle.feedback, f => Assert.False(f.gameObject.activeSelf));

        Host.Step(1.6f);
        lane = System.Array.FindIndex(eagle.feedback, f => f.gameObject.activeSelf);
        // The mine is held at y 2 in the next warned lane, so a fall that passes y 2 would have to
        // go through it.
        Obstacle mine = Drop<Mine>(player, eagle.corridors[lane].position.x, 2, 0);
        float lowest = eagle.transform.position.y;
        // The lowest y seen over 120 frames shows the fall stopped above the mine.
        for (int frame = 0; frame < 120; frame++)
        {
            Host.Frame();
            lowest = Mathf.Min(lowest, eagle.transform.position.y);
        }
        Assert.False(mine.gameObject.activeSelf);
        Assert.True(lowest > 2, $"the hit eagle went on down to {lowest}");
        // One mine takes 25 health, as it does for the Crab and the Eel in these facts.
        Assert.Equal(75, eagle.currentHealth);
        Assert.Equal(0, eagle.transform.position.x);
        Host.Step(2);
        Assert.Equal(4, Count(eagle.anim, "Fall"));
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void Eel_electrifies_the_lane_it_moves_to_clearing_it_and_ending_the_dogs_run_unless_a_mine_cancels()
    {
        var player = Launch.Game();
        var eel = Boss<Eel>(player, 2, 0, 2);
        Host.Step(5.1f);
        float lane = eel.body.position.x;
        // The eel has left its place over lane A and moved to another lane, which the one active
        // warning marks.
        Assert.NotEqual(A, lane);
        Assert.Equal(lane, eel.feedbacks.Single(f => f.gameObject.activeSelf).transform.position.x);
        // This mine falls through the eel's lane in two seconds; it costs the eel 25 health and no
        // Lightning is fired.
        Drop<Mine>(player, lane, -2.5f);
        Host.Step(2);
        Assert.Equal(25, eel.currentHealth);
        Assert.Equal(0, Count(eel.anim, "Lightning"));

        Host.Step(2);
        lane = eel.body.position.x;
        // The dog moves into the eel's lane, and a barrel is held there, so the next strike must
        // clear the barrel and hit the dog.
        player.Do(lane < 0 ? "left" : lane > 0 ? "right" : "center");
        Obstacle barrel = Drop<Barrel>(player, lane, 0, 0);
        Host.Step(1.8f);
        Assert.Equal(1, Count(eel.anim, "Lightning"));
        Assert.False(barrel.gameObject.activeSelf);
        Assert.Equal("Electrocuted", player.scene.dog.anim.state);
        Host.Step(3);
        Assert.Contains("[game over", player.Screen());
        Assert.Contains("dead", player.Screen());
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void Octopus_tentacle_rises_where_the_dog_is_and_holds_it_mines_hurt_it_and_its_death_hides_them()
    {
        var player = Launch.Game();
        var octopus = Boss<Octopus>(player, 3, 0, -2.8f);
        Host.Step(4.1f);
        // At 4.1 no tentacle has been made yet.
        Assert.Empty(octopus.pooler.objects);

        Dog dog = Hold(player, A, -1.5f);
        // This mine falls down lane B from y 0 over two seconds and hurts the octopus.
        Drop<Mine>(player, 0, 0);
        Host.Step(1.5f);
        Assert.Equal(25, octopus.currentHealth);
        Host.Step(4);
        GameObject tentacle = octopus.pooler.objects.Single();
        Assert.True(tentacle.activeSelf);
        Assert.Equal(new Vector3(A, -1.5f), tentacle.transform.position);
        Assert.True(dog.catched);
        // Moving right leaves the caught dog at lane A, and no second tentacle is made.
        player.Do("right");
        Host.Step(2.5f);
        Assert.Equal(A, dog.transform.position.x);
        Assert.Single(octopus.pooler.objects);

        // A second mine takes the octopus from 25 to 0; it then hides, its tentacle goes and the
        // dog is freed.
        Drop<Mine>(player, A, 1, 1);
        Host.Step(1);
        Assert.False(octopus.gameObject.activeSelf);
        Assert.False(tentacle.activeSelf);
        Assert.False(dog.catched);
        Assert.Contains("swimming", player.Screen());
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void A_mine_on_one_of_two_tentacles_hides_both()
    {
        var player = Launch.Game();
        var octopus = Boss<Octopus>(player, 3, A, -1.5f, god: true);
        // A ttl of 20 on the prefab keeps the first tentacle up while the dog moves to lane C and
        // a second one rises there.
        octopus.tentaclesPref.GetComponent<Tentacle>().ttl = 20;
        Host.Step(6);
        Hold(player, C, -1.5f, god: true);
        Host.Step(4);
        Assert.Equal(2, octopus.tentacles.Count);

        // A mine held on the lane C tentacle alone is enough to empty the list and hide both
        // pooled tentacles.
        Drop<Mine>(player, C, -1.5f, 0);
        Host.Step(0.5f);
        Assert.Empty(octopus.tentacles);
        Assert.All(octopus.pooler.objects, t => Assert.False(t.activeSelf));
    }

    [Fact]
    public void PirateBoat_fires_a_warned_cannon_whose_ball_clears_a_mine_or_barrel_and_hurts_the_dog()
    {
        var player = Launch.Game();
        var boat = Boss<PirateBoat>(player, 4, 0, 3);
        // The rounds test a mine, then a barrel, then nothing in the cannon's lane; the empty
        // round comes last because it kills the dog.
        foreach (int type in new[] { 1, 0, -1 })
        {
            int lane;
            // Frames run until a cannon's warning is shown, and its index gives the lane.
            while ((lane = System.Array.FindIndex(boat.feedbacks, f => f.gameObject.activeSelf)) < 0)
                Host.Frame();
            float x = boat.canons[lane].transform.position.x;
            Obstacle obstacle = type == 1 ? Drop<Mine>(player, x, 0, 0) : type == 0 ? Drop<Barrel>(player, x, 0, 0) : null;
            // The dog stands in the cannon's lane only in the empty round; otherwise it goes to
            // lane A, or to x 0 when the cannon is in the middle lane.
            Hold(player, type < 0 ? x : x == 0 ? A : 0, 3);
            Host.Step(1.1f);
            Assert.True(boat.canons[lane].smoke.activeSelf);
            Assert.False(boat.feedbacks[lane].gameObject.activeSelf);
            Host.Step(1.2f);
            if (obstacle != null)
                Assert.False(obstacle.gameObject.activeSelf);
            // Only the round with nothing to stop the ball leaves the dog dead.
            Assert.Equal(type < 0, player.scene.dog.isDead);
        }
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void Shark_turns_to_the_dog_follows_its_lane_and_bites_a_barrel_or_the_dog()
    {
        var player = Launch.Game();
        var shark = Boss<Shark>(player, 5, 0, 3);
        player.Do("left");
        Host.Step(1);
        // After one step the shark has turned toward the dog, now in lane A, but is still at x 0.
        Assert.InRange(shark.transform.eulerAngles.z, 5, 45);
        Assert.Equal(0, shark.transform.position.x);
        Host.Step(4.1f);
        Assert.Equal(A, shark.transform.position.x);
        Obstacle barrel = Drop<Barrel>(player, A, 0);
        Host.Step(1.5f);
        Assert.False(barrel.gameObject.activeSelf);
        Assert.Equal(1, Count(shark.anim, "Attack"));

        // Until now Hold kept the dog kinematic; with a dynamic body again, the second attack
        // kills it.
        player.scene.dog.rigid2D.isKinematic = false;
        Host.Step(3);
        Assert.Equal(2, Count(shark.anim, "Attack"));
        Assert.Contains("dead", player.Screen());
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void Shark_follows_a_lane_change_after_its_wait()
    {
        var player = Launch.Game();
        var shark = Boss<Shark>(player, 5, 0, 3);
        shark.interval = 100;
        Host.Step(1.5f);
        player.Do("left");
        // The wait adds waitForSharkMove and moveSpeed, both used here as seconds, plus 0.2 of
        // slack.
        Host.Step(shark.waitForSharkMove + shark.moveSpeed + 0.2f);
        Assert.Equal(A, shark.transform.position.x);
    }

    [Fact]
    public void SubMarine_marks_the_dogs_spots_then_locks_them_hitting_the_dog_still_on_one()
    {
        var player = Launch.Game();
        var sub = Boss<SubMarine>(player, 6);
        Host.Step(4.1f);
        player.Do("left");
        Host.Step(1.5f);
        // The targets mark the dog's spot in lane B and then its spot in lane A after it moves
        // left, in that order.
        Assert.Equal(new[] { new Vector3(0, -1.5f), new Vector3(A, -1.5f) }, sub.targets.Select(t => t.transform.position));
        Assert.All(sub.targets, t => Assert.True(t.gameObject.activeSelf));
        Assert.Contains("swimming", player.Screen());
        Host.Step(1.5f);
        Assert.All(sub.targets, t => Assert.False(t.gameObject.activeSelf));
        Assert.Contains("dead", player.Screen());
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void Whale_rises_by_steps_to_its_top_backs_off_on_a_mine_and_sinks_when_play_stops()
    {
        var player = Launch.Game();
        var whale = Boss<Whale>(player, 7, 0, 3);
        Host.Step(9.6f);
        // At 9.6 the whale has risen to about -1.04; the mine in lane C then puts it back 0.5, to
        // -1.54, and takes 25 health.
        Assert.Equal(-1.04f, whale.transform.position.y, 2);
        Drop<Mine>(player, C, 0);
        Host.Step(2.3f);
        Assert.Equal(-1.54f, whale.transform.position.y, 2);
        Assert.Equal(25, whale.currentHealth);

        // Placed at y 3, the whale ends near 3.25 six steps later.
        whale.transform.position = new Vector3(0, 3);
        Host.Step(6);
        Assert.InRange(whale.transform.position.y, 3.24f, 3.26f);

        player.scene.dog.rigid2D.isKinematic = false;
        Host.Step(2);
        Assert.Contains("dead", player.Screen());
        Assert.False(whale.isPlaying);
        Host.Step(2);
        Assert.Equal(-1.84f, whale.transform.position.y, 2);

        // Init places the whale at the pattern's minHeight, here -2.5.
        BossPattern deeper = player.scene.spawner.bossPatterns.list[7];
        deeper.minHeight = -2.5f;
        whale.Init(deeper);
        Assert.Equal(-2.5f, whale.transform.position.y, 2);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void A_boss_whose_health_is_spent_dies_once_then_a_bonus_pattern_and_the_next_boss_follow()
    {
        var player = Launch.Game();
        Spawner spawner = player.scene.spawner;
        player.scene.dog.debug = true;
        player.Do("start");
        // At 22 the Crab is out, as in the first fact.
        Host.Step(22);
        Monster crab = spawner.currentMonster;
        Drop<Mine>(player, C, -2);
        Host.Step(1);
        Assert.Equal(25, crab.currentHealth);
        // Two mines landing together take 25 each and push the health below zero, to -25, yet the
        // Crab dies only once: it is hidden, the warning is hidden, and LastKilledBoss is 0, the
        // Crab's id.
        Drop<Mine>(player, A, -2);
        Drop<Mine>(player, C, -2);
        Host.Step(1);
        Assert.Equal(-25, crab.currentHealth);
        Assert.False(crab.gameObject.activeSelf);
        Assert.False(spawner.WarningPanel.activeSelf);
        Assert.Equal(0, spawner.LastKilledBoss);
        Host.Step(8);
        // Eight steps after the death the bonus pattern, 2, is running; 22 more bring the Eagle.
        Assert.Equal(2, Pattern(spawner));
        Host.Step(22);
        Assert.Contains("boss Eagle health 50", player.Screen());
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void Beating_the_last_boss_unlocks_the_next_mode_and_the_outro_returns_to_the_paused_run()
    {
        var player = Launch.Game();
        string folder = Application.persistentDataPath;
        var whale = Boss<Whale>(player, 7, 0, 3, god: true);
        // A damage of 50 ends the Easy Whale at once, and UnlockedMode is 1 straight away.
        whale.SetDamage(50);
        Assert.Equal(1, PlayerPrefs.GetInt("UnlockedMode"));
        Host.Step(2.1f);
        // About two steps later the dog is at the ladder and the outro shows; three more return to
        // the paused run.
        Assert.Equal(player.scene.dog.ladder.position, player.scene.dog.transform.position);
        Assert.Contains("outro", player.Screen());
        Host.Step(3);
        Assert.StartsWith("[score, pause", player.Screen());
        Assert.True(player.scene.spawner.isPlaying);
        player.Do("play");
        Host.Step(4);
        Assert.StartsWith("[score]", player.Screen());

        // A new game launched on the same data folder sees the unlock: plus is interactable and
        // picks Normal.
        player = Launch.Game(folder);
        Assert.True(player.scene.gameManager.plusBtn.interactable);
        player.Do("plus");
        Assert.Equal(Difficulty.Normal, player.scene.spawner.BossDifficulty);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void A_mine_met_on_the_walk_to_the_ladder_leaves_the_dog_alive_and_the_outro_shows()
    {
        var player = Launch.Game();
        Dog dog = player.scene.dog;
        Boss<Whale>(player, 7, 0, 3).SetDamage(50);
        Host.Step(1);
        // The mine is held right on the dog during the walk to the ladder; it is cleared and the
        // outro still shows.
        Obstacle mine = Drop<Mine>(player, dog.transform.position.x, dog.transform.position.y, 0);
        Host.Step(1.1f);
        Assert.False(mine.gameObject.activeSelf);
        Assert.Contains("outro", player.Screen());
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void Restarting_hides_the_boss_and_plays_again_from_the_mode_chosen_with_plus()
    {
        var player = Launch.Game();
        Spawner spawner = player.scene.spawner;
        player.Do("start");
        // ChooseBoss is called with the rows still running and the dog not held, so the run ends
        // in game over within six steps.
        spawner.ChooseBoss();
        Monster crab = spawner.currentMonster;
        Host.Step(6);
        Assert.Contains("game over", player.Screen());
        // UnlockedMode is set by hand so that plus can choose Normal after going home.
        PlayerPrefs.SetInt("UnlockedMode", 1);
        player.Do("home");
        player.Do("plus");
        player.scene.dog.debug = true;
        player.Do("start");
        Assert.False(crab.gameObject.activeSelf);
        // Nine steps in, the pattern is a Normal one; 24 in, past the 22 the Easy Crab needs, the
        // Crab comes with Normal's 75 health.
        Host.Step(9);
        Assert.Equal(Difficulty.Normal, spawner.patterns.list[Pattern(spawner)].difficulty);
        Host.Step(15);
        Assert.Contains("boss Crab health 75", player.Screen());
        Assert.Empty(Host.Exceptions);
    }
}
