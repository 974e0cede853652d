// Stand-in for the Unity engine: Time, Input, Application, Screen, Debug, PlayerPrefs, Resources,
// JsonUtility, the Android bridge and the attributes the scripts use.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace UnityEngine
{
    public static class Time
    {
        private static double _time;
        public static float deltaTime;
        public static float unscaledDeltaTime;
        public static float unscaledTime;
        public static float fixedTime;
        public static float timeScale = 1f;
        public static int frameCount;

        public static float time
        {
            get { return (float)_time; }
            internal set { _time = value; }
        }

        internal static void Reset()
        {
            _time = 0;
            deltaTime = unscaledDeltaTime = unscaledTime = fixedTime = 0;
            timeScale = 1f;
            frameCount = 0;
        }
    }

    public enum KeyCode
    {
        None = 0,
        Escape = 27,
        Space = 32,
        Mouse0 = 323
    }

    public static class Input
    {
        private static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        public static bool multiTouchEnabled = true;

        /// <summary>The host presses a key (or KeyCode.Mouse0, the mouse button) for the next frame.</summary>
        public static void Press(KeyCode key)
        {
            down.Add(key);
            held.Add(key);
        }

        public static bool GetKeyDown(KeyCode key) => down.Contains(key);

        public static bool GetMouseButton(int button) => button == 0 && held.Contains(KeyCode.Mouse0);

        internal static void EndFrame()
        {
            down.Clear();
            // Held keys are cleared along with the pressed ones, so GetMouseButton is true only in
            // the frame of a Press, unlike Unity, where it stays true as long as the button is
            // held.
            held.Clear();
        }
    }

    public enum SystemLanguage
    {
        English = 10,
        French = 14,
        Unknown = 42
    }

    public static class Application
    {
        public static string persistentDataPath = Path.Combine(Path.GetTempPath(), "unity-player");
        public static SystemLanguage systemLanguage = SystemLanguage.English;
        public static int targetFrameRate = -1;
        public static readonly List<string> openedURLs = new List<string>();

        public static void OpenURL(string url)
        {
            // The URL is only recorded and printed, unlike Unity, where OpenURL hands it to the
            // system to open.
            openedURLs.Add(url);
            Console.WriteLine("[open url] " + url);
        }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class Screen
    {
        /// <summary>
        /// Plain fields with a fixed portrait size that any code can set, unlike Unity, where width
        /// and height are read-only and report the real screen.
        /// </summary>
        public static int width = 720;
        public static int height = 1280;
        public static int sleepTimeout = SleepTimeout.SystemSetting;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.Error.WriteLine(message);

        public static void LogWarning(object message) => Console.Error.WriteLine("Warning: " + message);

        public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);

        public static void LogException(Exception exception) => Console.Error.WriteLine("Exception: " + exception);

        /// <summary>
        /// Does nothing here, unlike Unity, where Debug.Break pauses the editor.
        /// </summary>
        public static void Break()
        {
        }
    }

    /// <summary>Kept in one file, prefs.json, under Application.persistentDataPath.</summary>
    public static class PlayerPrefs
    {
        private static Dictionary<string, JsonElement> values = new Dictionary<string, JsonElement>();
        private static string loadedFrom;

        private static string FilePath => Path.Combine(Application.persistentDataPath, "prefs.json");

        internal static void Load()
        {
            loadedFrom = FilePath;
            values = File.Exists(loadedFrom)
                ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(loadedFrom))
                : new Dictionary<string, JsonElement>();
        }

        private static Dictionary<string, JsonElement> Values
        {
            get
            {
                if (loadedFrom != FilePath)
                    Load();
                return values;
            }
        }

        public static bool HasKey(string key) => Values.ContainsKey(key);

        public static int GetInt(string key, int defaultValue = 0) =>
            Values.TryGetValue(key, out JsonElement v) && v.ValueKind == JsonValueKind.Number ? (int)v.GetDouble() : defaultValue;

        public static float GetFloat(string key, float defaultValue = 0f) =>
            Values.TryGetValue(key, out JsonElement v) && v.ValueKind == JsonValueKind.Number ? (float)v.GetDouble() : defaultValue;

        public static string GetString(string key, string defaultValue = "") =>
            Values.TryGetValue(key, out JsonElement v) && v.ValueKind == JsonValueKind.String ? v.GetString() : defaultValue;

        public static void SetInt(string key, int value) => Values[key] = JsonSerializer.SerializeToElement(value);

        public static void SetFloat(string key, float value) => Values[key] = JsonSerializer.SerializeToElement(value);

        public static void SetString(string key, string value) => Values[key] = JsonSerializer.SerializeToElement(value);

        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));
        }
    }

    public class TextAsset : Object
    {
        public TextAsset(string text)
        {
            this.text = text;
        }

        public string text { get; }
    }

    /// <summary>Reads the Resources/ folder beside the build.</summary>
    public static class Resources
    {
        public static string Folder = Path.Combine(AppContext.BaseDirectory, "Resources");
        private static readonly string[] images = { ".png", ".jpg" };
        private static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

        internal static void Unload() => loaded.Clear();

        public static Object Load(string path) => Load(path, typeof(Object));

        public static Object Load(string path, Type type)
        {
            string file = Find(path, type);
            if (file == null)
                return null;
            if (loaded.TryGetValue(file, out Object cached) && cached)
                return cached;
            return loaded[file] = Read(file, type);
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            string folder = Path.Combine(Folder, path);
            if (!Directory.Exists(folder))
                return new T[0];
            return Directory.GetFiles(folder).OrderBy(f => f, StringComparer.Ordinal)
                .Select(f => Load(Path.GetRelativePath(Folder, f).Replace('\\', '/').Replace(Path.GetExtension(f), ""), typeof(T)))
                .OfType<T>().ToArray();
        }

        private static string Find(string path, Type type)
        {
            string folder = Path.GetDirectoryName(Path.Combine(Folder, path));
            string name = Path.GetFileName(path);
            if (!Directory.Exists(folder))
                return null;
            return Directory.GetFiles(folder, name + ".*").OrderBy(f => f, StringComparer.Ordinal)
                .FirstOrDefault(f => Fits(Path.GetExtension(f).ToLowerInvariant(), type));
        }

        private static bool Fits(string extension, Type type)
        {
            if (images.Contains(extension))
                return type.IsAssignableFrom(typeof(Sprite)) || type == typeof(Texture2D);
            // A .json file under Resources loads as a ScriptableObject filled by JsonUtility in
            // this stub, unlike Unity, which loads such a file as a TextAsset.
            if (extension == ".json")
                return typeof(ScriptableObject).IsAssignableFrom(type);
            return (extension == ".xml" || extension == ".txt") && type.IsAssignableFrom(typeof(TextAsset));
        }

        private static Object Read(string file, Type type)
        {
            string name = Path.GetFileNameWithoutExtension(file);
            string extension = Path.GetExtension(file).ToLowerInvariant();
            Object asset;
            if (images.Contains(extension))
            {
                Texture2D texture = Texture2D.FromFile(file);
                asset = type == typeof(Texture2D) ? texture : Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
            }
            else if (extension == ".json")
            {
                asset = ScriptableObject.CreateInstance(type);
                JsonUtility.FromJsonOverwrite(File.ReadAllText(file), asset);
            }
            else
                asset = new TextAsset(File.ReadAllText(file));
            asset.name = name;
            return asset;
        }
    }

    /// <summary>Fills public and [SerializeField] fields from JSON, as the engine's serializer does.</summary>
    public static class JsonUtility
    {
        public static void FromJsonOverwrite(string json, object target) => Fill(target, JsonNode.Parse(json) as JsonObject);

        private static void Fill(object target, JsonObject json)
        {
            if (json == null)
                return;
            for (Type t = target.GetType(); t != null && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsNotSerialized && json.TryGetPropertyValue(f.Name, out JsonNode node))
                        f.SetValue(target, Convert(node, f.FieldType, f.GetValue(target)));
        }

        private static object Convert(JsonNode node, Type type, object current)
        {
            if (node == null)
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            if (type.IsEnum)
                return Enum.ToObject(type, node.GetValueKind() == JsonValueKind.String ? (int)Enum.Parse(type, node.GetValue<string>()) : node.GetValue<int>());
            if (type == typeof(string))
                return node.GetValue<string>();
            if (type == typeof(bool))
                return node.GetValue<bool>();
            if (type.IsPrimitive)
                return System.Convert.ChangeType(node.GetValue<double>(), type);
            if (typeof(Object).IsAssignableFrom(type))
                return current;
            if (type.IsArray)
            {
                var items = node.AsArray();
                var array = Array.CreateInstance(type.GetElementType(), items.Count);
                for (int i = 0; i < items.Count; i++)
                    array.SetValue(Convert(items[i], type.GetElementType(), null), i);
                return array;
            }
            if (typeof(IList).IsAssignableFrom(type))
            {
                var list = (IList)Activator.CreateInstance(type);
                Type item = type.GetGenericArguments()[0];
                foreach (JsonNode n in node.AsArray())
                    list.Add(Convert(n, item, null));
                return list;
            }
            object value = current ?? Activator.CreateInstance(type, true);
            Fill(value, node as JsonObject);
            return value;
        }
    }

    /// <summary>The Android bridge: it calls nothing, and remembers every call made through it.</summary>
    public class AndroidJavaObject
    {
        /// <summary>Every call made on any Java object or class, in order: "class.method(arguments)".</summary>
        public static readonly List<string> Calls = new List<string>();
        public readonly string className;

        public AndroidJavaObject(string className, params object[] args)
        {
            this.className = className;
            Record("new", args);
        }

        protected void Record(string method, object[] args) =>
            Calls.Add(className + "." + method + "(" + string.Join(", ", args.Select(a => a?.ToString() ?? "null")) + ")");

        public void Call(string methodName, params object[] args) => Record(methodName, args);

        public T Call<T>(string methodName, params object[] args)
        {
            Record(methodName, args);
            return Result<T>(methodName);
        }

        /// <summary>
        /// Stands in for the Java result: an AndroidJavaObject comes back named "class.member", and
        /// building it adds a "class.member.new()" entry to Calls; a string comes back as that same
        /// name, and any other type as its default. Unity instead returns what the Java side gives.
        /// </summary>
        protected T Result<T>(string name)
        {
            if (typeof(T) == typeof(AndroidJavaObject))
                return (T)(object)new AndroidJavaObject(className + "." + name);
            if (typeof(T) == typeof(string))
                return (T)(object)(className + "." + name);
            return default;
        }

        public override string ToString() => className;
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }

        public T GetStatic<T>(string fieldName) => Result<T>(fieldName);

        public T CallStatic<T>(string methodName, params object[] args)
        {
            Record(methodName, args);
            return Result<T>(methodName);
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    public class PropertyAttribute : Attribute
    {
    }

    public class HeaderAttribute : PropertyAttribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    public class TooltipAttribute : PropertyAttribute
    {
        public TooltipAttribute(string tooltip)
        {
        }
    }

    public class TextAreaAttribute : PropertyAttribute
    {
    }

    public class RequireComponent : Attribute
    {
        /// <summary>
        /// The type is ignored here, unlike Unity, where adding the component also adds the one it
        /// requires.
        /// </summary>
        public RequireComponent(Type type)
        {
        }
    }

    public class ExecuteInEditMode : Attribute
    {
    }

    public class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string menuName)
        {
        }
    }
}
