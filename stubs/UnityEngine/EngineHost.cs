// Stand-in for the game engine's player loop: the scene list, the lifecycle messages (Awake,
// OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy), coroutines, Invoke, deferred
// destruction and scene loading, run one fixed frame at a time on a single thread.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public static class EngineHost
    {
        /// <summary>
        /// Every frame advances Time.time by exactly this step, while the engine's frame time
        /// varies from frame to frame; here five frames always make 0.1 seconds.
        /// </summary>
        public const float FrameTime = 0.02f;
        /// <summary>How long an asynchronous scene load takes, as on a phone.</summary>
        public const float SceneLoadSeconds = 1.2f;
        static readonly List<GameObject> roots = new List<GameObject>();
        static readonly Dictionary<string, Action> sceneBuilders = new Dictionary<string, Action>();
        internal static readonly List<(MonoBehaviour target, string method, float time)> invokes = new List<(MonoBehaviour, string, float)>();
        static readonly List<(Object obj, float time)> destroys = new List<(Object, float)>();
        static readonly MainThreadScheduler scheduler = new MainThreadScheduler();
        static (string name, AsyncOperation op, int frame, float due)? pendingScene;

        public static bool Building { get; internal set; }
        public static string ActiveScene { get; private set; } = string.Empty;
        public static int FrameCount { get; private set; }
        public static bool QuitRequested { get; internal set; }
        /// <summary>Runs once per frame after coroutines, for stand-ins that animate (tweens).</summary>
        public static event Action Ticked;

        public static void RegisterScene(string name, Action builder) => sceneBuilders[name] = builder;

        /// <summary>Takes an object out of the scene, as a prefab asset that Instantiate copies.</summary>
        public static GameObject Prefab(GameObject go)
        {
            RemoveRoot(go);
            return go;
        }

        internal static void AddRoot(GameObject go) { if (!roots.Contains(go)) roots.Add(go); }
        internal static void RemoveRoot(GameObject go) => roots.Remove(go);
        public static IEnumerable<GameObject> Roots() => roots.Where(r => !r.destroyed).ToList();
        public static IEnumerable<GameObject> AllObjects(bool includeInactive) => Roots().SelectMany(r => r.Subtree(includeInactive)).ToList();
        internal static IEnumerable<Component> ActiveComponents(Type type) =>
            AllObjects(false).SelectMany(g => g.components).Where(c => type.IsInstanceOfType(c) && !c.destroyed);

        /// <summary>Runs an action as the engine's main thread: task continuations it starts are queued
        /// on this loop and run before the call returns.</summary>
        public static void Run(Action action)
        {
            var task = Task.Factory.StartNew(action, CancellationToken.None, TaskCreationOptions.None, scheduler);
            scheduler.Drain();
            if (task.IsFaulted) Debug.LogException(task.Exception.InnerException);
        }

        /// <summary>Destroys every object and resets time, as a fresh start of the program.</summary>
        public static void Reset()
        {
            foreach (var r in Roots()) DestroyNow(r);
            roots.Clear(); invokes.Clear(); destroys.Clear(); Coroutines.all.Clear();
            pendingScene = null; ActiveScene = string.Empty; FrameCount = 0; Time.time = 0; QuitRequested = false;
            Input.Clear();
            PlayerPrefs.Reload();
            Application.openedURLs.Clear();
            WebRoot.Requests.Clear();
            AssetBundle.UnloadAll();
            DG.Tweening.DOTween.Clear();
            Vuforia.VuforiaARController.Reset();
            Vuforia.MixedRealityController.Reset();
            Vuforia.CameraDevice.Reset();
            Firebase.RemoteConfig.FirebaseRemoteConfig.Reset();
            UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager.Reset();
            Fabric.Runtime.Fabric.Initialized = false;
            XR.XRSettings.enabled = false;
            Application.systemLanguage = SystemLanguage.English;
            Application.productName = "Player";
            Ticked = null;
        }

        public static void LoadScene(string name) => Run(() => DoLoadScene(name));

        internal static AsyncOperation RequestScene(string name, float seconds)
        {
            float start = Time.time;
            var op = new AsyncOperation();
            // Progress here follows elapsed time, not loading work: it climbs linearly to 0.9 over
            // the load time and reads 1 only once the scene is in. For example, with 1.2 seconds,
            // 0.6 seconds in gives 0.45, and a zero or negative time holds it at 0.9.
            op.progressPoll = () => op.isDone ? 1f : seconds <= 0 ? 0.9f : Mathf.Min(0.9f, (Time.time - start) / seconds * 0.9f);
            pendingScene = (name, op, FrameCount, start + seconds);
            return op;
        }

        static void DoLoadScene(string name)
        {
            if (!sceneBuilders.TryGetValue(name, out var builder))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            foreach (var r in Roots().Where(r => !r.keepOnLoad)) DestroyNow(r);
            ActiveScene = name;
            var before = new HashSet<GameObject>(roots);
            Building = true;
            try { builder(); }
            finally { Building = false; }
            foreach (var r in Roots().Where(r => !before.Contains(r)).ToList())
                if (r.activeInHierarchy) Activated(r);
        }

        /// <summary>One frame: Start, Update, Invoke, coroutines, tweens, LateUpdate, end of frame,
        /// destruction and a pending scene load. The optional input runs first, as touch events do.</summary>
        public static void Frame(Action input = null)
        {
            Run(() =>
            {
                FrameCount++;
                Time.time += FrameTime;
                input?.Invoke();
                var behaviours = Behaviours();
                foreach (var b in behaviours.Where(b => !b.started && b.isActiveAndEnabled))
                {
                    b.started = true;
                    if (Send(b, "Start") is IEnumerator e) b.StartCoroutine(e);
                }
                foreach (var b in behaviours.Where(b => b.started && b.isActiveAndEnabled)) Send(b, "Update");
                foreach (var i in invokes.Where(i => i.time <= Time.time).ToList())
                {
                    invokes.Remove(i);
                    // A target with no parameterless method of that name is skipped here without a
                    // log, whereas the engine logs an error when Invoke can't find the method.
                    if (i.target) Send(i.target, i.method);
                }
                Coroutines.Step(false);
                Ticked?.Invoke();
                foreach (var b in behaviours.Where(b => b.started && b.isActiveAndEnabled)) Send(b, "LateUpdate");
                Coroutines.Step(true);
                foreach (var d in destroys.Where(d => d.time <= Time.time).ToList())
                {
                    destroys.Remove(d);
                    DestroyNow(d.obj);
                }
                if (pendingScene is { } scene && scene.frame < FrameCount && Time.time >= scene.due - 1e-4f)
                {
                    pendingScene = null;
                    DoLoadScene(scene.name);
                    scene.op.isDone = true;
                }
                Input.EndFrame();
            });
        }

        static List<MonoBehaviour> Behaviours() => AllObjects(false).SelectMany(g => g.components.OfType<MonoBehaviour>()).Where(b => !b.destroyed).ToList();

        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        /// <summary>Calls a message method by name, as the engine does; an exception is logged.</summary>
        public static object Send(MonoBehaviour target, string method)
        {
            var key = (target.GetType(), method);
            if (!methods.TryGetValue(key, out var m))
            {
                for (var t = target.GetType(); m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                    m = t.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                methods[key] = m;
            }
            if (m == null) return null;
            try { return m.Invoke(target, null); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
        }

        internal static void Wake(Component c)
        {
            if (!c.awoken)
            {
                c.awoken = true;
                if (c is MonoBehaviour awake) Send(awake, "Awake");
            }
            if (c is MonoBehaviour mb && mb.enabled && !mb.destroyed && mb.gameObject.activeInHierarchy) Send(mb, "OnEnable");
        }

        internal static void Activated(GameObject go)
        {
            foreach (var g in go.Subtree(false).ToList())
                foreach (var c in g.components.ToList())
                    if (g.activeInHierarchy && !c.destroyed) Wake(c);
        }

        /// <summary>OnDisable for the object and its active children; works after a move under an
        /// inactive parent too, since it follows activeSelf.</summary>
        internal static void Deactivating(GameObject go)
        {
            foreach (var g in Tree(go).ToList())
                foreach (var mb in g.components.OfType<MonoBehaviour>().ToList())
                {
                    Coroutines.Stop(mb, c => true);
                    if (mb.awoken && mb.enabled) Send(mb, "OnDisable");
                }
        }

        static IEnumerable<GameObject> Tree(GameObject go) =>
            new[] { go }.Concat(go.transform.children.ToList().SelectMany(c => c.gameObject.activeSelf ? Tree(c.gameObject) : Enumerable.Empty<GameObject>()));

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            if (obj != null) destroys.Add((obj, Time.time + delay));
        }

        static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy) Deactivating(go);
                foreach (var g in go.Subtree(true).Reverse().ToList())
                {
                    foreach (var mb in g.components.OfType<MonoBehaviour>())
                    {
                        Coroutines.Stop(mb, c => true);
                        if (mb.awoken) Send(mb, "OnDestroy");
                    }
                    foreach (var c in g.components) c.destroyed = true;
                    g.destroyed = true;
                }
                if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
                roots.Remove(go);
            }
            else if (obj is Component c && !(c is Transform))
            {
                if (c is MonoBehaviour mb)
                {
                    Coroutines.Stop(mb, x => true);
                    if (mb.awoken && mb.isActiveAndEnabled) Send(mb, "OnDisable");
                    if (mb.awoken) Send(mb, "OnDestroy");
                }
                c.gameObject.components.Remove(c);
                c.destroyed = true;
            }
            else obj.destroyed = true;
        }

        /// <summary>Queues task continuations started on the engine's thread and runs them on it.</summary>
        sealed class MainThreadScheduler : TaskScheduler
        {
            readonly ConcurrentQueue<Task> queue = new ConcurrentQueue<Task>();
            protected override void QueueTask(Task task) => queue.Enqueue(task);
            protected override bool TryExecuteTaskInline(Task task, bool previouslyQueued) => false;
            protected override IEnumerable<Task> GetScheduledTasks() => queue.ToArray();
            public void Drain()
            {
                while (queue.TryDequeue(out var t)) TryExecuteTask(t);
            }
        }
    }

    public class YieldInstruction { }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset() { }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal Func<bool> poll;
        internal Func<float> progressPoll;
        bool done;
        float progressValue;
        public bool isDone { get => done || (poll?.Invoke() ?? false); internal set => done = value; }
        public float progress { get => progressPoll?.Invoke() ?? progressValue; internal set => progressValue = value; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal IEnumerator routine;
        internal MonoBehaviour owner;
        internal bool done;
        internal Func<bool> ready;
        internal bool endOfFrame;
    }

    static class Coroutines
    {
        internal static readonly List<Coroutine> all = new List<Coroutine>();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine { owner = owner, routine = routine };
            all.Add(c);
            Advance(c);
            return c;
        }

        internal static void Stop(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (var c in all.Where(c => c.owner == (object)owner && which(c)).ToList())
            {
                c.done = true;
                all.Remove(c);
            }
        }

        internal static void Step(bool endOfFrame)
        {
            foreach (var c in all.ToList())
                if (!c.done && c.endOfFrame == endOfFrame && (endOfFrame || c.ready()))
                    Advance(c);
        }

        static void Advance(Coroutine c)
        {
            while (!c.done)
            {
                bool more;
                try { more = c.routine.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); more = false; }
                if (!more || c.done)
                {
                    c.done = true;
                    all.Remove(c);
                    return;
                }
                c.endOfFrame = false;
                int frame = EngineHost.FrameCount;
                switch (c.routine.Current)
                {
                    case WaitForSeconds ws:
                        float until = Time.time + ws.seconds;
                        c.ready = () => Time.time >= until - 1e-4f;
                        return;
                    case WaitForEndOfFrame _:
                        c.endOfFrame = true;
                        return;
                    case Coroutine other:
                        c.ready = () => other.done;
                        break;
                    case IEnumerator inner:
                        var child = c.owner.StartCoroutine(inner);
                        c.ready = () => child == null || child.done;
                        break;
                    case AsyncOperation op:
                        c.ready = () => op.isDone;
                        break;
                    default:
                        c.ready = () => EngineHost.FrameCount > frame;
                        return;
                }
                if (!c.ready()) return;
            }
        }
    }
}
