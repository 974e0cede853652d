/*
 * Exercises the game's small MonoBehaviours one at a time on bare GameObjects, without loading the
 * game's scene. Each test calls Start first to reset the host and point it at a fresh data folder.
 * It then builds the objects it needs and drives them with direct calls, or with Host.Frame and
 * Host.Step so Unity callbacks and physics run. Body and Sounds build shared fixtures. Body gives
 * a gravity-free rigidbody, and Sounds gives a SoundManager whose clips are named after their
 * tracks, so a test can tell which sound played from the clip name.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Audio;
using Xunit;

/// <summary>The small components outside the game's scene.</summary>
public class ComponentsTests
{
    /// <summary>
    /// Resets the host and gives it a data folder no other test uses, so prefs and saved files from
    /// one test never reach the next.
    /// </summary>
    private static void Start()
    {
        Host.Reset();
        Host.SetDataFolder(Launch.NewFolder());
    }

    /// <summary>Takes the messages that SendCollision passes on.</summary>
    private class Receiver : MonoBehaviour
    {
        /// <summary>
        /// Every message in arrival order, each tagged with its kind and the other object's name,
        /// so one list comparison checks both which callbacks fired and in what order.
        /// </summary>
        public readonly List<string> got = new List<string>();
        private void OnTriggerEnter2D(Collider2D other) => got.Add("trigger enter " + other.name);
        private void OnTriggerExit2D(Collider2D other) => got.Add("trigger exit " + other.name);
        private void OnCollisionEnter2D(Collision2D other) => got.Add("collision enter " + other.gameObject.name);
    }

    /// <summary>
    /// Gravity is zeroed so the body stays where it is put and moves only by the velocity or
    /// position a test sets.
    /// </summary>
    private static Rigidbody2D Body(string name, float y = 0)
    {
        var body = new GameObject(name).AddComponent<Rigidbody2D>();
        body.gravityScale = 0;
        body.transform.position = new Vector3(0, y, 0);
        return body;
    }

    /// <summary>A SoundManager with its four groups and a clip named after each FX and music.</summary>
    private static SoundManager Sounds()
    {
        var go = new GameObject("SoundManager");
        // The object stays inactive while fields are filled, so the SoundManager's Awake and
        // OnEnable run only at SetActive(true), after the groups, mixer and clips exist.
        go.SetActive(false);
        var sounds = go.AddComponent<SoundManager>();
        // Four sources, one per audio group; the tests below read index 0 as the Music group and
        // index 2 as the FXA group.
        sounds.audioGroups = Enumerable.Range(0, 4).Select(_ => go.AddComponent<AudioSource>()).ToArray();
        sounds.mixer = new AudioMixer();
        // Each clip is named after its enum value, e.g. FXSound.Canon gets a clip named Canon,
        // which is what the sound tests assert on.
        sounds.fX = System.Enum.GetValues<SoundManager.FXSound>().Select(t => new SoundFX { track = t, clip = AudioClip.Create(t.ToString()) }).ToList();
        sounds.musics = System.Enum.GetValues<SoundManager.MusicSound>().Select(t => new SoundMusic { track = t, clip = AudioClip.Create(t.ToString()) }).ToList();
        go.SetActive(true);
        // One frame lets the started manager finish its start-up before a test plays anything.
        Host.Frame();
        return sounds;
    }

    [Fact]
    public void SwitchBtn_SendEvent_and_Enabler_turn_a_panel_off_and_on()
    {
        Start();
        var panel = new GameObject("Panel");
        var enabler = new GameObject("Enabler").AddComponent<Enabler>();
        enabler.customGameObject = panel;
        var send = new GameObject("Send").AddComponent<SendEvent>();
        send.target = enabler;
        var button = new GameObject("Switch").AddComponent<SwitchBtn>();
        // On the first Switch the button calls Send("Disable") on the SendEvent, which passes it
        // to the Enabler and turns the panel off; the second Switch calls Enable on the Enabler
        // directly and turns the panel back on.
        button.targetWhenOn = new SwitchBtn.TargetSwitch { target = send.gameObject, method = "Send", param = "Disable" };
        button.targetWhenOff = new SwitchBtn.TargetSwitch { target = enabler.gameObject, method = "Enable" };

        button.Switch();
        Assert.False(panel.activeSelf);
        button.Switch();
        Assert.True(panel.activeSelf);

        // With no custom object set, Disable acts on the Enabler's own GameObject instead.
        enabler.customGameObject = null;
        enabler.Disable();
        Assert.False(enabler.gameObject.activeSelf);
    }

    [Fact]
    public void SendCollision_passes_the_chosen_messages_to_its_targets()
    {
        Start();
        var receiver = new GameObject("Receiver").AddComponent<Receiver>();
        var zone = new GameObject("Zone").AddComponent<SendCollision>();
        // The zone is a trigger, so the ball passing through it raises trigger messages; the
        // wall's plain collider raises a collision message instead.
        zone.gameObject.AddComponent<BoxCollider2D>().isTrigger = true;
        zone.targets = new MonoBehaviour[] { receiver };
        // The zone forwards both enter and exit; the wall forwards only enter.
        zone.enter = zone.exit = true;
        var wall = new GameObject("Wall", typeof(BoxCollider2D)).AddComponent<SendCollision>();
        wall.transform.position = new Vector3(10, 0, 0);
        wall.targets = new MonoBehaviour[] { receiver };
        wall.enter = true;
        Rigidbody2D ball = Body("Ball");
        ball.gameObject.AddComponent<BoxCollider2D>();

        // x = 0 puts the ball inside the zone (trigger enter), x = 5 between zone and wall
        // (trigger exit), x = 10 onto the wall (collision enter); one short physics step at each
        // spot lets the contact register.
        foreach (float x in new[] { 0f, 5f, 10f })
        {
            ball.transform.position = new Vector3(x, 0, 0);
            Host.Step(0.05f);
        }

        Assert.Equal(new[] { "trigger enter Ball", "trigger exit Ball", "collision enter Ball" }, receiver.got);
    }

    [Fact]
    public void RendererLayer_sets_its_renderer_layer_and_order()
    {
        Start();
        var go = new GameObject("Rock", typeof(SpriteRenderer));
        // Inactive until target, layer and order are set, so the component applies them when it is
        // enabled.
        go.SetActive(false);
        var layer = go.AddComponent<RendererLayer>();
        layer.target = go.GetComponent<SpriteRenderer>();
        layer.layer = "Foreground";
        layer.sortingOrder = 4;
        go.SetActive(true);

        Assert.Equal(("Foreground", 4), (layer.target.sortingLayerName, layer.target.sortingOrder));
    }

    [Fact]
    public void FollowDog_follows_the_dog_up_but_not_down()
    {
        Start();
        var dog = Body("Dog").gameObject.AddComponent<Dog>();
        dog.rigid2D = dog.GetComponent<Rigidbody2D>();
        // Upward velocity so the dog rises during the half-second step and the camera has
        // something to follow.
        dog.rigid2D.velocity = new Vector2(0, 3);
        var camera = new GameObject("Camera").AddComponent<FollowDog>();
        camera.transform.position = new Vector3(1, 0, -10);
        camera.target = dog.transform;

        Host.Step(0.5f);
        // The camera ends at x = 0 although it started at x = 1, takes the dog's height and keeps
        // z = -10.
        Assert.Equal(new Vector3(0, dog.transform.position.y, -10), camera.transform.position);

        float top = camera.transform.position.y;
        // The dog is falling now; the camera must stay at the highest point it reached.
        dog.rigid2D.velocity = new Vector2(0, -3);
        Host.Step(0.5f);
        Assert.Equal(top, camera.transform.position.y);
    }

    [Fact]
    public void TapToForce_pushes_down_then_keeps_speed_and_height_in_bounds()
    {
        Start();
        Rigidbody2D body = Body("Dog", 5);
        var tap = new GameObject("Tap");
        // Inactive while fields are set so the component starts with its target and limits already
        // in place.
        tap.SetActive(false);
        var force = tap.AddComponent<TapToForce>();
        force.target = body.gameObject;
        force.velocity = 6;
        force.velocityMax = new Vector2(0, -2);
        force.limitTop = new GameObject("Top").transform;
        force.limitTop.position = new Vector3(0, 3, 0);
        tap.SetActive(true);

        // velocity 6 is applied downward, giving y = -6; the next frame clamps the speed to
        // velocityMax (0, -2) and pulls the body from y = 5 down to limitTop at y = 3.
        force.OnPointerDown(null);
        Assert.Equal(-6, body.velocity.y);
        Host.Frame();
        Assert.Equal(new Vector2(0, -2), body.velocity);
        Assert.Equal(3, body.transform.position.y);
    }

    [Fact]
    public void PlaceObject_moves_the_dog_then_the_shark_to_the_end()
    {
        Start();
        var dog = new GameObject("Dog") { tag = "Player" }.AddComponent<Dog>();
        var shark = new GameObject("Shark");
        shark.SetActive(false);
        var monster = shark.AddComponent<Shark>();
        monster.anim = shark.AddComponent<Animator>();
        monster.maxHealth = 100;
        shark.SetActive(true);
        Host.Step(1.1f);
        var place = new GameObject("Place").AddComponent<PlaceObject>();
        place.dog = dog;
        place.shark = monster;
        place.endPosition = new GameObject("End").transform;
        place.endPosition.position = new Vector3(2, 0, 0);

        // Place moves the dog first: after 0.6 s the dog is at the end's x = 2 while the shark is
        // still at 0, and 1.6 s later the shark has arrived as well.
        place.Place();
        Host.Step(0.6f);
        Assert.Equal(2, dog.transform.position.x);
        Assert.Equal(0, shark.transform.position.x);
        Host.Step(1.6f);
        Assert.Equal(2, shark.transform.position.x);
    }

    [Fact]
    public void LimitVelocity_clamps_the_vertical_speed_unless_paused()
    {
        Start();
        var limit = new GameObject("Limit").AddComponent<LimitVelocity>();
        limit.rigid2D = Body("Dog");
        // Both bounds have x = 0, so clamping also zeroes the horizontal speed: (1, 9) becomes (0,
        // 4) and (1, -9) becomes (0, -3).
        limit.maxVelocity = new Vector2(0, 4);
        limit.minVelocity = new Vector2(0, -3);

        limit.rigid2D.velocity = new Vector2(1, 9);
        Host.Step(0.05f);
        Assert.Equal(new Vector2(0, 4), limit.rigid2D.velocity);
        limit.rigid2D.velocity = new Vector2(1, -9);
        Host.Step(0.05f);
        Assert.Equal(new Vector2(0, -3), limit.rigid2D.velocity);

        // Pause lifts the clamp for 0.5 s: 0.1 s in, a speed of 9 is left alone; after 0.6 s more
        // the clamp is back and the speed drops to 4.
        limit.StartCoroutine(limit.Pause(0.5f));
        limit.rigid2D.velocity = new Vector2(0, 9);
        Host.Step(0.1f);
        Assert.Equal(9, limit.rigid2D.velocity.y);
        Host.Step(0.6f);
        Assert.Equal(4, limit.rigid2D.velocity.y);
    }

    [Fact]
    public void ParticleSound_plays_its_sounds_as_particles_come_and_go()
    {
        Start();
        SoundManager sounds = Sounds();
        var particles = new GameObject("Bubbles").AddComponent<ParticleSystem>();
        var sound = particles.gameObject.AddComponent<ParticleSound>();
        sound.particleSystem = particles;
        sound.soundBirth = SoundManager.FXSound.Bubble;
        sound.soundDied = SoundManager.FXSound.Explosion;
        // Both sounds are enabled; the tests find them on group 0, where the clip name tells which
        // one played last.
        sound.birth = sound.died = true;

        particles.Emit(3);
        Host.Frame();
        Assert.Equal("Bubble", sounds.audioGroups[0].clip.name);
        // Dropping the count to zero makes the particles vanish, which must bring the death sound.
        particles.particleCount = 0;
        Host.Frame();
        Assert.Equal("Explosion", sounds.audioGroups[0].clip.name);
    }

    [Fact]
    public void SoundComponent_plays_and_stops_its_track_in_its_group()
    {
        Start();
        SoundManager sounds = Sounds();
        var component = new GameObject("Button").AddComponent<SoundComponent>();
        component.group = SoundManager.AudioGroup.FXA;
        component.trackFX = SoundManager.FXSound.Canon;
        // An FX track is played as a one-shot on group 2 (FXA), so the assertion reads oneShots
        // rather than the group's clip.
        component.PlaySound(0);
        Assert.Equal("Canon", sounds.audioGroups[2].oneShots.Single().name);

        component.group = SoundManager.AudioGroup.Music;
        // A music track becomes the clip of group 0 and plays there, so StopSound can stop it
        // again.
        component.trackMusic = SoundManager.MusicSound.InGame;
        component.PlaySound(0);
        Assert.True(sounds.audioGroups[0].isPlaying);
        Assert.Equal("InGame", sounds.audioGroups[0].clip.name);
        component.StopSound();
        Assert.False(sounds.audioGroups[0].isPlaying);
    }

    [Fact]
    public void AddWatermark_blends_the_watermark_into_its_spot_only()
    {
        // A 4x4 opaque red background and a 2x2 blue mark at half alpha.
        Texture2D background = new Texture2D(4, 4), mark = new Texture2D(2, 2);
        for (int i = 0; i < 16; i++)
        {
            background.SetPixel(i % 4, i / 4, new Color(1, 0, 0));
            mark.SetPixel(i % 4, i / 4, new Color(0, 0, 1, 0.5f));
        }

        // The mark is placed at offset (1, 2), covering x 1..2 and y 2..3 of the background.
        Texture2D marked = TextureCombiner.AddWatermark(background, mark, 1, 2);

        // Inside the covered area red and blue are each 0.5, the half-alpha mark mixed into the
        // red; pixels (0, 2) and (1, 1) lie just outside it and stay pure red.
        Assert.Equal(new Color(0.5f, 0, 0.5f, 0.75f), marked.GetPixel(2, 3));
        Assert.Equal(new Color(1, 0, 0), marked.GetPixel(0, 2));
        Assert.Equal(new Color(1, 0, 0), marked.GetPixel(1, 1));
    }
}
