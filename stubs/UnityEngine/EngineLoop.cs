// Stand-in for the game engine's player loop: not an engine class, but the driver that the host program
// and the tests call. Frames of 1/60 s with fixed steps, Start/Update/LateUpdate messages, coroutines,
// Invoke, animation events, end-of-frame destruction and scene loading by registered builders.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineLoop
    {
        /// <summary>
        /// Every frame lasts exactly this long, so Time.deltaTime, Time.time and the number of
        /// fixed steps per frame never follow the wall clock as they do in Unity; at the default
        /// fixedDeltaTime of 0.02 s, for example, frames one to three reach 0.0167, 0.0333 and 0.05
        /// s and run zero, one and one fixed step.
        /// </summary>
        public const float FrameTime = 1f / 60f;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<MonoBehaviour> startQueue = new List<MonoBehaviour>();
        static readonly List<Coroutine> routines = new List<Coroutine>();
        static readonly List<(MonoBehaviour owner, string method, float time)> invokes = new List<(MonoBehaviour, string, float)>();
        static readonly List<Object> destroyQueue = new List<Object>();
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static string pendingScene;
        internal static string activeScene = "";
        internal static bool building;
        internal static int frameCount;
        internal static int fixedStepCount;

        /// <summary>Every line printed by Debug.Log, Debug.LogError and Application.OpenURL.</summary>
        public static readonly List<string> Output = new List<string>();

        /// <summary>Exceptions thrown by scripts; the engine logs them and goes on.</summary>
        public static readonly List<Exception> Errors = new List<Exception>();

        /// <summary>Set false to keep printed lines off the console (they are still kept in Output).</summary>
        public static bool Echo = true;

        public static void RegisterScene(string name, Action builder) { builders[name] = builder; }

        /// <summary>Loads a scene now, as the first scene of a run.</summary>
        public static void LoadScene(string name)
        {
            pendingScene = name;
            LoadPendingScene();
        }

        /// <summary>Starts from nothing: every object gone, time at zero, no input.</summary>
        public static void Reset()
        {
            foreach (var go in objects.ToArray())
                if (!go.destroyed && go.transform.parent is null) DestroyTree(go, false);
            objects.Clear();
            startQueue.Clear();
            routines.Clear();
            invokes.Clear();
            destroyQueue.Clear();
            Output.Clear();
            Errors.Clear();
            pendingScene = null;
            activeScene = "";
            frameCount = 0;
            fixedStepCount = 0;
            Time.ResetClock();
            Input.Clear();
            Physics2D.ResetState();
            UnityEngine.Advertisements.Advertisement.Reset();
            Random.InitState(0);
        }

        public static void Run(float seconds)
        {
            int frames = Mathf.RoundToInt(seconds / FrameTime);
            for (int i = 0; i < frames; i++) Frame();
        }

        public static void Frame()
        {
            frameCount++;
            Time.BeginFrame(FrameTime);
            RunStarts();
            while (Time.fixedTime + Time.fixedDeltaTime <= Time.time + 1e-5f)
            {
                fixedStepCount++;
                Time.BeginFixedStep();
                RunStarts();
                Broadcast("FixedUpdate");
                Physics2D.Step(Time.fixedDeltaTime);
                ResumeRoutines(true);
                Time.EndFixedStep();
            }
            RunStarts();
            Broadcast("Update");
            ResumeRoutines(false);
            RunInvokes();
            foreach (var animator in Live<Animator>()) animator.Tick(Time.deltaTime);
            Broadcast("LateUpdate");
            Input.AdvancePhases();
            ProcessDestroyQueue();
            if (pendingScene != null) LoadPendingScene();
        }

        internal static void RequestScene(string name) { pendingScene = name; }

        static void LoadPendingScene()
        {
            string name = pendingScene;
            pendingScene = null;
            if (!builders.TryGetValue(name, out var builder))
                throw new ArgumentException("No scene is registered as '" + name + "'");
            foreach (var go in objects.ToArray())
                if (!go.destroyed && go.transform.parent is null && !go.dontDestroy) DestroyTree(go, true);
            objects.RemoveAll(o => o.destroyed);
            startQueue.RemoveAll(mb => mb.destroyed);
            Physics2D.ResetContacts();
            activeScene = name;
            int first = objects.Count;
            building = true;
            try { builder(); }
            finally { building = false; }
            foreach (var go in objects.GetRange(first, objects.Count - first))
            {
                if (!go.activeInHierarchy) continue;
                foreach (var c in go.components.ToArray()) Wake(c);
            }
        }

        /// <summary>Names the file PlayerPrefs is read from now and written to on Save.</summary>
        public static void UsePrefsFile(string path) { PlayerPrefs.Open(path); }

        /// <summary>A finger on the screen, as the device would report it this frame.</summary>
        public static void Touch(TouchPhase phase, Vector2 position) { Input.SetTouch(phase, position); }

        internal static void Print(string line)
        {
            Output.Add(line);
            if (Echo) Console.WriteLine(line);
        }

        #region messages

        static MethodInfo FindMethod(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out var found)) return found;
            for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == name && m.GetParameters().Length <= 1) { found = m; break; }
                }
                if (found != null) break;
            }
            methods[(type, name)] = found;
            return found;
        }

        internal static bool Has(MonoBehaviour mb, string name) { return FindMethod(mb.GetType(), name) != null; }

        internal static object Call(MonoBehaviour mb, string name, object arg = null)
        {
            var m = FindMethod(mb.GetType(), name);
            if (m == null) return null;
            try
            {
                return m.Invoke(mb, m.GetParameters().Length == 0 ? null : new[] { arg });
            }
            catch (TargetInvocationException e)
            {
                Report(e.InnerException);
                return null;
            }
        }

        internal static void Report(Exception e)
        {
            Errors.Add(e);
            Print("Exception: " + e);
        }

        /// <summary>Components of that type on active objects, in the order the objects were made.</summary>
        internal static List<T> Live<T>() where T : Component
        {
            var list = new List<T>();
            foreach (var go in objects.ToArray())
            {
                if (!go.activeInHierarchy) continue;
                foreach (var c in go.components)
                    if (c is T t && !c.destroyed) list.Add(t);
            }
            return list;
        }

        static void Broadcast(string message)
        {
            foreach (var mb in Live<MonoBehaviour>())
            {
                if (mb.destroyed || !mb.started || !mb.enabled || !mb.gameObject.activeInHierarchy) continue;
                Call(mb, message);
            }
        }

        internal static void Wake(Component c)
        {
            if (!(c is MonoBehaviour mb) || mb.destroyed) return;
            if (!mb.awoken)
            {
                mb.awoken = true;
                Call(mb, "Awake");
                if (mb.destroyed) return;
                startQueue.Add(mb);
            }
            if (mb.enabled && mb.gameObject.activeInHierarchy) Call(mb, "OnEnable");
        }

        internal static void ActivationChanged(GameObject go, bool nowActive)
        {
            var changed = new List<GameObject>();
            Gather(go, changed);
            foreach (var g in changed)
            {
                foreach (var c in g.components.ToArray())
                {
                    if (nowActive)
                    {
                        if (!building) Wake(c);
                    }
                    else if (c is MonoBehaviour mb && mb.awoken)
                    {
                        if (mb.enabled) Call(mb, "OnDisable");
                        StopCoroutines(mb);
                    }
                }
            }
        }

        static void Gather(GameObject go, List<GameObject> into)
        {
            into.Add(go);
            foreach (var child in go.transform.children.ToArray())
                if (child.gameObject.activeSelf) Gather(child.gameObject, into);
        }

        static void RunStarts()
        {
            while (true)
            {
                var ready = startQueue.FindAll(mb => !mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy);
                if (ready.Count == 0) return;
                foreach (var mb in ready)
                {
                    startQueue.Remove(mb);
                    if (mb.started || mb.destroyed) continue;
                    mb.started = true;
                    var result = Call(mb, "Start");
                    if (result is IEnumerator e) StartCoroutine(mb, e);
                }
            }
        }

        #endregion

        #region coroutines and invokes

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine(owner, routine);
            if (!owner.gameObject.activeInHierarchy)
            {
                Print("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                co.done = true;
                return co;
            }
            routines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (var co in routines)
                if (co.owner == owner && co.root == routine) co.done = true;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (var co in routines)
                if (ReferenceEquals(co.owner, owner)) co.done = true;
        }

        static void Advance(Coroutine co)
        {
            while (!co.done)
            {
                var top = co.stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Report(e); co.done = true; return; }
                if (!moved)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) co.done = true;
                    continue;
                }
                var current = top.Current;
                co.wait = current;
                co.resumeFrame = frameCount + 1;
                co.fixedStamp = fixedStepCount;
                if (current is IEnumerator nested && !(current is CustomYieldInstruction))
                {
                    co.stack.Push(nested);
                    continue;
                }
                if (current is WaitForSeconds w) co.waitUntil = Time.time + w.seconds;
                return;
            }
        }

        static bool Ready(Coroutine co, bool fixedPhase)
        {
            switch (co.wait)
            {
                case WaitForFixedUpdate _:
                    return fixedPhase && fixedStepCount > co.fixedStamp;
                case Coroutine other:
                    return !fixedPhase && other.done;
                case CustomYieldInstruction custom:
                    return !fixedPhase && frameCount >= co.resumeFrame && !custom.keepWaiting;
                case WaitForSeconds _:
                    return !fixedPhase && frameCount >= co.resumeFrame && Time.time >= co.waitUntil - 1e-5f;
                default:
                    return !fixedPhase && frameCount >= co.resumeFrame;
            }
        }

        static void ResumeRoutines(bool fixedPhase)
        {
            foreach (var co in routines.ToArray())
            {
                if (co.done) continue;
                if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) { co.done = true; continue; }
                if (Ready(co, fixedPhase)) Advance(co);
            }
            routines.RemoveAll(co => co.done);
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float delay)
        {
            invokes.Add((owner, method, Time.time + delay));
        }

        static void RunInvokes()
        {
            foreach (var inv in invokes.ToArray())
            {
                if (inv.owner.destroyed) { invokes.Remove(inv); continue; }
                if (Time.time + 1e-5f < inv.time) continue;
                invokes.Remove(inv);
                Call(inv.owner, inv.method);
            }
        }

        #endregion

        #region destruction

        internal static void QueueDestroy(Object obj)
        {
            if (!(obj is null) && !destroyQueue.Contains(obj)) destroyQueue.Add(obj);
        }

        /// <summary>
        /// Destruction here sends at most OnDisable and never an OnDestroy message, unlike Unity,
        /// which calls OnDestroy on scripts of objects that had been active.
        /// </summary>
        internal static void DestroyNow(Object obj)
        {
            if (obj is null || obj.destroyed) return;
            if (obj is GameObject go) DestroyTree(go, true);
            else if (obj is Component c)
            {
                if (c is MonoBehaviour mb && mb.awoken && mb.enabled && c.gameObject.activeInHierarchy) Call(mb, "OnDisable");
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        static void ProcessDestroyQueue()
        {
            var queue = destroyQueue.ToArray();
            destroyQueue.Clear();
            foreach (var obj in queue) DestroyNow(obj);
            objects.RemoveAll(o => o.destroyed);
        }

        static void DestroyTree(GameObject go, bool sendMessages)
        {
            if (go.destroyed) return;
            if (sendMessages && go.activeInHierarchy)
            {
                var all = new List<GameObject>();
                Gather(go, all);
                foreach (var g in all)
                    foreach (var c in g.components.ToArray())
                        if (c is MonoBehaviour mb && mb.awoken && mb.enabled) Call(mb, "OnDisable");
            }
            go.transform.Detach();
            MarkDestroyed(go);
        }

        static void MarkDestroyed(GameObject go)
        {
            go.destroyed = true;
            foreach (var c in go.components)
            {
                c.destroyed = true;
                if (c is MonoBehaviour mb) StopCoroutines(mb);
            }
            foreach (var child in go.transform.children.ToArray()) MarkDestroyed(child.gameObject);
        }

        #endregion
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator root;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        internal object wait;
        internal int resumeFrame;
        internal int fixedStamp;
        internal float waitUntil;

        internal Coroutine(MonoBehaviour owner, IEnumerator root)
        {
            this.owner = owner;
            this.root = root;
            stack.Push(root);
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }

    public static class Time
    {
        static float frameTime;
        static bool inFixedStep;
        public static float timeScale = 1f;
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float fixedDeltaTime = 0.02f;
        public static float fixedTime { get; private set; }
        /// <summary>
        /// This grows by the fixed 1/60 s frame length on each Frame, unlike Unity, where it
        /// follows real elapsed time.
        /// </summary>
        public static float realtimeSinceStartup { get; private set; }
        public static float time { get { return inFixedStep ? fixedTime : frameTime; } }
        public static int frameCount { get { return EngineLoop.frameCount; } }

        internal static void ResetClock()
        {
            frameTime = 0;
            fixedTime = 0;
            realtimeSinceStartup = 0;
            deltaTime = 0;
            timeScale = 1f;
            inFixedStep = false;
        }

        internal static void BeginFrame(float dt)
        {
            unscaledDeltaTime = dt;
            realtimeSinceStartup += dt;
            deltaTime = dt * timeScale;
            frameTime += deltaTime;
        }

        internal static void BeginFixedStep()
        {
            fixedTime += fixedDeltaTime;
            inFixedStep = true;
            deltaTime = fixedDeltaTime;
        }

        internal static void EndFixedStep()
        {
            inFixedStep = false;
            deltaTime = unscaledDeltaTime * timeScale;
        }
    }
}
