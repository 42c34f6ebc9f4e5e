/*
 * Builds a running app from settings and turns typed commands into engine input. Settings.Parse
 * reads each option from the command line, then from its environment variable, and keeps the
 * default when neither is given. App.Start writes the result into the engine's statics: paths,
 * screen, gyroscope, denied permissions and gallery. It then registers the scenes and loads the
 * splash scene for one frame. Each command method looks up its object by path, and most queue
 * their action into the next EngineHost.Frame so it runs inside a frame like real input. Touch and
 * Wait step several frames, and Show reads the scene back as text.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;
using Vuforia;

/// <summary>The player's settings: what a device and its network would give the app.</summary>
public sealed class Settings
{
    public string AppFolder = "player-data";
    public string WebRoot = DefaultWebRoot();
    public string RemoteConfig;
    public int ScreenWidth = 1080, ScreenHeight = 1920;
    public float Dpi = 400;
    /// <summary>
    /// An empty array means no permission is denied.
    /// </summary>
    public string[] DeniedPermissions = new string[0];
    public bool Gyroscope = true;
    public string Gallery;

    /// <summary>stubs/web of the repository this program was built in.</summary>
    public static string DefaultWebRoot()
    {
        // Walks up from the program's base directory to the first ancestor that holds stubs/web.
        // When no ancestor has it, the result is null and the app runs with no web root.
        for (var dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
            if (Directory.Exists(Path.Combine(dir.FullName, "stubs", "web"))) return Path.Combine(dir.FullName, "stubs", "web");
        return null;
    }

    /// <summary>Command-line options first, then environment variables, then the defaults.</summary>
    public static Settings Parse(string[] args)
    {
        var s = new Settings();
        // Returns the word after the option, so "--dpi 320" gives "320". When the option is absent
        // or is the last word, it falls back to the environment variable, which may be null.
        string Get(string option, string env)
        {
            int i = Array.IndexOf(args, option);
            return i >= 0 && i + 1 < args.Length ? args[i + 1] : Environment.GetEnvironmentVariable(env);
        }
        s.AppFolder = Get("--app", "PLAYER_APP") ?? s.AppFolder;
        s.WebRoot = Get("--web", "PLAYER_WEB") ?? s.WebRoot;
        // "none" switches the web root off, even though a default was found.
        if (s.WebRoot == "none") s.WebRoot = null;
        s.RemoteConfig = Get("--remote-config", "PLAYER_REMOTE_CONFIG");
        var screen = Get("--screen", "PLAYER_SCREEN");
        if (screen != null)
        {
            // "--screen 720x1280" gives a width of 720 and a height of 1280.
            var wh = screen.Split('x');
            s.ScreenWidth = int.Parse(wh[0]);
            s.ScreenHeight = int.Parse(wh[1]);
        }
        var dpi = Get("--dpi", "PLAYER_DPI");
        // The invariant culture makes "2.5" parse the same whatever the machine's culture is.
        if (dpi != null) s.Dpi = float.Parse(dpi, CultureInfo.InvariantCulture);
        var deny = Get("--deny", "PLAYER_DENY");
        // Empty entries are dropped, so "a,,b" gives the two names a and b.
        if (deny != null) s.DeniedPermissions = deny.Split(',', StringSplitOptions.RemoveEmptyEntries);
        var gyro = Get("--gyroscope", "PLAYER_GYROSCOPE");
        // bool.Parse accepts "true" or "false" in any letter case.
        if (gyro != null) s.Gyroscope = bool.Parse(gyro);
        s.Gallery = Get("--gallery", "PLAYER_GALLERY");
        return s;
    }
}

/// <summary>The engine's part: starts the app on its settings and carries out the typed commands.</summary>
public static class App
{
    public static Settings Current { get; private set; }

    /// <summary>A launch of the app: a fresh process on the given app folder.</summary>
    public static void Start(Settings settings)
    {
        // Current is set before anything else, so the settings are readable by all code that runs
        // during the load below.
        Current = settings;
        // The host and all static fields are reset, so a second Start in the same process behaves
        // like a new launch.
        EngineHost.Reset();
        ResetStatics(typeof(splash).Assembly);
        var folder = Path.GetFullPath(settings.AppFolder);
        Application.dataPath = Path.Combine(folder, "Data");
        Application.persistentDataPath = Path.Combine(folder, "Persistent");
        Application.version = typeof(App).Assembly.GetCustomAttribute<AssemblyInformationalVersionAttribute>().InformationalVersion;
        // Seeding must follow the dataPath assignment, because it copies into
        // dataPath/StreamingAssets.
        SeedStreamingAssets();
        WebRoot.Path = settings.WebRoot;
        Firebase.RemoteConfig.FirebaseRemoteConfig.ConfigFile = settings.RemoteConfig;
        Screen.width = settings.ScreenWidth;
        Screen.height = settings.ScreenHeight;
        Screen.dpi = settings.Dpi;
        SystemInfo.supportsGyroscope = settings.Gyroscope;
        UniAndroidPermission.Denied.Clear();
        UniAndroidPermission.Denied.UnionWith(settings.DeniedPermissions);
        // Without a gallery setting, pictures go to Gallery inside the app folder.
        NativeGallery.GalleryPath = settings.Gallery ?? Path.Combine(folder, "Gallery");
        // Scenes must be registered before LoadScene can find the splash builder. The one Frame
        // lets the splash scene run its first frame before any command arrives.
        Scenes.Register();
        EngineHost.LoadScene(WOWConfig.SCENE_SPLASH);
        EngineHost.Frame();
    }

    /// <summary>
    /// A snapshot of each static field's initial value, keyed by field. It is taken on the first
    /// reset and reused on every later one.
    /// </summary>
    static Dictionary<FieldInfo, object> initialStatics;

    /// <summary>Static fields start over, as in a new process: the values the type initializers gave
    /// are put back, objects and collections among them made new.</summary>
    static void ResetStatics(Assembly assembly)
    {
        // The snapshot is taken only once, so later resets restore the initial values rather than
        // those left by a previous run.
        if (initialStatics == null)
        {
            initialStatics = new Dictionary<FieldInfo, object>();
            // Open generic types are skipped because their static fields cannot be read without
            // type arguments.
            foreach (var type in assembly.GetTypes().Where(t => !t.ContainsGenericParameters))
            {
                // Running the type initializer first makes the snapshot hold initialized values
                // instead of defaults.
                System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(type.TypeHandle);
                // Literal (const) fields are skipped because they cannot be set.
                foreach (var f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsLiteral) initialStatics[f] = f.GetValue(null);
            }
        }
        foreach (var (field, value) in initialStatics)
        {
            // Reference objects other than strings, delegates and instances of types whose names
            // begin with '<' are rebuilt on each reset. For example, a static List filled during a
            // run becomes a new empty list, while an int or a string is simply put back.
            bool fresh = value != null && !(value is string) && !(value is Delegate) && !value.GetType().IsValueType && !value.GetType().Name.StartsWith("<");
            // Writable fields receive either the stored value or a new instance from the type's
            // parameterless constructor, which may be non-public.
            if (!field.IsInitOnly) field.SetValue(null, fresh ? Activator.CreateInstance(value.GetType(), true) : value);
            else if (fresh)
            {
                // A readonly field cannot be reassigned, so its object keeps its identity. Each of
                // its instance fields is then copied from a freshly built blank instance.
                var blank = Activator.CreateInstance(value.GetType(), true);
                foreach (var f in value.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    f.SetValue(value, f.GetValue(blank));
            }
        }
    }

    /// <summary>The build's StreamingAssets are installed with the app; files already there stay.</summary>
    static void SeedStreamingAssets()
    {
        // The source folder sits beside the program. If it is missing, nothing is seeded.
        var from = Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
        if (!Directory.Exists(from)) return;
        foreach (var file in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
        {
            // The relative path is kept, so StreamingAssets/a/b.json lands at
            // Data/StreamingAssets/a/b.json under the app folder.
            var to = Path.Combine(Application.dataPath, "StreamingAssets", Path.GetRelativePath(from, file));
            Directory.CreateDirectory(Path.GetDirectoryName(to));
            // Existing files are not overwritten, so changes made by a previous run survive.
            if (!File.Exists(to)) File.Copy(file, to);
        }
    }

    public static void Wait(float seconds)
    {
        // Seconds are turned into a whole number of frames, never fewer than one. With a frame
        // time of 0.02 s, a wait of 0.5 runs 25 frames, and a wait of 0 still runs one frame.
        int frames = Math.Max(1, (int)Math.Round(seconds / EngineHost.FrameTime));
        // The wait stops early once the app asks to quit.
        for (int i = 0; i < frames && !EngineHost.QuitRequested; i++) EngineHost.Frame();
    }

    /// <summary>
    /// Throws InvalidOperationException, which Program prints, when the path finds nothing or finds
    /// an object that is inactive in the hierarchy.
    /// </summary>
    static GameObject Active(string path)
    {
        var go = Ui.Find(path);
        if (go == null || !go.activeInHierarchy) throw new InvalidOperationException("no active object at " + path);
        return go;
    }

    /// <summary>A finger on a button or toggle; only an active, enabled, interactable one responds.</summary>
    public static void Click(string path)
    {
        var go = Active(path);
        var button = go.GetComponent<Button>();
        var toggle = go.GetComponent<Toggle>();
        // When an object has both, the Button is used.
        Selectable target = (Selectable)button ?? toggle;
        if (target == null) throw new InvalidOperationException(path + " is not a button or toggle");
        // Both checks run before the frame, so a refused click advances no time.
        if (!target.isActiveAndEnabled || !target.interactable) throw new InvalidOperationException(path + " is not interactable");
        EngineHost.Frame(() =>
        {
            if (button != null) button.onClick.Invoke();
            else toggle.isOn = !toggle.isOn;
        });
    }

    /// <summary>A finger on a 3D object.</summary>
    public static void Tap(string path)
    {
        var go = Active(path);
        EngineHost.Frame(() =>
        {
            // Every MonoBehaviour on the object is sent OnMouseDown by name, within one frame.
            foreach (var mb in go.GetComponents<MonoBehaviour>()) EngineHost.Send(mb, "OnMouseDown");
        });
    }

    /// <summary>The camera sees or loses a printed card.</summary>
    public static void Marker(string name, bool found)
    {
        // Takes the first tracked target whose TrackableName equals the name.
        var card = UnityEngine.Object.FindObjectsOfType<TrackableBehaviour>().FirstOrDefault(t => t.TrackableName == name)
            ?? throw new InvalidOperationException("no card " + name);
        // A found marker becomes TRACKED and a lost one NO_POSE.
        EngineHost.Frame(() => card.SetStatus(found ? TrackableBehaviour.Status.TRACKED : TrackableBehaviour.Status.NO_POSE));
    }

    /// <summary>Fingers put down at their positions, moved by their deltas in the next frame, then lifted.</summary>
    public static void Touch(params UnityEngine.Touch[] fingers)
    {
        // The deltas are read before the first frame's touches are built, because those set
        // deltaPosition to zero.
        var moves = fingers.Select(f => f.deltaPosition).ToArray();
        // Frame one: every finger begins at its given position with no movement.
        Input.SetTouches(fingers.Select(f => { f.phase = TouchPhase.Began; f.deltaPosition = Vector2.zero; return f; }).ToArray());
        EngineHost.Frame();
        // Frame two: each finger moves by its own saved delta and reports that delta.
        Input.SetTouches(fingers.Select((f, i) => { f.phase = TouchPhase.Moved; f.position += moves[i]; f.deltaPosition = moves[i]; return f; }).ToArray());
        EngineHost.Frame();
        Input.SetTouches(fingers.Select((f, i) => { f.phase = TouchPhase.Ended; f.position += moves[i]; f.deltaPosition = Vector2.zero; return f; }).ToArray());
        EngineHost.Frame();
    }

    /// <summary>A finger pressed on a UI object at (x, y) from its pivot and held there.</summary>
    public static void Drag(string path, float x, float y)
    {
        var go = Active(path);
        // The offset is added to the object's world position, and z is dropped when the point
        // becomes the event's 2D position.
        var data = new UnityEngine.EventSystems.PointerEventData(null) { position = go.transform.position + new Vector3(x, y, 0) };
        EngineHost.Frame(() =>
        {
            // Pointer-down handlers run before drag handlers in the same frame. No pointer-up is
            // sent until Release, so the finger stays down between the two commands.
            foreach (var h in go.GetComponents<UnityEngine.EventSystems.IPointerDownHandler>()) h.OnPointerDown(data);
            foreach (var h in go.GetComponents<UnityEngine.EventSystems.IDragHandler>()) h.OnDrag(data);
        });
    }

    /// <summary>The finger lifted from a UI object.</summary>
    public static void Release(string path)
    {
        var go = Active(path);
        // The lift is reported at the object's pivot, whatever offset Drag used.
        var data = new UnityEngine.EventSystems.PointerEventData(null) { position = go.transform.position };
        EngineHost.Frame(() =>
        {
            foreach (var h in go.GetComponents<UnityEngine.EventSystems.IPointerUpHandler>()) h.OnPointerUp(data);
        });
    }

    public static void Key(KeyCode key)
    {
        // The key is pressed and then one frame runs, so code polling Input during that frame sees
        // it.
        Input.PressKey(key);
        EngineHost.Frame();
    }

    public static void Axis(string name, float value)
    {
        // One frame runs after the axis is set, so code that reads the axis in that frame gets the
        // value.
        CrossPlatformInputManager.SetAxis(name, value);
        EngineHost.Frame();
    }

    /// <summary>What a person would see: the scene and every active object with its visible state.</summary>
    public static string Show()
    {
        var sb = new StringBuilder();
        // The header gives the scene name and the time to two decimals, for example "== <scene>
        // (3.50 s)".
        sb.AppendLine("== " + EngineHost.ActiveScene + " (" + Time.time.ToString("F2", CultureInfo.InvariantCulture) + " s)");
        foreach (var go in EngineHost.AllObjects(false))
        {
            var parts = new List<string>();
            // A Text is shown only while its component is enabled, whereas a TextMesh is always
            // shown.
            if (go.GetComponent<Text>() is Text t && t.enabled) parts.Add("\"" + t.text + "\"");
            if (go.GetComponent<TextMesh>() is TextMesh tm) parts.Add("\"" + tm.text + "\"");
            if (go.GetComponent<Image>() is Image img && img.enabled)
            {
                // Fill is listed only below 1, so an image at 0.25 shows "fill 0.25".
                if (img.fillAmount < 1f) parts.Add("fill " + img.fillAmount.ToString("F2", CultureInfo.InvariantCulture));
                if (img.sprite != null && img.sprite.name.Length > 0) parts.Add("picture " + img.sprite.name);
            }
            if (go.GetComponent<Renderer>() is Renderer r && r.enabled)
                parts.Add("at " + go.transform.position + " turned " + go.transform.eulerAngles.y.ToString("F0", CultureInfo.InvariantCulture) + " scale " + go.transform.lossyScale.x.ToString("F2", CultureInfo.InvariantCulture));
            if (go.GetComponent<Animator>() is Animator anim && anim.isActiveAndEnabled)
            {
                int state = anim.GetCurrentAnimatorStateInfo(0).shortNameHash;
                // The current state's hash is matched against the animator's state names. When
                // nothing matches, defaultState is reported.
                parts.Add("playing " + (anim.states.FirstOrDefault(st => Animator.StringToHash(st.name) == state)?.name ?? anim.defaultState));
            }
            if (go.GetComponent<Toggle>() is Toggle tg) parts.Add(tg.isOn ? "[on]" : "[off]");
            if (go.GetComponent<Button>() is Button b) parts.Add(b.enabled ? "[button]" : "[button disabled]");
            // This is checked separately from the button line, so one object can show both
            // "[button]" and "[not interactable]".
            if (go.GetComponent<Selectable>() is Selectable s && !s.interactable) parts.Add("[not interactable]");
            // Each object gets one line: its path, followed by its parts when it has any.
            sb.AppendLine(Ui.PathOf(go) + (parts.Count > 0 ? "  " + string.Join(" ", parts) : ""));
        }
        return sb.ToString();
    }
}
