// Stand-in for Unity's engine: the player loop, life-cycle messages, coroutines, time, input, scenes and resources, without rendering.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        public static IEnumerable<GameObject> Objects => World.Objects.ToArray();

        public static void Reset()
        {
            foreach (GameObject go in World.Objects)
            {
                go._destroyed = true;
                foreach (Component c in go._components)
                {
                    c._destroyed = true;
                }
            }
            World.Objects.Clear();
            World.Components.Clear();
            World.PendingDestroy.Clear();
            World.PendingAwake.Clear();
            World.BuildDepth = 0;
            foreach (Coroutine c in Coroutines.All)
            {
                c._done = true;
            }
            Coroutines.All.Clear();
            SceneManager.ResetState();
            Input.ResetState();
            Physics2D.ResetState();
            Time.ResetState();
            PlayerPrefs.ResetState();
            Application.ResetState();
            UnityEngine.Random.Reseed();
            RenderTexture.active = null;
            Social.Reset();
            FrameScheduler.Instance.Clear();
        }

        public static void Frame()
        {
            FrameScheduler.Instance.Run(RunFrame);
        }

        private static void RunFrame()
        {
            Time.Advance();
            FrameScheduler.Instance.RunQueued();
            SceneManager.ProcessPending();
            Input.BeginFrame();
            World.RunStarts();
            // Physics steps exactly once per frame and no FixedUpdate message is sent; Unity runs
            // FixedUpdate with physics on a fixed timestep, zero or more times per frame.
            Physics2D.Step();
            World.Broadcast("Update");
            Coroutines.ResumeFrame();
            World.Broadcast("LateUpdate");
            Coroutines.ResumeEndOfFrame();
            // Deferred destruction comes after end-of-frame coroutines, so they still see objects
            // destroyed this frame; Unity destroys them before rendering, so before those
            // coroutines resume.
            World.ProcessDestroys();
        }

        public static void Frames(int count)
        {
            for (int i = 0; i < count; i++)
            {
                Frame();
            }
        }

        public static void Touch(Vector2 screenPosition) => Input.Queue(screenPosition);

        public static void Key(KeyCode key) => Input.QueueKey(key);

        /// <summary>
        /// Runs input the host delivers between frames (a click, a focus change) on the frame's
        /// scheduler, as Unity delivers it inside a frame, so continuations it chains run at the
        /// next frame.
        /// </summary>
        public static void Send(Action action) => FrameScheduler.Instance.Run(action);

        public static void Focus(bool value)
        {
            Send(() =>
            {
                foreach (Component c in World.Components.ToArray())
                {
                    if (c is MonoBehaviour && !c._destroyed && c._awakeState == Component.Awoken && c._gameObject.activeInHierarchy)
                    {
                        Messages.Send(c, "OnApplicationFocus", value);
                    }
                }
            });
        }

        public static T Build<T>(Func<T> build)
        {
            World.BuildDepth++;
            try
            {
                return build();
            }
            finally
            {
                World.BuildDepth--;
                if (World.BuildDepth == 0)
                {
                    World.FlushAwake();
                }
            }
        }
    }

    internal static class World
    {
        internal static readonly List<GameObject> Objects = new List<GameObject>();
        internal static readonly List<Component> Components = new List<Component>();
        internal static readonly List<Object> PendingDestroy = new List<Object>();
        internal static readonly List<Component> PendingAwake = new List<Component>();
        internal static int BuildDepth;

        internal static void Added(Component c)
        {
            if (BuildDepth > 0)
            {
                c._awakeState = Component.AwakePending;
                PendingAwake.Add(c);
            }
            else if (c._gameObject.activeInHierarchy)
            {
                Awaken(c);
            }
        }

        internal static void FlushAwake()
        {
            while (PendingAwake.Count > 0)
            {
                Component[] pending = PendingAwake.ToArray();
                PendingAwake.Clear();
                foreach (Component c in pending)
                {
                    if (c._awakeState != Component.AwakePending)
                    {
                        continue;
                    }
                    c._awakeState = Component.NotAwoken;
                    if (!c._destroyed && c._gameObject.activeInHierarchy)
                    {
                        Awaken(c);
                    }
                }
            }
        }

        private static void Awaken(Component c)
        {
            c._awakeState = Component.Awoken;
            Messages.Send(c, "Awake");
            Refresh(c);
        }

        internal static void Refresh(Component c)
        {
            bool live = c._awakeState == Component.Awoken && !c._destroyed && !c._destroying && !c._gameObject._destroying
                && c.IsEnabled && c._gameObject.activeInHierarchy;
            if (live && !c._enabledSent)
            {
                c._enabledSent = true;
                Messages.Send(c, "OnEnable");
            }
            else if (!live && c._enabledSent)
            {
                c._enabledSent = false;
                Messages.Send(c, "OnDisable");
            }
        }

        internal static void ActivationChanged(GameObject root)
        {
            foreach (GameObject go in root._transform.Subtree())
            {
                foreach (Component c in go._components.ToArray())
                {
                    if (c._destroyed)
                    {
                        continue;
                    }
                    if (c._awakeState == Component.NotAwoken && go.activeInHierarchy)
                    {
                        Awaken(c);
                    }
                    else
                    {
                        Refresh(c);
                    }
                }
                if (!go.activeInHierarchy)
                {
                    foreach (Component c in go._components.ToArray())
                    {
                        (c as MonoBehaviour)?.StopAllCoroutines();
                    }
                }
            }
        }

        internal static void RunStarts()
        {
            for (int round = 0; round < 100; round++)
            {
                Component[] ready = Components.Where(c => c is MonoBehaviour && !c._started && c._enabledSent).ToArray();
                if (ready.Length == 0)
                {
                    return;
                }
                foreach (Component c in ready)
                {
                    if (!c._started && c._enabledSent && !c._destroyed)
                    {
                        c._started = true;
                        Messages.Send(c, "Start");
                    }
                }
            }
        }

        internal static void Broadcast(string message)
        {
            foreach (Component c in Components.ToArray())
            {
                if (c is MonoBehaviour && c._started && c._enabledSent && !c._destroyed)
                {
                    Messages.Send(c, message);
                }
            }
        }

        internal static void ProcessDestroys()
        {
            while (PendingDestroy.Count > 0)
            {
                Object[] pending = PendingDestroy.ToArray();
                PendingDestroy.Clear();
                foreach (Object obj in pending)
                {
                    DestroyNow(obj, true);
                }
            }
        }

        internal static void DestroyNow(Object obj, bool callbacks)
        {
            if (!obj)
            {
                return;
            }
            if (obj is GameObject go)
            {
                DestroyObject(go, callbacks);
            }
            else if (obj is Component c)
            {
                DestroyComponent(c, callbacks);
            }
            else
            {
                obj._destroyed = true;
            }
        }

        private static void DestroyObject(GameObject root, bool callbacks)
        {
            if (!root._live)
            {
                Debug.LogError("Destroying assets is not permitted to avoid data loss.");
                return;
            }
            List<GameObject> subtree = root._transform.Subtree();
            foreach (GameObject go in subtree)
            {
                go._destroying = true;
            }
            if (callbacks)
            {
                foreach (GameObject go in subtree)
                {
                    foreach (Component c in go._components.ToArray())
                    {
                        Refresh(c);
                    }
                }
                foreach (GameObject go in subtree)
                {
                    foreach (Component c in go._components.ToArray())
                    {
                        if (c._awakeState == Component.Awoken && !c._destroyed)
                        {
                            Messages.Send(c, "OnDestroy");
                        }
                    }
                }
            }
            root._transform._parent?._children.Remove(root._transform);
            root._transform._parent = null;
            foreach (GameObject go in subtree)
            {
                go._destroyed = true;
                Objects.Remove(go);
                foreach (Component c in go._components)
                {
                    Forget(c);
                }
            }
        }

        private static void DestroyComponent(Component c, bool callbacks)
        {
            if (c is Transform)
            {
                Debug.LogError("Can't destroy Transform component of '" + c.name + "'. If you want to destroy the game object, please call 'Destroy' on the game object instead.");
                return;
            }
            c._destroying = true;
            if (callbacks)
            {
                Refresh(c);
                if (c._awakeState == Component.Awoken)
                {
                    Messages.Send(c, "OnDestroy");
                }
            }
            c._gameObject._components.Remove(c);
            Forget(c);
        }

        private static void Forget(Component c)
        {
            c._destroyed = true;
            Components.Remove(c);
            (c as MonoBehaviour)?.StopAllCoroutines();
        }
    }

    internal static class Messages
    {
        private const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        private static readonly Dictionary<(Type, string, int), MethodInfo> _cache = new Dictionary<(Type, string, int), MethodInfo>();

        internal static MethodInfo Find(Type type, string name, int parameters)
        {
            var key = (type, name, parameters);
            if (_cache.TryGetValue(key, out MethodInfo found))
            {
                return found;
            }
            for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                found = t.GetMethods(Flags).FirstOrDefault(m => m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length == parameters);
            }
            _cache[key] = found;
            return found;
        }

        internal static MethodInfo FindForCoroutine(Type type, string name)
        {
            MethodInfo method = Find(type, name, 0) ?? Find(type, name, 1);
            return method != null && typeof(IEnumerator).IsAssignableFrom(method.ReturnType) ? method : null;
        }

        internal static bool Send(Component c, string name)
        {
            MethodInfo method = c is MonoBehaviour ? Find(c.GetType(), name, 0) : null;
            if (method != null)
            {
                Call(c, method, null);
            }
            return method != null;
        }

        internal static bool Send(Component c, string name, object value)
        {
            MethodInfo method = c is MonoBehaviour ? Find(c.GetType(), name, 1) : null;
            if (method != null)
            {
                Call(c, method, new[] { value });
            }
            return method != null;
        }

        internal static bool SendAny(Component c, string name, object value)
        {
            MethodInfo one = Find(c.GetType(), name, 1);
            MethodInfo none = Find(c.GetType(), name, 0);
            if (one != null && (value != null || none == null))
            {
                Call(c, one, new[] { value });
                return true;
            }
            if (none != null)
            {
                Call(c, none, null);
                return true;
            }
            return false;
        }

        private static void Call(Component c, MethodInfo method, object[] args)
        {
            if (Invoke(method, c, args) is IEnumerator routine && c is MonoBehaviour behaviour)
            {
                Coroutines.Start(behaviour, routine);
            }
        }

        internal static object Invoke(MethodInfo method, object target, object[] args)
        {
            try
            {
                return method.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
            catch (ArgumentException e)
            {
                Debug.LogError("Failed to call function " + method.Name + " of class " + method.DeclaringType?.Name + ": " + e.Message);
            }
            return null;
        }
    }

    internal static class Coroutines
    {
        internal static readonly List<Coroutine> All = new List<Coroutine>();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null)
            {
                return null;
            }
            if (!owner._gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine(owner, routine);
            owner._coroutines.Add(co);
            All.Add(co);
            Step(co);
            return co;
        }

        internal static void Stop(Coroutine co)
        {
            co._done = true;
            All.Remove(co);
            co._owner._coroutines.Remove(co);
        }

        private static void Step(Coroutine co)
        {
            while (!co._done)
            {
                IEnumerator current = co._stack.Peek();
                bool moved;
                try
                {
                    moved = current.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Finish(co);
                    return;
                }
                if (co._done)
                {
                    return;
                }
                if (!moved)
                {
                    co._stack.Pop();
                    if (co._stack.Count == 0)
                    {
                        Finish(co);
                        return;
                    }
                    continue;
                }
                object yielded = current.Current;
                if (yielded is IEnumerator nested)
                {
                    co._stack.Push(nested);
                    continue;
                }
                if (yielded is Coroutine child)
                {
                    if (child._done)
                    {
                        continue;
                    }
                    child._parents.Add(co);
                }
                co._version++;
                co._waitingFor = yielded;
                co._waitFrame = Time.frameCount;
                return;
            }
        }

        private static void Finish(Coroutine co)
        {
            Stop(co);
            foreach (Coroutine parent in co._parents)
            {
                if (!parent._done && parent._waitingFor == co)
                {
                    parent._waitingFor = null;
                    Step(parent);
                }
            }
        }

        internal static void ResumeFrame() => Resume(IsFrameReady);

        internal static void ResumeEndOfFrame() => Resume(co => co._waitingFor is WaitForEndOfFrame);

        private static bool IsFrameReady(Coroutine co)
        {
            if (co._waitFrame >= Time.frameCount)
            {
                return false;
            }
            switch (co._waitingFor)
            {
                case WaitForEndOfFrame _:
                case Coroutine _:
                    return false;
                case WWW www:
                    return www.isDone;
                case AsyncOperation operation:
                    return operation.isDone;
                default:
                    return true;
            }
        }

        private static void Resume(Func<Coroutine, bool> ready)
        {
            foreach ((Coroutine co, int version) in All.Select(c => (c, c._version)).ToArray())
            {
                if (co._done || co._version != version)
                {
                    continue;
                }
                if (!co._owner._gameObject.activeInHierarchy)
                {
                    Stop(co);
                    continue;
                }
                if (ready(co))
                {
                    Step(co);
                }
            }
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
    }

    public static class Time
    {
        /// <summary>
        /// Each frame advances unscaled time by exactly this step, whatever the wall clock does,
        /// and realtimeSinceStartup counts the same steps; in Unity both follow real elapsed time.
        /// Example: after 60 frames at timeScale 0.5, time is 0.5 and realtimeSinceStartup is 1.
        /// </summary>
        private const double Step = 1.0 / 60.0;
        private static double _time;
        private static double _unscaledTime;

        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float timeScale { get; set; } = 1f;
        public static float time => (float)_time;
        public static float realtimeSinceStartup => (float)_unscaledTime;
        public static int frameCount { get; private set; }

        internal static void Advance()
        {
            unscaledDeltaTime = (float)Step;
            deltaTime = (float)(Step * timeScale);
            _time += Step * timeScale;
            _unscaledTime += Step;
            frameCount++;
        }

        internal static void ResetState()
        {
            _time = 0.0;
            _unscaledTime = 0.0;
            deltaTime = 0f;
            unscaledDeltaTime = 0f;
            timeScale = 1f;
            frameCount = 0;
        }
    }

    public enum TouchPhase
    {
        Began = 0,
        Moved = 1,
        Stationary = 2,
        Ended = 3,
        Canceled = 4
    }

    public enum KeyCode
    {
        Escape = 27
    }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        private sealed class Pending
        {
            public Vector2 Position;
            public bool Began;
        }

        private static readonly List<Pending> _pending = new List<Pending>();
        private static readonly HashSet<KeyCode> _pendingKeys = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> _keys = new HashSet<KeyCode>();
        private static Touch[] _touches = new Touch[0];

        public static int touchCount => _touches.Length;
        public static Touch GetTouch(int index) => _touches[index];
        public static bool GetKeyDown(KeyCode key) => _keys.Contains(key);

        internal static void Queue(Vector2 position)
        {
            _pending.Add(new Pending { Position = position });
        }

        internal static void QueueKey(KeyCode key) => _pendingKeys.Add(key);

        /// <summary>
        /// A queued touch lasts exactly two frames at the same spot, Began then Ended, never Moved
        /// or Stationary, and a queued key reads as down for just the next frame; in Unity both
        /// follow the device.
        /// </summary>
        internal static void BeginFrame()
        {
            List<Touch> touches = new List<Touch>();
            foreach (Pending p in _pending.ToArray())
            {
                touches.Add(new Touch { position = p.Position, phase = p.Began ? TouchPhase.Ended : TouchPhase.Began });
                if (p.Began)
                {
                    _pending.Remove(p);
                }
                p.Began = true;
            }
            _touches = touches.ToArray();
            _keys.Clear();
            _keys.UnionWith(_pendingKeys);
            _pendingKeys.Clear();
        }

        internal static void ResetState()
        {
            _pending.Clear();
            _pendingKeys.Clear();
            _keys.Clear();
            _touches = new Touch[0];
        }
    }

    public class TextAsset : Object
    {
        private readonly byte[] _bytes;

        internal TextAsset(byte[] bytes)
        {
            _bytes = bytes;
        }

        public string text
        {
            get
            {
                using (StreamReader reader = new StreamReader(new MemoryStream(_bytes), Encoding.UTF8, true))
                {
                    return reader.ReadToEnd();
                }
            }
        }

        public override string ToString() => text;
    }

    public static partial class Resources
    {
        private static readonly Dictionary<string, Func<GameObject>> _prefabs = new Dictionary<string, Func<GameObject>>();
        private static readonly Dictionary<string, GameObject> _assets = new Dictionary<string, GameObject>();

        public static string folder = Path.Combine(AppContext.BaseDirectory, "Resources");

        public static void Register(string path, Func<GameObject> build)
        {
            _prefabs[path] = build;
            _assets.Remove(path);
        }

        public static Object Load(string path) => Load(path, typeof(Object));

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

        /// <summary>
        /// Prefabs come only from registered builders and text only from a .txt file under folder;
        /// Unity also loads text assets from other extensions such as .json and .bytes.
        /// </summary>
        public static Object Load(string path, Type systemTypeInstance)
        {
            if (systemTypeInstance.IsAssignableFrom(typeof(GameObject)) && _prefabs.ContainsKey(path))
            {
                if (!_assets.TryGetValue(path, out GameObject asset))
                {
                    // The asset holds just a name and its path; the registered builder runs only
                    // in BuildPrefab, not here, whereas a Unity prefab asset carries its whole
                    // hierarchy.
                    asset = new GameObject(path.Substring(path.LastIndexOf('/') + 1), false) { _prefabPath = path };
                    _assets[path] = asset;
                }
                return asset;
            }
            if (systemTypeInstance.IsAssignableFrom(typeof(TextAsset)))
            {
                string file = Path.Combine(folder, path + ".txt");
                if (File.Exists(file))
                {
                    return new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileName(path) };
                }
            }
            return null;
        }

        internal static GameObject BuildPrefab(GameObject asset)
        {
            return Engine.Build(() =>
            {
                GameObject root = _prefabs[asset._prefabPath]();
                root.name = asset.name + "(Clone)";
                return root;
            });
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal Scene(string name)
        {
            this.name = name;
        }

        public string name { get; }
    }

    public static partial class SceneManager
    {
        private static readonly Dictionary<string, Action> _builders = new Dictionary<string, Action>();
        private static readonly List<(string Name, AsyncOperation Operation)> _pending = new List<(string, AsyncOperation)>();
        private static Scene _active;

        public static void Register(string name, Action build)
        {
            _builders[name] = build;
        }

        /// <summary>
        /// Before any load this gives a default scene whose name is null; in Unity some scene is
        /// always active.
        /// </summary>
        public static Scene GetActiveScene() => _active;

        public static void LoadScene(string sceneName) => LoadSceneAsync(sceneName);

        /// <summary>
        /// Every load, async or not, finishes whole at the start of the next frame, and the
        /// operation has no progress or delayed activation; Unity's asynchronous loads can take
        /// several frames.
        /// </summary>
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            if (sceneName == null || !_builders.ContainsKey(sceneName))
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
                return null;
            }
            AsyncOperation operation = new AsyncOperation();
            _pending.Add((sceneName, operation));
            return operation;
        }

        internal static void ProcessPending()
        {
            while (_pending.Count > 0)
            {
                (string name, AsyncOperation operation) = _pending[0];
                _pending.RemoveAt(0);
                foreach (GameObject go in World.Objects.ToArray())
                {
                    if (go._transform._parent == null && !go._keepOnLoad)
                    {
                        World.DestroyNow(go, true);
                    }
                }
                Engine.Build(() =>
                {
                    _builders[name]();
                    return 0;
                });
                _active = new Scene(name);
                operation.isDone = true;
            }
        }

        internal static void ResetState()
        {
            _pending.Clear();
            _active = default;
        }
    }

    /// <summary>
    /// The frame runs as a task on this scheduler, so work that game code chains with ContinueWith
    /// runs on the frame's thread at the start of the next frame instead of on another thread.
    /// </summary>
    internal sealed class FrameScheduler : TaskScheduler
    {
        internal static readonly FrameScheduler Instance = new FrameScheduler();
        private readonly List<Task> _queued = new List<Task>();

        internal void Run(Action frame)
        {
            // Made without a captured execution context, so what a frame sets on the thread (the
            // culture from Thread.CurrentThread.CurrentCulture) lasts into later frames, as on
            // Unity's main thread.
            Task task;
            using (System.Threading.ExecutionContext.SuppressFlow())
            {
                task = new Task(frame);
            }
            task.RunSynchronously(this);
            if (task.IsFaulted)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(task.Exception.InnerException).Throw();
            }
        }

        internal void RunQueued()
        {
            Task[] tasks;
            lock (_queued)
            {
                tasks = _queued.ToArray();
                _queued.Clear();
            }
            foreach (Task task in tasks)
            {
                TryExecuteTask(task);
            }
        }

        internal void Clear()
        {
            lock (_queued)
            {
                _queued.Clear();
            }
        }

        protected override void QueueTask(Task task)
        {
            lock (_queued)
            {
                _queued.Add(task);
            }
        }

        protected override bool TryExecuteTaskInline(Task task, bool taskWasPreviouslyQueued)
        {
            return !taskWasPreviouslyQueued && TryExecuteTask(task);
        }

        protected override IEnumerable<Task> GetScheduledTasks()
        {
            lock (_queued)
            {
                return _queued.ToArray();
            }
        }
    }
}
