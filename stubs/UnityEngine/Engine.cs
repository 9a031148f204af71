// Stand-in for the Unity engine's player loop: it holds the scene's objects, sends the script
// messages (Awake, OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy) in Unity's order,
// runs coroutines, Invoke timers and destroys, loads scenes from the table the Player registers,
// and pumps the main thread's SynchronizationContext so `await` comes back to the main thread.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>
        /// Every frame advances game time by this fixed 1/30 s, whereas Unity measures each frame's
        /// real duration; the real time between frames here is only FrameSleepMs plus the frame's
        /// own work.
        /// </summary>
        public const float FrameTime = 1f / 30f;
        internal const BindingFlags AnyInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        static readonly List<GameObject> _roots = new List<GameObject>();
        static readonly List<Coroutine> _coroutines = new List<Coroutine>();
        static readonly List<Timer> _timers = new List<Timer>();
        static readonly List<Object> _destroyQueue = new List<Object>();
        static readonly List<Action> _frameHooks = new List<Action>();
        static readonly Dictionary<(Type, string), MethodInfo> _methods = new Dictionary<(Type, string), MethodInfo>();
        static MainThreadContext _context;
        static Thread _mainThread;
        static int _suspend;

        /// <summary>Real milliseconds each frame sleeps, so pool threads and the native side keep up.</summary>
        public static int FrameSleepMs = 1;
        /// <summary>Set when the application asked to quit.</summary>
        public static bool QuitRequested { get; internal set; }
        /// <summary>Scene name to a builder that creates its root objects.</summary>
        public static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();

        class Timer
        {
            public float At;
            public Action Action;
            public Object Owner;
            public string Name;
        }

        /// <summary>Starts (or restarts) the engine on the calling thread, which becomes the main thread.</summary>
        /// <summary>Counts Init calls, so services that hook the frame loop know to hook it again.</summary>
        public static int Generation { get; private set; }

        public static void Init()
        {
            Generation++;
            foreach (var go in _roots.ToList()) DestroyNow(go);
            _roots.Clear(); _coroutines.Clear(); _timers.Clear(); _destroyQueue.Clear(); _frameHooks.Clear();
            Time.Reset();
            Input.Reset();
            Physics2D.Reset();
            QuitRequested = false;
            SceneManager.Reset();
            _mainThread = Thread.CurrentThread;
            _context = new MainThreadContext();
            SynchronizationContext.SetSynchronizationContext(_context);
        }

        public static bool IsMainThread => Thread.CurrentThread == _mainThread;

        static readonly List<Func<bool>> _busy = new List<Func<bool>>();

        /// <summary>
        /// Outside work the scripts started (the native side, file reads) that answers within a frame
        /// on a device: each frame first waits (up to a few seconds) until none of these is busy, so
        /// a run's frames do not outpace it.
        /// </summary>
        public static void WaitForEachFrame(Func<bool> busy) { lock (_busy) _busy.Add(busy); }

        static void WaitForOutsideWork()
        {
            Func<bool>[] busy;
            lock (_busy) busy = _busy.ToArray();
            SpinWait.SpinUntil(() => !busy.Any(b => b()), 5000);
        }

        /// <summary>Runs on the main thread once every frame, after the scripts' Update (tweens, UI).</summary>
        public static void AddFrameHook(Action hook) => _frameHooks.Add(hook);

        // ---------------------------------------------------------------- frames

        public static void Frame()
        {
            WaitForOutsideWork();
            Time.BeginFrame();
            SceneManager.ProcessLoads();
            _context.Pump();
            CallStarts();
            // Physics steps once per frame here, before Update, and no FixedUpdate message is ever
            // sent, whereas Unity steps physics zero or more times a frame at its fixed timestep
            // and calls FixedUpdate before each step.
            Physics2D.Step();
            ForEachBehaviour("Update");
            RunCoroutines();
            RunTimers();
            foreach (var hook in _frameHooks.ToList()) Guard(hook);
            ForEachBehaviour("LateUpdate");
            RunCoroutines(endOfFrame: true);
            FlushDestroys();
            _context.Pump();
            Input.EndFrame();
            if (FrameSleepMs > 0) Thread.Sleep(FrameSleepMs);
        }

        public static void RunFrames(int n)
        {
            for (int i = 0; i < n && !QuitRequested; i++) Frame();
        }

        public static void RunSeconds(float seconds) => RunFrames(Mathf.CeilToInt(seconds / FrameTime));

        /// <summary>Runs frames until the condition holds or maxFrames pass; returns the condition.</summary>
        public static bool RunUntil(Func<bool> condition, int maxFrames = 3000)
        {
            for (int i = 0; i < maxFrames && !condition(); i++) Frame();
            return condition();
        }

        static void CallStarts()
        {
            foreach (var b in AllBehaviours().ToList())
            {
                if (b._started || !b._awoken || !b.enabled || b._destroyed || !b.gameObject.activeInHierarchy) continue;
                b._started = true;
                Send(b, "Start");
            }
        }

        static void ForEachBehaviour(string message)
        {
            foreach (var b in AllBehaviours().ToList())
                if (b._started && b.enabled && !b._destroyed && b.gameObject.activeInHierarchy)
                    Send(b, message);
        }

        internal static IEnumerable<Behaviour> AllBehaviours()
        {
            foreach (var go in AllSceneObjects())
                foreach (var c in go._components)
                    if (c is Behaviour b) yield return b;
        }

        // ---------------------------------------------------------------- scene objects

        internal static void AddRoot(GameObject go) { if (!_roots.Contains(go)) _roots.Add(go); }
        internal static void RemoveRoot(GameObject go) => _roots.Remove(go);
        internal static IReadOnlyList<GameObject> Roots => _roots;

        /// <summary>Every object of the loaded scenes, parents before children.</summary>
        public static IEnumerable<GameObject> AllSceneObjects()
        {
            var stack = new Stack<Transform>();
            foreach (var r in _roots.ToList().AsEnumerable().Reverse()) if (!r._isAsset) stack.Push(r.transform);
            while (stack.Count > 0)
            {
                var t = stack.Pop();
                if (t._destroyed) continue;
                yield return t.gameObject;
                for (int i = t._children.Count - 1; i >= 0; i--) stack.Push(t._children[i]);
            }
        }

        /// <summary>Builds objects without sending messages; Resume sends Awake/OnEnable to what was built.</summary>
        public static void Suspend() => _suspend++;
        public static void Resume()
        {
            if (--_suspend > 0) return;
            foreach (var go in AllSceneObjects().ToList()) AwakeObject(go);
        }

        /// <summary>For the Player's scene table: adds a component, lets the table set its inspector
        /// values, then gives the fields it left unset blank stand-ins.</summary>
        public static T AddComponent<T>(GameObject go, Action<T> configure = null) where T : Component
            => (T)AddComponent(go, typeof(T), true, c => configure?.Invoke((T)c));

        /// <summary>For the Player's scene table: a prefab, which is in no scene until instantiated; like
        /// any blank stand-in it gets the components the scripts ask it for.</summary>
        public static GameObject Prefab(string name) => new GameObject(name, true) { _blank = true };

        internal static void ResumeFor(GameObject root)
        {
            if (--_suspend == 0) EnteredScene(root);
        }

        internal static Component AddComponent(GameObject go, Type type, bool fill, Action<Component> configure = null)
        {
            if (type == typeof(Transform) || type == typeof(RectTransform)) return go.transform;
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (go.GetComponent(req.m_Type0) == null && !req.m_Type0.IsAbstract) AddComponent(go, req.m_Type0, fill);
            var c = (Component)Activator.CreateInstance(type, true);
            c._gameObject = go;
            go._components.Add(c);
            configure?.Invoke(c);
            if (fill) Inspector.FillBlanks(c);
            if (c is Behaviour b && _suspend == 0 && go.InScene && go.activeInHierarchy) AwakeBehaviour(b);
            return c;
        }

        static void AwakeObject(GameObject go)
        {
            if (!go.InScene || !go.activeInHierarchy) return;
            foreach (var c in go._components.ToList())
                if (c is Behaviour b) AwakeBehaviour(b);
        }

        static void AwakeBehaviour(Behaviour b)
        {
            if (b._destroyed) return;
            if (!b._awoken)
            {
                b._awoken = true;
                Send(b, "Awake");
            }
            if (b.enabled && !b._destroyed && b.gameObject.activeInHierarchy) Send(b, "OnEnable");
        }

        /// <summary>Sends Awake/OnEnable to a subtree that entered the scene (an Instantiate's clone).</summary>
        internal static void EnteredScene(GameObject go)
        {
            if (_suspend > 0) return;
            foreach (var g in Subtree(go)) AwakeObject(g);
        }

        internal static void ActivationChanged(GameObject go, bool active)
        {
            if (!go.InScene || _suspend > 0) return;
            foreach (var g in Subtree(go))
            {
                if (active)
                {
                    if (g.activeInHierarchy) AwakeObject(g);
                }
                else if (g._activeSelf || g == go)
                {
                    foreach (var c in g._components.ToList())
                        if (c is Behaviour b && b._awoken && b.enabled) Send(b, "OnDisable");
                    StopCoroutinesOf(g);
                }
            }
        }

        static List<GameObject> Subtree(GameObject go)
        {
            var list = new List<GameObject>();
            void Walk(Transform t)
            {
                list.Add(t.gameObject);
                foreach (var c in t._children.ToList()) Walk(c);
            }
            Walk(go.transform);
            return list;
        }

        // ---------------------------------------------------------------- destroy

        internal static void QueueDestroy(Object obj)
        {
            if (!_destroyQueue.Contains(obj)) _destroyQueue.Add(obj);
        }

        static void FlushDestroys()
        {
            while (_destroyQueue.Count > 0)
            {
                var list = _destroyQueue.ToList();
                _destroyQueue.Clear();
                foreach (var o in list) DestroyNow(o);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj._destroyed) return;
            if (obj is GameObject go)
            {
                bool inScene = go.InScene && go.activeInHierarchy;
                foreach (var g in Subtree(go).AsEnumerable().Reverse())
                    foreach (var c in g._components.ToList()) DestroyComponent(c, inScene && g.activeInHierarchy);
                foreach (var g in Subtree(go)) g._destroyed = true;
                var t = go.transform;
                if (t._parent != null) t._parent._children.Remove(t);
                else _roots.Remove(go);
            }
            else if (obj is Component c)
            {
                if (c is Transform) { DestroyNow(c.gameObject); return; }
                DestroyComponent(c, c.gameObject.InScene && c.gameObject.activeInHierarchy);
                c.gameObject._components.Remove(c);
            }
            else obj._destroyed = true;
        }

        static void DestroyComponent(Component c, bool active)
        {
            if (c._destroyed) return;
            if (c is Behaviour b)
            {
                if (active && b._awoken && b.enabled) Send(b, "OnDisable");
                if (b._awoken) Send(b, "OnDestroy");
                StopCoroutines(b);
                CancelInvokes(b, null);
            }
            c._destroyed = true;
        }

        // ---------------------------------------------------------------- messages

        /// <summary>Calls the script's method of that name, if it has one; a script's exception is logged, as Unity does.</summary>
        public static object Send(Component target, string method, params object[] args)
        {
            MethodInfo m = FindMethod(target.GetType(), method, args.Length);
            if (m == null) return null;
            object result = null;
            Guard(() => result = m.Invoke(target, args));
            // An Awake that returns IEnumerator also runs as a coroutine here, whereas in Unity
            // only Start, not Awake, can be a coroutine.
            if (result is IEnumerator routine && target is MonoBehaviour mb && (method == "Start" || method == "Awake"))
                StartCoroutine(mb, routine);
            return result;
        }

        internal static MethodInfo FindMethod(Type type, string name, int argCount)
        {
            lock (_methods)
            {
                if (_methods.TryGetValue((type, name + argCount), out var m)) return m;
                for (Type t = type; t != null && m == null; t = t.BaseType)
                    m = t.GetMethods(AnyInstance | BindingFlags.DeclaredOnly)
                         .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == argCount);
                _methods[(type, name + argCount)] = m;
                return m;
            }
        }

        internal static void Guard(Action action)
        {
            try { action(); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            catch (Exception e) { Debug.LogException(e); }
        }

        // ---------------------------------------------------------------- coroutines

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine(owner, routine);
            _coroutines.Add(co);
            co.Step();
            if (co.Done) _coroutines.Remove(co);
            return co;
        }

        internal static void StopCoroutine(MonoBehaviour owner, Coroutine co) { if (co != null) { co.Done = true; _coroutines.Remove(co); } }
        internal static void StopCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (var co in _coroutines.Where(c => c.Owner == (object)owner && c.Starts(routine)).ToList()) StopCoroutine(owner, co);
        }
        internal static void StopCoroutines(Behaviour owner)
        {
            foreach (var co in _coroutines.Where(c => ReferenceEquals(c.Owner, owner)).ToList()) StopCoroutine(null, co);
        }
        static void StopCoroutinesOf(GameObject go)
        {
            foreach (var co in _coroutines.Where(c => ReferenceEquals(c.Owner.gameObject, go)).ToList()) StopCoroutine(null, co);
        }

        static void RunCoroutines(bool endOfFrame = false)
        {
            foreach (var co in _coroutines.ToList())
            {
                if (co.Done) continue;
                if (co.Owner._destroyed || !co.Owner.gameObject.activeInHierarchy) { co.Done = true; }
                else if (co.Ready(endOfFrame)) co.Step();
                if (co.Done) _coroutines.Remove(co);
            }
        }

        // ---------------------------------------------------------------- timers (Invoke, Destroy(obj, t))

        internal static void After(float seconds, Action action, Object owner = null, string name = null)
            => _timers.Add(new Timer { At = Time.time + Math.Max(seconds, 0), Action = action, Owner = owner, Name = name });

        static void RunTimers()
        {
            foreach (var t in _timers.Where(t => t.At <= Time.time).ToList())
            {
                if (!_timers.Remove(t)) continue;
                if (t.Owner is null || t.Owner != null) Guard(t.Action);
            }
        }

        internal static void CancelInvokes(Object owner, string name)
            => _timers.RemoveAll(t => ReferenceEquals(t.Owner, owner) && t.Name != null && (name == null || t.Name == name));

        internal static bool IsInvoking(Object owner, string name)
            => _timers.Any(t => ReferenceEquals(t.Owner, owner) && t.Name == name);

        // ---------------------------------------------------------------- main thread context

        sealed class MainThreadContext : SynchronizationContext
        {
            readonly Queue<(SendOrPostCallback, object)> _queue = new Queue<(SendOrPostCallback, object)>();

            public override void Post(SendOrPostCallback d, object state)
            {
                lock (_queue) _queue.Enqueue((d, state));
            }

            public override void Send(SendOrPostCallback d, object state)
            {
                if (IsMainThread) { d(state); return; }
                using var done = new ManualResetEventSlim();
                Post(s => { try { d(s); } finally { done.Set(); } }, state);
                done.Wait();
            }

            public override SynchronizationContext CreateCopy() => this;

            public void Pump()
            {
                while (true)
                {
                    (SendOrPostCallback, object) item;
                    lock (_queue)
                    {
                        if (_queue.Count == 0) return;
                        item = _queue.Dequeue();
                    }
                    Guard(() => item.Item1(item.Item2));
                }
            }
        }
    }
}
