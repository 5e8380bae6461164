// Stand-in of Unity's player loop: scenes, frames, messages, coroutines, deferred Destroy, Time and Input. The host drives it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class StandInPlayer
    {
        internal static List<GameObject> allObjects = new List<GameObject>();
        internal static List<(Object, float)> destroyQueue = new List<(Object, float)>();
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static readonly List<Component> toWake = new List<Component>();
        static bool building;
        static string pendingScene;
        internal static int frame;
        public static bool quitting { get; private set; }

        public static void RegisterScene(string name, Action builder) { builders[name] = builder; }
        public static void MakePrefab(GameObject go) { go.prefab = true; }
        internal static bool IsPrefab(GameObject go) { return go.transform.root.gameObject.prefab; }
        internal static IEnumerable<GameObject> SceneObjects() { return allObjects.Where(g => !g.destroyed && !IsPrefab(g)).ToList(); }

        // Loads a scene now (the host's first scene) or at the end of the frame (SceneManager.LoadScene).
        public static void LoadScene(string name) { pendingScene = name; LoadPending(); }
        internal static void RequestScene(string name) { pendingScene = name; }
        static void LoadPending()
        {
            if (pendingScene == null) return;
            string name = pendingScene; pendingScene = null;
            foreach (GameObject g in allObjects.Where(g => g.transform.parent == null && !g.keepOnLoad && !g.destroyed).ToList()) DestroyNow(g);
            // An unregistered scene throws after the old objects are already destroyed; Unity logs
            // an error and keeps the current scene.
            if (!builders.ContainsKey(name)) throw new ArgumentException("Scene '" + name + "' is not registered");
            SceneManager.active = new Scene { name = name };
            Time.timeSinceLevelLoad = 0;
            building = true;
            try { builders[name](); }
            finally { building = false; }
            foreach (Component c in toWake.ToList()) Wake(c);
            toWake.Clear();
        }

        // Runs one frame of dt seconds (unscaled).
        public static void Frame(float dt = 1f / 60f)
        {
            frame++;
            Time.unscaledDeltaTime = dt;
            Time.deltaTime = dt * Time.timeScale; Time.time += Time.deltaTime; Time.timeSinceLevelLoad += Time.deltaTime;
            Time.frameCount = frame;
            CallStarts();
            // Runs as many fixed steps as the time allows, with no Time.maximumDeltaTime cap as in
            // Unity.
            for (fixedTime += Time.deltaTime; fixedTime >= Time.fixedDeltaTime; fixedTime -= Time.fixedDeltaTime)
            {
                // Time.time keeps the frame's value during FixedUpdate, where Unity reports the
                // fixed-step time.
                float d = Time.deltaTime; Time.deltaTime = Time.fixedDeltaTime;
                Broadcast("FixedUpdate");
                Resume(c => c.wait is WaitForFixedUpdate);
                Time.deltaTime = d;
            }
            CallStarts();
            Broadcast("Update");
            Resume(c => c.Ready());
            Broadcast("LateUpdate");
            Resume(c => c.wait is WaitForEndOfFrame);
            foreach (var d in destroyQueue.Where(d => d.Item2 <= Time.time).ToList()) { destroyQueue.Remove(d); DestroyNow(d.Item1); }
            Input.EndFrame();
            LoadPending();
        }
        static float fixedTime;

        public static void Quit()
        {
            if (quitting) return;
            // Only sets the flag and broadcasts; Unity then shuts the player down, while here the
            // host must stop calling Frame.
            quitting = true;
            Broadcast("OnApplicationQuit");
        }

        static IEnumerable<Component> Live() { return SceneObjects().SelectMany(g => g.components).Where(c => !c.destroyed).ToList(); }
        static bool Runs(Component c) { return c.awoken && c.gameObject.activeInHierarchy && (!(c is Behaviour b) || b.enabled) && !c.destroyed; }
        static void CallStarts()
        {
            foreach (Component c in Live().Where(c => !c.started && Runs(c))) { c.started = true; Send(c, "Start", null); }
        }
        static void Broadcast(string message)
        {
            foreach (Component c in Live()) if (Runs(c) && (c.started || message == "OnApplicationQuit")) Send(c, message, null);
        }
        static void Resume(Func<Coroutine, bool> due)
        {
            foreach (Component c in Live())
                if (c is MonoBehaviour mb && mb.gameObject.activeInHierarchy)
                    foreach (Coroutine co in mb.coroutines.Where(co => !co.done && due(co)).ToList()) co.Step();
        }

        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo found)) return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1);
            return methods[(type, name)] = found;
        }
        // Calls a message by name (private too); an exception is logged and the loop goes on.
        internal static void Send(Component c, string name, object arg)
        {
            MethodInfo m = FindMethod(c.GetType(), name);
            if (m == null) return;
            try
            {
                object result = m.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { arg });
                if (result is IEnumerator e && c is MonoBehaviour mb) mb.StartCoroutine(e);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
        }

        internal static void Wake(Component c)
        {
            if (building) { toWake.Add(c); return; }
            if (c.awoken || c.destroyed || IsPrefab(c.gameObject) || !c.gameObject.activeInHierarchy) return;
            c.awoken = true;
            Send(c, "Awake", null);
            if (c is Behaviour b && b.enabled && !c.destroyed) Send(c, "OnEnable", null);
        }
        internal static void Added(GameObject root)
        {
            var all = root.GetComponentsInChildren<Transform>(true).Select(t => t.gameObject).ToList();
            allObjects.AddRange(all);
            foreach (Component c in all.SelectMany(g => g.components).ToList()) Wake(c);
        }
        internal static void ActivationChanged(GameObject go, bool active)
        {
            foreach (Component c in go.GetComponentsInChildren<Component>(true).ToList())
            {
                if (!c.gameObject.activeInHierarchy == active) continue;
                if (active && !c.awoken) Wake(c);
                else if (c is Behaviour b && b.enabled && c.awoken) Send(c, active ? "OnEnable" : "OnDisable", null);
                if (!active && c is MonoBehaviour mb) mb.StopAllCoroutines();
            }
        }
        internal static void DestroyNow(Object obj)
        {
            if (!obj) return;
            if (obj is GameObject go)
            {
                foreach (Transform child in go.transform.children.ToList()) DestroyNow(child.gameObject);
                foreach (Component c in go.components.Where(c => !(c is Transform)).ToList()) DestroyNow(c);
                go.transform.destroyed = true;
                go.transform.parentTransform?.children.Remove(go.transform);
                allObjects.Remove(go);
            }
            else if (obj is Component c)
            {
                // Destroying a Transform destroys its GameObject here; Unity refuses and logs an
                // error.
                if (c is Transform && !c.gameObject.destroyed) { DestroyNow(c.gameObject); return; }
                if (c is MonoBehaviour mb) mb.StopAllCoroutines();
                if (c.awoken && c.gameObject.activeInHierarchy && c is Behaviour b && b.enabled) Send(c, "OnDisable", null);
                if (c.awoken) Send(c, "OnDestroy", null);
                if (!(c is Transform)) c.gameObject.components.Remove(c);
            }
            obj.destroyed = true;
        }

        // Instantiate: references to objects inside the copied hierarchy are pointed at their copies.
        internal static void RemapFields(object target, Dictionary<object, object> map)
        {
            for (Type t = target.GetType(); t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(Transform) && t != null && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.FieldType.IsPrimitive && f.FieldType != typeof(string)) f.SetValue(target, Remap(f.GetValue(target), map));
        }
        static object Remap(object value, Dictionary<object, object> map)
        {
            if (value == null) return null;
            if (map.TryGetValue(value, out object mapped)) return mapped;
            if (value is Array a)
            {
                Array copy = (Array)a.Clone();
                for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map), i);
                return copy;
            }
            if (value is UnityEventBase ev) return ev.CopyWith(o => (Object)Remap(o, map));
            return value;
        }
    }

    public class Coroutine : YieldInstruction
    {
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        readonly MonoBehaviour owner;
        readonly IEnumerator routine;
        internal readonly string methodName;
        internal object wait;
        internal bool done;
        int readyFrame; float readyTime;
        internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName) { this.owner = owner; this.routine = routine; this.methodName = methodName; stack.Push(routine); }
        internal bool Runs(IEnumerator e) { return routine == e; }
        internal void Stop() { done = true; owner.coroutines.Remove(this); }
        internal bool Ready()
        {
            switch (wait)
            {
                case WaitForSeconds s: return Time.time >= readyTime;
                case Coroutine c: return c.done;
                case AsyncOperation op: return op.isDone;
                case WaitForEndOfFrame _: case WaitForFixedUpdate _: return false;
                default: return StandInPlayer.frame >= readyFrame;
            }
        }
        internal void Step()
        {
            while (!done)
            {
                bool moved;
                try { moved = stack.Peek().MoveNext(); }
                catch (Exception e) { Debug.LogException(e); Stop(); return; }
                if (!moved) { stack.Pop(); if (stack.Count == 0) { Stop(); return; } continue; }
                wait = stack.Peek().Current;
                if (wait is IEnumerator nested) { stack.Push(nested); continue; }
                if (wait is WaitForSeconds s) readyTime = Time.time + s.seconds;
                readyFrame = StandInPlayer.frame + 1;
                if (Ready() && (wait is AsyncOperation || wait is Coroutine)) continue;
                return;
            }
        }
    }
    public class YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction { internal float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }
    public class AsyncOperation : YieldInstruction
    {
        /// <summary>
        /// Always done here, so yielding one never waits, unlike Unity's asynchronous loads.
        /// </summary>
        public virtual bool isDone { get { return true; } }
        public virtual float progress { get { return isDone ? 1f : 0f; } }
    }

    public static class Time
    {
        public static float time, deltaTime, unscaledDeltaTime, timeSinceLevelLoad, timeScale = 1f, fixedDeltaTime = 0.02f;
        public static int frameCount;
        static readonly System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
        public static float realtimeSinceStartup { get { return (float)clock.Elapsed.TotalSeconds; } }
    }

    // Keys by Unity's names ("space", "left", "a"); the host holds and releases them.
    public static class Input
    {
        static readonly HashSet<string> held = new HashSet<string>(), down = new HashSet<string>(), up = new HashSet<string>();
        public static Vector3 mousePosition { get; set; }
        public static bool anyKey { get { return held.Count > 0; } }
        /// <summary>
        /// An unknown key name gives false here; Unity throws an ArgumentException.
        /// </summary>
        public static bool GetKey(string name) { return held.Contains(name); }
        public static bool GetKeyDown(string name) { return down.Contains(name); }
        public static bool GetKeyUp(string name) { return up.Contains(name); }
        public static void Hold(string name) { if (held.Add(name)) down.Add(name); }
        public static void Release(string name) { if (held.Remove(name)) up.Add(name); }
        internal static void EndFrame() { down.Clear(); up.Clear(); }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
        public static void LogException(Exception exception) { Console.WriteLine("Exception: " + exception); }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed size here; Unity reports the real screen or window.
        /// </summary>
        public static int width { get { return 1280; } }
        public static int height { get { return 720; } }
    }
    public static class Cursor { public static bool visible { get; set; } = true; }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene { public string name { get; internal set; } }
    public static class SceneManager
    {
        internal static Scene active;
        public static Scene GetActiveScene() { return active; }
        public static void LoadScene(string sceneName) { StandInPlayer.RequestScene(sceneName); }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    // Persistent calls (target, method, optional Object argument) as a scene wires them, plus runtime listeners.
    public abstract class UnityEventBase
    {
        internal List<(Object target, string method, Object argument)> calls = new List<(Object, string, Object)>();
        public void AddPersistentCall(Object target, string method, Object argument = null) { calls.Add((target, method, argument)); }
        internal UnityEventBase CopyWith(Func<Object, Object> remap)
        {
            var copy = (UnityEventBase)MemberwiseClone();
            copy.calls = calls.Select(c => (remap(c.target), c.method, remap(c.argument))).ToList();
            copy.ClearListeners();
            return copy;
        }
        internal abstract void ClearListeners();
        protected void InvokeCalls(object dynamicArgument, bool hasArgument)
        {
            foreach (var c in calls.ToList())
            {
                if (!c.target) continue;
                MethodInfo m = c.target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).First(x => x.Name == c.method);
                object[] args = m.GetParameters().Length == 0 ? null : new[] { c.argument != null || !hasArgument ? c.argument : dynamicArgument };
                m.Invoke(c.target, args);
            }
        }
    }
    public class UnityEvent : UnityEventBase
    {
        List<UnityAction> listeners = new List<UnityAction>();
        internal override void ClearListeners() { listeners = new List<UnityAction>(); }
        public void AddListener(UnityAction call) { listeners.Add(call); }
        public void RemoveAllListeners() { listeners.Clear(); }
        public void Invoke() { InvokeCalls(null, false); foreach (UnityAction a in listeners.ToList()) a(); }
    }
    public class UnityEvent<T0> : UnityEventBase
    {
        List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();
        internal override void ClearListeners() { listeners = new List<UnityAction<T0>>(); }
        public void AddListener(UnityAction<T0> call) { listeners.Add(call); }
        public void RemoveAllListeners() { listeners.Clear(); }
        public void Invoke(T0 arg0) { InvokeCalls(arg0, true); foreach (UnityAction<T0> a in listeners.ToList()) a(arg0); }
    }
}
