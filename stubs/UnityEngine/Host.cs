// Stand-in for the Unity engine: the player loop (Awake, Start, FixedUpdate, Update, LateUpdate,
// coroutines, Invoke, calls by name) and the host's side of it: stepping time, pressing keys, the
// data folder, and clearing the scene between runs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal double resumeAt;
        internal int yieldFrame;
        internal bool yieldAtEnd;
        internal bool done;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public static class Host
    {
        public const float FixedStep = 0.02f;
        public static float FrameTime = 1f / 60f;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        private static readonly List<Coroutine> routines = new List<Coroutine>();
        private static readonly List<(double due, Action action)> scheduled = new List<(double, Action)>();
        private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        private static double fixedTime;
        private static bool endPhase;

        /// <summary>The exceptions the game's code threw and the loop logged, as the engine does.</summary>
        public static readonly List<Exception> Exceptions = new List<Exception>();

        /// <summary>Every object of the scene, active or not.</summary>
        public static IEnumerable<GameObject> Objects => objects.ToList();

        /// <summary>Points Application.persistentDataPath (PlayerPrefs, saves, the cloud stand-ins) at a folder.</summary>
        public static void SetDataFolder(string folder)
        {
            Directory.CreateDirectory(folder);
            Application.persistentDataPath = folder;
            PlayerPrefs.Load();
        }

        /// <summary>Runs the player loop for the given seconds of real time, a frame at a time.</summary>
        public static void Step(float seconds)
        {
            for (double left = seconds; left > 1e-6; left -= FrameTime)
                Frame((float)Math.Min(FrameTime, left));
        }

        public static void Frame() => Frame(FrameTime);

        public static void Frame(float dt)
        {
            Time.frameCount++;
            Time.unscaledDeltaTime = dt;
            Time.unscaledTime += dt;
            // Time.deltaTime is not capped here, so one long frame runs every fixed step it owes
            // (Frame(0.5f) runs 25 FixedUpdates of 0.02 each), while Unity caps deltaTime at
            // Time.maximumDeltaTime, a third of a second by default.
            Time.deltaTime = dt * Time.timeScale;
            Time.time += Time.deltaTime;
            RunStarts();
            fixedTime += Time.deltaTime;
            while (fixedTime >= FixedStep - 1e-5)
            {
                fixedTime -= FixedStep;
                float frameDelta = Time.deltaTime;
                Time.deltaTime = FixedStep;
                Time.fixedTime += FixedStep;
                ForEach("FixedUpdate");
                Physics2D.Simulate(FixedStep);
                Time.deltaTime = frameDelta;
            }
            ForEach("Update");
            RunScheduled();
            Resume();
            ForEach("LateUpdate");
            endPhase = true;
            Resume();
            endPhase = false;
            Input.EndFrame();
        }

        /// <summary>Clears the scene, the timers and the game's static hooks, as a new launch of the player.</summary>
        public static void Reset()
        {
            foreach (GameObject g in objects.ToList())
                if (g.transform.parent == null)
                    Object.Destroy(g);
            objects.Clear();
            routines.Clear();
            scheduled.Clear();
            Exceptions.Clear();
            Time.Reset();
            Input.EndFrame();
            fixedTime = 0;
            RenderTexture.active = null;
            Resources.Unload();
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
                if (a.GetReferencedAssemblies().Any(n => n.Name == "UnityEngine"))
                    foreach (Type t in SafeTypes(a))
                        if (!t.IsGenericTypeDefinition)
                            foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                                if (!f.IsLiteral && !f.IsInitOnly && (typeof(Delegate).IsAssignableFrom(f.FieldType) || typeof(Object).IsAssignableFrom(f.FieldType)))
                                    f.SetValue(null, null);
        }

        private static IEnumerable<Type> SafeTypes(Assembly a)
        {
            try
            {
                return a.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                return e.Types.Where(t => t != null);
            }
        }

        private static void RunStarts()
        {
            // Start is called here for each behaviour of an active object whether or not the
            // behaviour is enabled, while Unity calls Start only once the script is enabled.
            foreach (MonoBehaviour b in Behaviours())
                if (!b.started)
                {
                    b.started = true;
                    Call(b, "Start");
                }
        }

        private static IEnumerable<MonoBehaviour> Behaviours() =>
            objects.ToList().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>().ToList());

        private static void ForEach(string method)
        {
            foreach (MonoBehaviour b in Behaviours())
                if (b.started && b.enabled && b.gameObject.activeInHierarchy && !b.destroyed)
                    Call(b, method);
        }

        internal static void Schedule(float delay, Action action) => scheduled.Add((Time.time + delay, action));

        private static void RunScheduled()
        {
            var due = scheduled.Where(s => s.due <= Time.time + 1e-6).ToList();
            foreach (var s in due)
            {
                scheduled.Remove(s);
                Guard(s.action);
            }
        }

        internal static void Guard(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Log(e is TargetInvocationException t && t.InnerException != null ? t.InnerException : e);
            }
        }

        private static void Log(Exception e)
        {
            Exceptions.Add(e);
            Debug.LogException(e);
        }

        internal static MethodInfo Method(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo found))
                return found;
            for (Type t = type; t != null && t.Assembly != typeof(Object).Assembly && found == null; t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(m => m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition)
                    .OrderByDescending(m => m.GetParameters().Length).FirstOrDefault();
            return methods[(type, name)] = found;
        }

        /// <summary>Calls a script's method by name, with its one argument when it takes one, as the engine's messages do.</summary>
        internal static void Call(object target, string name, object argument = null)
        {
            MethodInfo m = Method(target.GetType(), name);
            if (m == null)
                return;
            Guard(() =>
            {
                object result = m.Invoke(target, m.GetParameters().Length == 1 ? new[] { argument } : null);
                if (result is IEnumerator routine && target is MonoBehaviour b)
                    b.StartCoroutine(routine);
            });
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine { owner = owner };
            c.stack.Push(routine);
            routines.Add(c);
            Advance(c);
            return c;
        }

        internal static void StopCoroutine(Coroutine c)
        {
            if (c == null)
                return;
            c.done = true;
            routines.Remove(c);
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine c in routines.Where(r => r.owner == (object)owner).ToList())
                StopCoroutine(c);
        }

        private static void Advance(Coroutine c)
        {
            while (!c.done)
            {
                IEnumerator top = c.stack.Peek();
                bool more = false;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Log(e);
                    StopCoroutine(c);
                    return;
                }
                if (c.done)
                    return;
                if (!more)
                {
                    c.stack.Pop();
                    if (c.stack.Count == 0)
                        StopCoroutine(c);
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator nested)
                {
                    c.stack.Push(nested);
                    continue;
                }
                c.wait = current;
                c.yieldFrame = Time.frameCount;
                c.yieldAtEnd = endPhase;
                if (current is WaitForSeconds w)
                    c.resumeAt = Time.time + w.seconds;
                return;
            }
        }

        private static void Resume()
        {
            foreach (Coroutine c in routines.ToList())
            {
                if (c.done)
                    continue;
                bool ready;
                switch (c.wait)
                {
                    case WaitForEndOfFrame _:
                        ready = endPhase && !(c.yieldFrame == Time.frameCount && c.yieldAtEnd);
                        break;
                    case WaitForSeconds _:
                        ready = !endPhase && Time.time >= c.resumeAt - 1e-6;
                        break;
                    case Coroutine other:
                        ready = !endPhase && other.done;
                        break;
                    default:
                        ready = !endPhase && c.yieldFrame < Time.frameCount;
                        break;
                }
                if (ready)
                    Advance(c);
            }
        }
    }

    /// <summary>Instantiate's copy of a hierarchy: serialized fields copied, references inside it pointed at the copy.</summary>
    internal static class Cloner
    {
        public static GameObject Clone(GameObject source, Transform parent, Vector3? position = null)
        {
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<(Component from, Component to)>();
            GameObject root = Copy(source, parent, map, pairs);
            foreach (var (from, to) in pairs)
                CopyFields(from, to, from.GetType(), map);
            root.transform.localPosition = source.transform.localPosition;
            if (position.HasValue)
                root.transform.position = position.Value;
            if (source.activeSelf && root.activeInHierarchy)
                foreach (GameObject g in root.Subtree().ToList())
                    if (g.activeInHierarchy)
                        g.OnActiveChanged(true);
            return root;
        }

        private static GameObject Copy(GameObject source, Transform parent, Dictionary<object, object> map, List<(Component, Component)> pairs)
        {
            // The root clone keeps the source's name, whereas Unity's Instantiate appends
            // "(Clone)" to it.
            var clone = new GameObject(source.name);
            clone.tag = source.tag;
            clone.layer = source.layer;
            if (!source.activeSelf)
                clone.SetActive(false);
            map[source] = clone;
            foreach (Component c in source.components)
            {
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                clone.AddCloned(copy);
                map[c] = copy;
                pairs.Add((c, copy));
            }
            clone.transform.AttachClone(parent);
            foreach (Transform child in source.transform.children)
                Copy(child.gameObject, clone.transform, map, pairs);
            return clone;
        }

        private static bool Serialized(FieldInfo f, Type owner)
        {
            // Readonly instance fields pass this test and are copied to the clone, while Unity
            // leaves readonly fields out of serialization.
            if (f.IsNotSerialized || typeof(Delegate).IsAssignableFrom(f.FieldType))
                return false;
            if (owner.Assembly == typeof(Object).Assembly)
                return true;
            return f.IsPublic || f.IsDefined(typeof(SerializeField), true);
        }

        private static void CopyFields(object from, object to, Type type, Dictionary<object, object> map)
        {
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (Serialized(f, t))
                        f.SetValue(to, Remap(f.GetValue(from), map));
        }

        private static object Remap(object value, Dictionary<object, object> map)
        {
            switch (value)
            {
                case null:
                    return null;
                case Object o:
                    return map.TryGetValue(o, out object mapped) ? mapped : o;
                case string _:
                    return value;
                case Array array:
                    var newArray = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                    for (int i = 0; i < array.Length; i++)
                        newArray.SetValue(Remap(array.GetValue(i), map), i);
                    return newArray;
                case IList list when value.GetType().IsGenericType:
                    var newList = (IList)Activator.CreateInstance(value.GetType());
                    foreach (object item in list)
                        newList.Add(Remap(item, map));
                    return newList;
            }
            Type type = value.GetType();
            // An object of a class not marked [Serializable] ends up shared by reference between
            // source and clone; Unity does not serialize such a field, so it does not carry the
            // source's object over.
            if (type.IsValueType || !type.IsSerializable)
                return value;
            object copy = Activator.CreateInstance(type, true);
            CopyFields(value, copy, type, map);
            return copy;
        }
    }
}
