// Stand-in for the Unity engine: objects, components, behaviours and the scene's object graph.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        [NonSerialized] internal bool destroyed;
        [NonSerialized] private string _name = string.Empty;

        public virtual string name
        {
            get { return _name; }
            set { _name = value; }
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            if (aNull || bNull)
                return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public static implicit operator bool(Object o) => !(o is null) && !o.destroyed;

        public override bool Equals(object other) => other is Object o ? this == o : other is null && destroyed;

        public override int GetHashCode() => base.GetHashCode();

        public override string ToString() => name + " (" + GetType().Name + ")";

        public static T Instantiate<T>(T original) where T : Object => Instantiate(original, null);

        public static T Instantiate<T>(T original, Transform parent) where T : Object => Clone(original, parent, null);

        /// <summary>
        /// The rotation argument is ignored: the clone keeps the original's angles, whereas Unity
        /// gives the new object the rotation passed.
        /// </summary>
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => Clone(original, null, position);

        private static T Clone<T>(T original, Transform parent, Vector3? position) where T : Object
        {
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            GameObject clone = Cloner.Clone(source, parent, position);
            if (original is GameObject)
                return clone as T;
            return clone.GetComponent(original.GetType()) as T;
        }

        /// <summary>
        /// Destroy with no delay takes effect at once here, waking no later pass, whereas Unity
        /// waits until the end of the current frame before it destroys the object.
        /// </summary>
        public static void Destroy(Object obj, float t = 0f)
        {
            if (!obj)
                return;
            if (t > 0f)
            {
                Host.Schedule(t, () => Destroy(obj));
                return;
            }
            if (obj is GameObject go)
                go.DestroyNow();
            else if (obj is Component c)
                c.gameObject.RemoveComponent(c);
            else
                obj.destroyed = true;
        }

        /// <summary>
        /// The body is empty, so nothing is kept across scene loads here, unlike Unity, which
        /// carries the target's root object over into the next scene.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
        }
    }

    public class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> components = new List<Component>();
        [NonSerialized] private bool _activeSelf = true;
        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            bool rect = components.Any(t => typeof(RectTransform).IsAssignableFrom(t));
            transform = rect ? new RectTransform() : new Transform();
            transform.gameObject = this;
            this.components.Add(transform);
            Host.objects.Add(this);
            foreach (Type t in components)
                if (!typeof(Transform).IsAssignableFrom(t))
                    AddComponent(t);
        }

        public Transform transform { get; private set; }

        public bool activeSelf => _activeSelf;

        public bool activeInHierarchy => !destroyed && _activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public GameObject gameObject => this;

        public void SetActive(bool value)
        {
            if (_activeSelf == value || destroyed)
                return;
            Reactivate(() => _activeSelf = value);
        }

        /// <summary>Makes a change, then wakes or puts to sleep each object of the subtree whose activeInHierarchy it turned.</summary>
        internal void Reactivate(Action change)
        {
            var before = Subtree().Select(g => (g, g.activeInHierarchy)).ToList();
            change();
            foreach (var (g, was) in before)
                if (g.activeInHierarchy != was)
                    g.OnActiveChanged(!was);
        }

        internal IEnumerable<GameObject> Subtree()
        {
            yield return this;
            foreach (Transform child in transform.children.ToList())
                foreach (GameObject g in child.gameObject.Subtree())
                    yield return g;
        }

        internal void OnActiveChanged(bool active)
        {
            if (active)
            {
                foreach (Component c in components.ToList())
                    c.Activate();
            }
            else
            {
                foreach (Component c in components.ToList())
                    c.Deactivate();
            }
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            if (c is Transform t)
            {
                t.CopyFrom(transform);
                components[components.IndexOf(transform)] = t;
                transform = t;
                return t;
            }
            components.Add(c);
            if (activeInHierarchy)
                c.Activate();
            return c;
        }

        internal void AddCloned(Component c)
        {
            c.gameObject = this;
            if (c is Transform t)
            {
                components[0] = t;
                transform = t;
            }
            else
                components.Add(c);
        }

        internal void RemoveComponent(Component c)
        {
            if (activeInHierarchy)
                c.Deactivate();
            c.Destroyed();
            components.Remove(c);
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

        public Component GetComponent(Type type) => components.FirstOrDefault(c => type.IsInstanceOfType(c));

        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        /// <summary>The object's own components are searched even when it is inactive, as the game relies on.</summary>
        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            foreach (GameObject g in Subtree())
                if (includeInactive || g.activeInHierarchy || g == this)
                {
                    T found = g.GetComponent<T>();
                    if (found != null)
                        return found;
                }
            return default;
        }

        public void SendMessage(string methodName) => SendMessage(methodName, null);

        public void SendMessage(string methodName, object value)
        {
            foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().ToList())
                Host.Call(b, methodName, value);
        }

        /// <summary>
        /// A tag that is not defined gives null in this stub, unlike Unity, which throws.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) => Host.objects.FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);

        internal void DestroyNow()
        {
            if (destroyed)
                return;
            if (activeInHierarchy)
                foreach (GameObject g in Subtree().ToList())
                    if (g.activeInHierarchy)
                        g.OnActiveChanged(false);
            foreach (GameObject g in Subtree().ToList())
            {
                foreach (Component c in g.components.ToList())
                    c.Destroyed();
                g.destroyed = true;
                Host.objects.Remove(g);
            }
            transform.SetParent(null);
        }
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject _gameObject;

        public GameObject gameObject
        {
            get { return _gameObject; }
            internal set { _gameObject = value; }
        }

        public Transform transform => gameObject.transform;

        public string tag
        {
            get { return gameObject.tag; }
            set { gameObject.tag = value; }
        }

        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public Component GetComponent(Type type) => gameObject.GetComponent(type);

        public T[] GetComponents<T>() => gameObject.GetComponents<T>();

        public T GetComponentInChildren<T>(bool includeInactive = false) => gameObject.GetComponentInChildren<T>(includeInactive);

        public void SendMessage(string methodName) => gameObject.SendMessage(methodName, null);

        public void SendMessage(string methodName, object value) => gameObject.SendMessage(methodName, value);

        internal virtual void Activate()
        {
        }

        internal virtual void Deactivate()
        {
        }

        internal virtual void Destroyed()
        {
            destroyed = true;
        }
    }

    public class Behaviour : Component
    {
        [NonSerialized] private bool _enabled = true;

        public bool enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled == value)
                    return;
                _enabled = value;
                if (gameObject != null && gameObject.activeInHierarchy)
                {
                    if (value)
                        Enable();
                    else
                        Disable();
                }
            }
        }

        internal override void Activate()
        {
            if (_enabled)
                Enable();
        }

        internal override void Deactivate()
        {
            if (_enabled)
                Disable();
        }

        internal virtual void Enable()
        {
        }

        internal virtual void Disable()
        {
        }
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool awoken;
        [NonSerialized] internal bool started;

        internal override void Activate()
        {
            if (!awoken)
            {
                awoken = true;
                Host.Call(this, "Awake");
            }
            base.Activate();
        }

        internal override void Enable() => Host.Call(this, "OnEnable");

        internal override void Disable() => Host.Call(this, "OnDisable");

        internal override void Deactivate()
        {
            base.Deactivate();
            Host.StopCoroutines(this);
        }

        internal override void Destroyed()
        {
            if (awoken && !destroyed)
                Host.Call(this, "OnDestroy");
            Host.StopCoroutines(this);
            base.Destroyed();
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            return Host.StartCoroutine(this, routine);
        }

        public void StopCoroutine(Coroutine routine) => Host.StopCoroutine(routine);

        public void StopAllCoroutines() => Host.StopCoroutines(this);

        public void Invoke(string methodName, float time) => Host.Schedule(time, () => { if (this) Host.Call(this, methodName); });
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));

        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            Host.Call(so, "Awake");
            Host.Call(so, "OnEnable");
            return so;
        }
    }

    public class Transform : Component
    {
        [NonSerialized] internal readonly List<Transform> children = new List<Transform>();
        [NonSerialized] private Transform _parent;
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Vector3 localEulerAngles;

        public Transform parent
        {
            get { return _parent; }
            set { SetParent(value); }
        }

        public Vector3 position
        {
            // Parent rotation and scale are ignored: the world position is only the sum of the
            // local positions up the chain, whereas Unity transforms the child's position through
            // each parent's rotation and scale.
            get { return _parent == null ? localPosition : _parent.position + localPosition; }
            set { localPosition = _parent == null ? value : value - _parent.position; }
        }

        public Vector3 eulerAngles
        {
            // The angles of parent and child are simply added, whereas Unity composes them as
            // rotations, so the two agree only for turns about one axis.
            get { return _parent == null ? localEulerAngles : _parent.eulerAngles + localEulerAngles; }
            set { localEulerAngles = _parent == null ? value : value - _parent.eulerAngles; }
        }

        public Quaternion rotation
        {
            get { return Quaternion.Euler(eulerAngles); }
            set { eulerAngles = value.eulerAngles; }
        }

        public int childCount => children.Count;

        public Transform GetChild(int index) => children[index];

        public void SetParent(Transform parent) => SetParent(parent, true);

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if (_parent == parent)
                return;
            Vector3 world = position;
            Vector3 worldAngles = eulerAngles;
            gameObject.Reactivate(() =>
            {
                _parent?.children.Remove(this);
                _parent = parent;
                parent?.children.Add(this);
                if (worldPositionStays)
                {
                    position = world;
                    eulerAngles = worldAngles;
                }
            });
        }

        /// <summary>
        /// The move is along world axes here, whereas Unity's one-argument Translate moves along
        /// the object's own rotated axes.
        /// </summary>
        public void Translate(Vector3 translation) => position += translation;

        internal virtual void CopyFrom(Transform other)
        {
            localPosition = other.localPosition;
            localScale = other.localScale;
            localEulerAngles = other.localEulerAngles;
            _parent = other._parent;
            if (_parent != null)
                _parent.children[_parent.children.IndexOf(other)] = this;
            children.AddRange(other.children);
            foreach (Transform c in children)
                c._parent = this;
        }

        internal void AttachClone(Transform parent)
        {
            _parent = parent;
            parent?.children.Add(this);
        }
    }
}
