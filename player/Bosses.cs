// The engine's part of the start: the eight bosses of the scene, built inactive with their parts,
// prefabs, colliders, bodies and clip events. The bosses wait at the foot of the lanes, behind the
// dog, where the mines it dodges fall on them; the eagle waits above the spawn line and dives down a
// lane. Each boss is tagged Monster and has a kinematic body (code moves it); its "Die" and "Hide"
// clips turn it off at once (Enabler.Disable).
using System.Linq;
using UnityEngine;

public partial class Scene
{
    private Monster[] BuildBosses(Transform r, Transform canvas)
    {
        float[] lanes = { -LaneWidth, 0, LaneWidth };

        T Boss<T>(string name, float y, float width, float height) where T : Monster
        {
            var boss = Make<T>(name, r, false, "Monster");
            boss.transform.position = new Vector3(0, y);
            boss.anim = boss.gameObject.AddComponent<Animator>().On("Die", 0f, "Disable").On("Hide", 0f, "Disable");
            boss.gameObject.AddComponent<AudioSource>();
            boss.gameObject.AddComponent<Enabler>();
            Body(boss.gameObject, true);
            if (width > 0)
                Box(boss.gameObject, width, height, false);
            return boss;
        }

        // A warning shown on a lane; its "Hide" clip turns it off.
        Animator Feedback(string name, Transform parent, float x, float y)
        {
            GameObject go = Make(name, parent, false);
            go.transform.position = new Vector3(x, y);
            go.AddComponent<Enabler>();
            go.AddComponent<SpriteRenderer>();
            return go.AddComponent<Animator>().On("Hide", 0.2f, "Disable");
        }

        // A pooled shot that flies up its lane, retired after a while if it hits nothing that stops it.
        T Shot<T>(string name, float speed) where T : CanonBall
        {
            GameObject go = Make(name, prefabs.transform);
            Box(go, 0.5f, 0.5f, true);
            go.AddComponent<SpriteRenderer>();
            var shot = go.AddComponent<T>();
            shot.rigid = Body(go, false, 0f);
            shot.velocity = new Vector2(0, speed);
            shot.particle = Make(name + "Burst", prefabs.transform);
            shot.particle.AddComponent<AutoDisable>();
            go.AddComponent<AutoDisable>().delay = 3f;
            return shot;
        }

        // A wide crab: mines falling in the side lanes hit it, as its bubbles sweep its own; its claws
        // (a trigger above its shell) snap at a dog sinking in a side lane.
        var crab = Boss<Crab>("Crab", -4f, 4.5f, 0.8f);
        Box(crab.gameObject, 4.5f, 1f, true).offset = new Vector2(0, 0.4f);
        crab.pooler = crab.gameObject.AddComponent<ObjectPooler>();
        crab.offset = 0.8f;
        crab.bubblePref = Shot<Bubble>("Bubble", 5f).gameObject;
        crab.feedback = Feedback("BubbleWarning", crab.transform, 0, 0.5f);
        crab.anim.On("Attack", 1f, "Shoot");

        var eagle = Boss<Eagle>("Eagle", 7f, 1f, 1f);
        eagle.gameObject.AddComponent<SpriteRenderer>();
        eagle.corridors = new[] { dog.corridorA, dog.corridorB, dog.corridorC };
        Transform marks = Make("EagleFeedbacks", r).transform;
        eagle.feedback = lanes.Select(x => Feedback("DiveWarning", marks, x, 0.5f)).ToArray();
        // Its entry clip (when enabled), its return and its recovery from a hit end in Appear.
        eagle.anim.On("", 0.5f, "Appear").On("Attack", 0.5f, "LaunchFall").On("Fall", 0f, "Dive")
            .On("Appear", 0.5f, "Appear").On("Return", 0.5f, "Appear").On("Damage", 2f, "Appear").On("Damage", 0f, "EndDive");
        var dive = eagle.gameObject.AddComponent<ClipMove>();
        dive.depth = 10.5f;
        dive.seconds = 0.8f;

        var eel = Boss<Eel>("Eel", -4.1f, 0, 0);
        GameObject body = Make("Body", eel.transform, tag: "Monster");
        body.transform.position = new Vector3(lanes[0], -4.1f);
        Box(body, 1f, 0.8f, false);
        var send = body.AddComponent<SendCollision>();
        send.targets = new MonoBehaviour[] { eel };
        send.enter = true;
        eel.body = body.transform;
        eel.corridors = lanes.Select(x => new Vector3(x, -4.1f)).ToArray();
        GameObject lightning = Make("Lightning", body.transform, false);
        lightning.transform.position = new Vector3(lanes[0], 0.7f);
        Box(lightning, 1f, 8.6f, true);
        lightning.AddComponent<Lightning>();
        lightning.AddComponent<SpriteRenderer>();
        lightning.AddComponent<Enabler>();
        lightning.AddComponent<Animator>().On("", 0.5f, "Disable");
        eel.gameObject.AddComponent<Enabler>().customGameObject = lightning;
        eel.feedbacks = lanes.Select(x => Feedback("LightningWarning", eel.transform, x, 0.7f)).ToArray();
        eel.anim.On("Lightning", 0f, "Enable");

        var octopus = Boss<Octopus>("Octopus", -4.2f, 1.4f, 1.2f);
        octopus.head = Make<SpriteRenderer>("OctopusHead", octopus.transform);
        octopus.head.size = new Vector2(1.4f, 1.2f);
        octopus.feedback = Make<SpriteRenderer>("TentacleWarning", octopus.transform, false);
        octopus.feedback.size = new Vector2(0.8f, 1.6f);
        octopus.pooler = octopus.gameObject.AddComponent<ObjectPooler>();
        GameObject arm = Make("Tentacle", prefabs.transform, tag: "Monster");
        Box(arm, 0.8f, 1.6f, false);
        Body(arm, true);
        var tentacle = arm.AddComponent<Tentacle>();
        tentacle.spriteRenderer = arm.AddComponent<SpriteRenderer>();
        tentacle.spriteRenderer.size = new Vector2(0.8f, 1.6f);
        tentacle.tentacleAnim = arm.AddComponent<Animator>().On("Hide", 0.3f, "Disable");
        arm.AddComponent<Enabler>();
        tentacle.audio = arm.AddComponent<AudioSource>();
        tentacle.ttl = 6f;
        tentacle.catchPoint = Make("CatchPoint", arm.transform).transform;
        octopus.tentaclesPref = arm;

        var boat = Boss<PirateBoat>("PirateBoat", -4.2f, 4.5f, 1f);
        boat.pooler = boat.gameObject.AddComponent<ObjectPooler>();
        boat.offset = 0.8f;
        boat.canonBallPref = Shot<CanonBall>("CanonBall", 6f).gameObject;
        boat.canons = lanes.Select((x, i) =>
        {
            var canon = Make<Canon>("Canon" + i, boat.transform);
            canon.transform.position = new Vector3(x, -4.2f);
            canon.pirateBoat = boat;
            canon.canonIndex = i;
            canon.anim = canon.gameObject.AddComponent<Animator>().On("Shoot", 1f, "OnFire");
            canon.gameObject.AddComponent<SpriteRenderer>();
            canon.smoke = Make("Smoke", canon.transform, false);
            canon.smoke.AddComponent<Enabler>();
            canon.smoke.AddComponent<Animator>().On("", 0.5f, "Disable");
            return canon;
        }).ToArray();
        boat.canonA = boat.canons[0].GetComponent<SpriteRenderer>();
        boat.canonB = boat.canons[1].GetComponent<SpriteRenderer>();
        boat.canonC = boat.canons[2].GetComponent<SpriteRenderer>();
        boat.feedbacks = lanes.Select(x => Feedback("CannonWarning", boat.transform, x, 0.5f)).ToArray();

        var shark = Boss<Shark>("Shark", -3.9f, 0.9f, 1f);
        shark.gameObject.AddComponent<SpriteRenderer>();
        shark.startPosition = Make("SharkStart", r).transform;
        shark.startPosition.position = shark.transform.position;
        shark.endPosition = dog.corridorB;

        var sub = Boss<SubMarine>("SubMarine", -4.3f, 4.5f, 0.8f);
        sub.pooler = sub.gameObject.AddComponent<ObjectPooler>();
        sub.targetPref = Make("Target", prefabs.transform);
        sub.targetPref.AddComponent<Target>();
        sub.targetPref.AddComponent<SpriteRenderer>();

        // The whale comes up under the dog: its body lies below its pivot, which rises from minHeight.
        var whale = Boss<Whale>("Whale", -1.84f, 0, 0);
        BoxCollider2D whaleBody = Box(whale.gameObject, 4.5f, 2f, false);
        whaleBody.offset = new Vector2(0, -2.5f);
        Make<SpriteRenderer>("WhaleBody", whale.transform).transform.localPosition = whaleBody.offset;

        return new Monster[] { crab, eagle, eel, octopus, boat, shark, sub, whale };
    }
}

/// <summary>
/// The engine's part of a clip that moves its object (the stand-in Animator has no curves): "Dive",
/// sent by a clip event, takes the object depth units down and back up over seconds of scaled time,
/// leaving x to the code.
/// </summary>
public class ClipMove : MonoBehaviour
{
    public float depth;
    public float seconds = 1f;

    private float _time = -1f;
    private float _restY;

    private void Dive()
    {
        if (_time < 0)
            _restY = transform.position.y;
        _time = 0f;
    }

    private void FixedUpdate()
    {
        if (_time < 0)
            return;
        _time += Time.deltaTime;
        float k = Mathf.Clamp01(_time / seconds);
        transform.position = new Vector3(transform.position.x, _restY - depth * (1 - Mathf.Abs(2 * k - 1)));
        if (k >= 1)
            _time = -1f;
    }

    // A state that replaces the dive's clip, such as a hit, ends the move where the dive began.
    private void EndDive() => OnDisable();

    private void OnDisable()
    {
        if (_time >= 0)
            transform.position = new Vector3(transform.position.x, _restY);
        _time = -1f;
    }
}
