// Stand-in for the game engine's platform services: Time, Input, Screen, SystemInfo, Application,
// Debug, PlayerPrefs (kept in a file), Resources (text assets from a folder), JsonUtility and
// SceneManager. The player sets the values a device would give.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime => EngineHost.FrameTime;
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public struct Touch
    {
        public int fingerId;
        public Vector2 position, deltaPosition;
        public TouchPhase phase;
    }
    public enum KeyCode { None = 0, Escape = 27 }

    public static class Input
    {
        static Touch[] touches = new Touch[0];
        static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        /// <summary>Sets the fingers on the screen for the coming frame.</summary>
        public static void SetTouches(params Touch[] t) => touches = t;
        public static void PressKey(KeyCode key) => keysDown.Add(key);
        public static int touchCount => touches.Length;
        public static Touch GetTouch(int index) => touches[index];
        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
        internal static void EndFrame() { keysDown.Clear(); touches = touches.Where(t => t.phase != TouchPhase.Ended).ToArray(); }
        internal static void Clear() { keysDown.Clear(); touches = new Touch[0]; }
    }

    public static class Screen
    {
        public static int width { get; set; } = 1080;
        public static int height { get; set; } = 1920;
        public static float dpi { get; set; } = 400;
    }

    public static class SystemInfo
    {
        public static bool supportsGyroscope { get; set; } = true;
    }

    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }
    public enum SystemLanguage { Dutch = 6, English = 10, Indonesian = 26, Spanish = 34, Unknown = 42 }

    public static class Application
    {
        public static string version { get; set; } = "1.0";
        public static string productName { get; set; } = "Player";
        /// <summary>
        /// Always LinuxPlayer in this stub, whatever machine runs it, unlike Unity, which reports
        /// the platform the player is actually running on.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
        public static string dataPath { get; set; } = string.Empty;
        public static string persistentDataPath { get; set; } = string.Empty;
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
        public static readonly List<string> openedURLs = new List<string>();
        /// <summary>
        /// Only records the URL and logs it, where Unity hands the URL to the system to open in a
        /// browser or other app.
        /// </summary>
        public static void OpenURL(string url)
        {
            openedURLs.Add(url);
            Debug.Log("[OpenURL] " + url);
        }
        /// <summary>
        /// Sets a flag for the host and returns, where Unity ends the running player.
        /// </summary>
        public static void Quit()
        {
            EngineHost.QuitRequested = true;
            Debug.Log("[Application.Quit]");
        }
    }

    public static class Debug
    {
        /// <summary>Where log lines go; the player prints them.</summary>
        public static Action<string> Sink = Console.WriteLine;
        public static void Log(object message) => Sink("[Log] " + message);
        public static void LogWarning(object message) => Sink("[Warning] " + message);
        public static void LogError(object message) => Sink("[Error] " + message);
        public static void LogException(Exception e) => Sink("[Exception] " + e.GetType().Name + ": " + e.Message + " " + e.StackTrace?.Split('\n').FirstOrDefault()?.Trim());
    }

    public static class PlayerPrefs
    {
        sealed class Store
        {
            public Dictionary<string, int> ints = new Dictionary<string, int>();
            public Dictionary<string, string> strings = new Dictionary<string, string>();
        }
        static Store store;
        static string loadedFrom;

        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
        static Store Data
        {
            get
            {
                if (store == null || loadedFrom != FilePath)
                {
                    loadedFrom = FilePath;
                    store = File.Exists(FilePath) ? JsonConvert.DeserializeObject<Store>(File.ReadAllText(FilePath)) : new Store();
                }
                return store;
            }
        }
        internal static void Reload() => store = null;
        public static void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(Data, Formatting.Indented));
        }
        /// <summary>
        /// Each set, and each DeleteKey and DeleteAll, writes the whole store to disk at once,
        /// unlike Unity, which keeps changes in memory until Save is called or the application
        /// quits.
        /// </summary>
        static void Set<T>(Dictionary<string, T> map, string key, T value)
        {
            DeleteKey(key, false);
            map[key] = value;
            Save();
        }
        public static void SetInt(string key, int value) => Set(Data.ints, key, value);
        public static void SetString(string key, string value) => Set(Data.strings, key, value);
        public static int GetInt(string key, int defaultValue = 0) => Data.ints.TryGetValue(key, out var v) ? v : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Data.strings.TryGetValue(key, out var v) ? v : defaultValue;
        public static bool HasKey(string key) => Data.ints.ContainsKey(key) || Data.strings.ContainsKey(key);
        public static void DeleteKey(string key) => DeleteKey(key, true);
        static void DeleteKey(string key, bool save)
        {
            Data.ints.Remove(key); Data.strings.Remove(key);
            if (save) Save();
        }
        public static void DeleteAll()
        {
            store = new Store();
            Save();
        }
    }

    public class TextAsset : Object
    {
        public byte[] bytes { get; }
        public string text => System.Text.Encoding.UTF8.GetString(bytes).TrimStart('\uFEFF');
        public TextAsset(string name, byte[] bytes) { this.name = name; this.bytes = bytes; }
    }

    public static class Resources
    {
        /// <summary>The folder the app's Resources were copied to.</summary>
        public static string Root { get; set; } = Path.Combine(AppContext.BaseDirectory, "Resources");

        static TextAsset Asset(string file) => new TextAsset(Path.GetFileNameWithoutExtension(file), File.ReadAllBytes(file));

        /// <summary>
        /// Every file found loads as a TextAsset of its raw bytes, unlike Unity, where images,
        /// prefabs and other imported assets load as their own types.
        /// </summary>
        public static Object Load(string path)
        {
            var dir = Path.Combine(Root, Path.GetDirectoryName(path) ?? string.Empty);
            if (!Directory.Exists(dir)) return null;
            var file = Directory.GetFiles(dir).FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == Path.GetFileName(path));
            return file == null ? null : Asset(file);
        }
        public static T Load<T>(string path) where T : Object => Load(path) as T;
        /// <summary>
        /// Any type but TextAsset gives an empty array here, unlike Unity, which returns the assets
        /// of the asked type.
        /// </summary>
        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            var dir = Path.Combine(Root, path);
            if (!Directory.Exists(dir) || systemTypeInstance != typeof(TextAsset)) return new Object[0];
            return Directory.GetFiles(dir, "*", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal).Select(Asset).ToArray();
        }
        /// <summary>
        /// Returns an operation that is already finished, unlike Unity, where the unload runs over
        /// later frames.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation { isDone = true, progress = 1 };
    }

    public static class JsonUtility
    {
        /// <summary>Only public fields and fields marked SerializeField take part, as in the engine.</summary>
        sealed class FieldsOnly : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType) =>
                objectType.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .Where(f => (f.IsPublic || f.GetCustomAttribute<SerializeField>() != null) && !f.IsNotSerialized).Cast<MemberInfo>().ToList();
            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization ms)
            {
                var p = base.CreateProperty(member, ms);
                p.Readable = p.Writable = true;
                return p;
            }
        }
        static readonly JsonSerializerSettings settings = new JsonSerializerSettings { ContractResolver = new FieldsOnly() };

        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));
        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json)) throw new ArgumentException("JSON parse error: The document is empty.");
            return Fill(JsonConvert.DeserializeObject(json, type, settings), type);
        }

        /// <summary>The engine never leaves a serialized string or array null: missing ones read as empty.</summary>
        static object Fill(object value, Type type)
        {
            if (type == typeof(string)) return value ?? string.Empty;
            if (type.IsArray)
            {
                var a = (Array)value ?? Array.CreateInstance(type.GetElementType(), 0);
                for (int i = 0; i < a.Length; i++) a.SetValue(Fill(a.GetValue(i), type.GetElementType()), i);
                return a;
            }
            if (type.IsClass && type.GetCustomAttribute<SerializableAttribute>() != null)
            {
                value ??= Activator.CreateInstance(type);
                foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public))
                    f.SetValue(value, Fill(f.GetValue(value), f.FieldType));
            }
            return value;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        public static void LoadScene(string sceneName) => EngineHost.RequestScene(sceneName, 0f);
        public static AsyncOperation LoadSceneAsync(string sceneName) => EngineHost.RequestScene(sceneName, EngineHost.SceneLoadSeconds);
        public static Scene GetActiveScene() => new Scene { name = EngineHost.ActiveScene };
    }
}

namespace UnityEngine.XR
{
    public static class XRSettings
    {
        public static bool enabled { get; set; }
        public static string loadedDeviceName { get; private set; } = string.Empty;
        /// <summary>
        /// The name changes at once here, unlike Unity, which loads the device and updates
        /// loadedDeviceName at the start of the next frame.
        /// </summary>
        public static void LoadDeviceByName(string deviceName) => loadedDeviceName = deviceName;
    }
}
