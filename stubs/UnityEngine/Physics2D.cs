// Stand-in for the Unity engine: plain 2D physics (bodies under gravity, box colliders whose
// overlaps send the trigger and collision messages, area effectors) and the Animator.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode2D
    {
        Force,
        Impulse
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float gravityScale = 1f;
        public float mass = 1f;
        public bool isKinematic;
        [NonSerialized] private bool sleeping;

        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            WakeUp();
            velocity += mode == ForceMode2D.Impulse ? force / mass : force / mass * Time.deltaTime;
        }

        public void Sleep()
        {
            sleeping = true;
            velocity = Vector2.zero;
        }

        public void WakeUp() => sleeping = false;

        internal void Step(float dt)
        {
            if (isKinematic || sleeping)
                return;
            velocity += Physics2D.gravity * gravityScale * dt;
            transform.position += (Vector3)(velocity * dt);
        }
    }

    /// <summary>A collider is a box of size around its object's position, shifted by offset.</summary>
    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 size = new Vector2(1, 1);
        public Vector2 offset;

        public Rigidbody2D attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    var body = t.GetComponent<Rigidbody2D>();
                    if (body)
                        return body;
                }
                return null;
            }
        }

        public Bounds bounds => new Bounds(transform.position + (Vector3)offset, new Vector3(size.x, size.y, 0));
    }

    public class BoxCollider2D : Collider2D
    {
    }

    /// <summary>A 3D collider: named by the scripts, simulated by nothing here.</summary>
    public class Collider : Component
    {
    }

    public class Collision
    {
    }

    public class Collision2D
    {
        public Collider2D collider;

        public GameObject gameObject => collider.gameObject;
        public Transform transform => collider.transform;
    }

    /// <summary>Pushes the bodies inside its trigger along forceAngle (degrees) by forceMagnitude.</summary>
    public class AreaEffector2D : Behaviour
    {
        public float forceAngle;
        public float forceMagnitude;
    }

    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0, -9.81f);
        private static readonly HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        internal static void Simulate(float dt)
        {
            var live = Host.objects.Where(g => g.activeInHierarchy).ToList();
            foreach (Rigidbody2D body in live.SelectMany(g => g.GetComponents<Rigidbody2D>()).ToList())
                body.Step(dt);
            var colliders = live.SelectMany(g => g.GetComponents<Collider2D>()).Where(c => c.enabled).ToList();
            foreach (Collider2D area in colliders)
            {
                var effector = area.GetComponent<AreaEffector2D>();
                if (effector == null || !effector.enabled)
                    continue;
                double angle = effector.forceAngle * Math.PI / 180;
                var force = new Vector2((float)Math.Cos(angle), (float)Math.Sin(angle)) * effector.forceMagnitude;
                foreach (Collider2D c in colliders)
                {
                    Rigidbody2D body = c.attachedRigidbody;
                    if (c != area && body && !body.isKinematic && c.bounds.Intersects(area.bounds))
                        body.AddForce(force);
                }
            }
            foreach (Collider2D c in colliders)
            {
                Rigidbody2D body = c.attachedRigidbody;
                if (c.isTrigger || !body || body.isKinematic)
                    continue;
                // A body is only stopped by a solid collider that has no body; in Unity two
                // dynamic bodies also collide and push each other apart.
                foreach (Collider2D wall in colliders)
                    if (!wall.isTrigger && !wall.attachedRigidbody && c.bounds.Intersects(wall.bounds))
                        PushOut(c, body, wall.bounds);
            }
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    if (a.gameObject != b.gameObject && (a.attachedRigidbody || b.attachedRigidbody) && a.bounds.Intersects(b.bounds))
                        now.Add((a, b));
                }
            foreach (var pair in now.Where(p => !touching.Contains(p)).ToList())
                Send(pair.Item1, pair.Item2, "Enter");
            foreach (var pair in touching.Where(p => !now.Contains(p)).ToList())
                if (pair.Item1 && pair.Item2)
                    Send(pair.Item1, pair.Item2, "Exit");
            touching.Clear();
            touching.UnionWith(now);
        }

        /// <summary>A moving body stops against a solid collider that has no body of its own.</summary>
        private static void PushOut(Collider2D c, Rigidbody2D body, Bounds wall)
        {
            Bounds b = c.bounds;
            float up = wall.max.y - b.min.y, down = b.max.y - wall.min.y;
            float right = wall.max.x - b.min.x, left = b.max.x - wall.min.x;
            float least = Math.Min(Math.Min(up, down), Math.Min(left, right));
            if (least == up || least == down)
            {
                body.transform.position += new Vector3(0, least == up ? up : -down, 0);
                body.velocity = new Vector2(body.velocity.x, 0);
            }
            else
            {
                body.transform.position += new Vector3(least == right ? right : -left, 0, 0);
                body.velocity = new Vector2(0, body.velocity.y);
            }
        }

        private static void Send(Collider2D a, Collider2D b, string phase)
        {
            if (a.isTrigger || b.isTrigger)
            {
                a.gameObject.SendMessage("OnTrigger" + phase + "2D", b);
                b.gameObject.SendMessage("OnTrigger" + phase + "2D", a);
            }
            else
            {
                a.gameObject.SendMessage("OnCollision" + phase + "2D", new Collision2D { collider = b });
                b.gameObject.SendMessage("OnCollision" + phase + "2D", new Collision2D { collider = a });
            }
        }
    }

    /// <summary>
    /// Keeps the triggers, bools and floats it is given. Clip events are the host's data: a trigger
    /// (or the object being enabled) can start a clip that calls a method on the Animator's own
    /// object after a delay.
    /// </summary>
    public class Animator : Behaviour
    {
        [Serializable]
        public class ClipEvent
        {
            public string trigger;
            public float delay;
            public string method;
            public string argument;
        }

        /// <summary>The trigger ("" for the state entered when the object is enabled) tied to a clip event.</summary>
        public List<ClipEvent> events = new List<ClipEvent>();
        [NonSerialized] public readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        [NonSerialized] public readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        [NonSerialized] public readonly List<string> triggers = new List<string>();

        /// <summary>The last trigger set or state played.</summary>
        public string state { get; private set; } = "";

        /// <summary>The host ties a clip event: after delay seconds from trigger, method(argument) is sent to this object.</summary>
        public Animator On(string trigger, float delay, string method, string argument = null)
        {
            events.Add(new ClipEvent { trigger = trigger, delay = delay, method = method, argument = argument });
            return this;
        }

        /// <summary>
        /// Unity keeps a trigger as a parameter for the state machine's transitions to consume;
        /// here it is only recorded and at once counts as the state entered.
        /// </summary>
        public void SetTrigger(string name)
        {
            triggers.Add(name);
            Enter(name);
        }

        /// <summary>Plays a state from a point of its clip (0 to 1), kept as normalizedTime.</summary>
        public void Play(string stateName, int layer, float normalizedTime)
        {
            this.normalizedTime = normalizedTime;
            Enter(stateName);
        }

        [NonSerialized] public float normalizedTime;

        public void SetBool(string name, bool value) => bools[name] = value;

        public void SetFloat(string name, float value) => floats[name] = value;

        public float GetFloat(string name) => floats.TryGetValue(name, out float v) ? v : 0f;

        internal override void Enable() => Enter("");

        private void Enter(string stateName)
        {
            if (stateName != "")
                state = stateName;
            if (!gameObject.activeInHierarchy || !enabled)
                return;
            foreach (ClipEvent e in events.Where(e => e.trigger == stateName).ToList())
                Host.Schedule(e.delay, () =>
                {
                    if (this && gameObject.activeInHierarchy)
                        gameObject.SendMessage(e.method, e.argument);
                });
        }
    }
}
