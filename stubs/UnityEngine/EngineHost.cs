// Stand-in for the Unity engine: the host driver. This is no engine API; it is what the host's part
// (the example program and the tests) uses to run the one static world: frames, focus changes,
// quitting, and the scenes and resources that the editor would have built.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Keeps the one static world in lists and drives it frame by frame. RunFrame moves the clock,
    /// then runs Start for newly running scripts, then Update, due coroutines, due Invokes,
    /// LateUpdate and OnGUI. It then runs end-of-frame coroutines and finally the destructions
    /// queued during the frame. Script message methods are found by name through reflection, cached
    /// by type, name and argument count, and their exceptions are logged. A coroutine is a stack of
    /// iterators stepped until it yields a wait; it is dropped when it finishes or its owner is
    /// destroyed or inactive.
    /// </summary>
    public static class EngineHost
    {
        private class InvokeEntry
        {
            public MonoBehaviour Owner;
            public string Method;
            public float At;
        }

        private static readonly List<GameObject> objects = new List<GameObject>();
        private static readonly List<Object> toDestroy = new List<Object>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        private static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
        private static readonly Dictionary<string, MethodInfo> methodCache = new Dictionary<string, MethodInfo>();

        internal static bool InFrame;
        internal static System.Threading.Thread FrameThread;
        internal static bool PastEndOfFrame;

        /// <summary>Raised at the start of each frame, after the clock moves (tweens and IMGUI use it).</summary>
        public static event Action FrameStarted;

        public static void RegisterScene(string sceneName, Action builder) { scenes[sceneName] = builder; }

        /// <summary>
        /// A GameObject registered here is a prefab: it and its children leave the world, so their
        /// scripts neither wake nor run and no scene load destroys them; register it before adding
        /// its scripts.
        /// </summary>
        public static void RegisterResource(string path, Object asset)
        {
            resources[path] = asset;
            GameObject prefab = asset as GameObject;
            if (prefab != null)
            {
                prefab.isAsset = true;
            }
        }

        /// <summary>Builds a registered scene: every object not kept through loads goes first.</summary>
        internal static void LoadScene(string sceneName)
        {
            Action builder;
            if (!scenes.TryGetValue(sceneName, out builder))
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded: it is not registered");
                return;
            }
            foreach (GameObject go in LiveObjects())
            {
                if (go.transform.parent == null && !go.keepOnLoad) DestroyNow(go);
            }
            SceneManagement.SceneManager.activeScene = sceneName;
            builder();
        }

        /// <summary>Destroys every object (OnDisable, OnDestroy) and empties the world, for a fresh start.</summary>
        public static void Reset()
        {
            // A script's OnDestroy may make new objects (Postmaster.GetInstance), so this goes on
            // until none is left.
            for (List<GameObject> live = LiveObjects(); live.Count > 0; live = LiveObjects())
            {
                foreach (GameObject go in live)
                {
                    if (go.transform.parent == null) DestroyNow(go);
                }
            }
            objects.Clear();
            toDestroy.Clear();
            coroutines.Clear();
            invokes.Clear();
            scenes.Clear();
            resources.Clear();
            Time.Reset();
            Input.Reset();
            GUI.Reset();
            FrameStarted = null;
            Application.ResetLogHandlers();
            Network.asked = false;
        }

        /// <summary>Runs one frame: Start, Update, coroutines, Invokes, LateUpdate, OnGUI, end of frame, destruction.</summary>
        public static void RunFrame(float frameTime)
        {
            InFrame = true;
            FrameThread = System.Threading.Thread.CurrentThread;
            PastEndOfFrame = false;
            Time.Advance(frameTime);
            if (FrameStarted != null) FrameStarted();
            List<MonoBehaviour> live = LiveBehaviours();
            foreach (MonoBehaviour mb in live)
            {
                if (IsRunning(mb) && !mb.started)
                {
                    mb.started = true;
                    IEnumerator routine = Call(mb, "Start") as IEnumerator;
                    if (routine != null) StartCoroutine(mb, routine);
                }
            }
            foreach (MonoBehaviour mb in live) if (IsRunning(mb) && mb.started) Call(mb, "Update");
            StepCoroutines(false);
            foreach (InvokeEntry entry in new List<InvokeEntry>(invokes))
            {
                if (Time.time >= entry.At && invokes.Remove(entry) && !entry.Owner.isDestroyed) Call(entry.Owner, entry.Method);
            }
            foreach (MonoBehaviour mb in live) if (IsRunning(mb) && mb.started) Call(mb, "LateUpdate");
            GUI.BeginFrame();
            foreach (MonoBehaviour mb in live) if (IsRunning(mb) && mb.started) Call(mb, "OnGUI");
            GUI.EndFrame();
            PastEndOfFrame = true;
            StepCoroutines(true);
            foreach (Object obj in new List<Object>(toDestroy)) DestroyNow(obj);
            toDestroy.Clear();
            InFrame = false;
        }

        /// <summary>Tells every running script of a focus change (OnApplicationFocus).</summary>
        public static void SetFocus(bool hasFocus) { Broadcast("OnApplicationFocus", hasFocus); }

        /// <summary>Tells every running script that the application quits (OnApplicationQuit).</summary>
        public static void Quit() { Broadcast("OnApplicationQuit"); }

        private static void Broadcast(string message, params object[] args)
        {
            foreach (MonoBehaviour mb in LiveBehaviours()) if (IsRunning(mb)) Call(mb, message, args);
        }

        internal static void Register(GameObject go) { objects.Add(go); }

        internal static List<GameObject> LiveObjects()
        {
            objects.RemoveAll(o => o.isDestroyed || o.transform.root.gameObject.isAsset);
            return new List<GameObject>(objects);
        }

        private static List<MonoBehaviour> LiveBehaviours()
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            foreach (GameObject go in LiveObjects())
            {
                foreach (Component c in go.components)
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (mb != null) list.Add(mb);
                }
            }
            return list;
        }

        private static bool IsRunning(MonoBehaviour mb)
        {
            return !mb.isDestroyed && mb.awoken && mb.enabled && mb.gameObject.activeInHierarchy;
        }

        internal static void Wake(MonoBehaviour mb)
        {
            if (!mb.awoken)
            {
                mb.awoken = true;
                Call(mb, "Awake");
            }
            if (mb.enabled && !mb.isDestroyed && mb.gameObject.activeInHierarchy) Call(mb, "OnEnable");
        }

        internal static void SendToHierarchy(GameObject go, string message, bool runningOnly)
        {
            foreach (Component c in new List<Component>(go.components))
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null && !mb.isDestroyed && mb.awoken && (!runningOnly || mb.enabled)) Call(mb, message);
            }
            foreach (Transform child in new List<Transform>(go.transform.children))
            {
                if (child.gameObject.activeSelf) SendToHierarchy(child.gameObject, message, runningOnly);
            }
        }

        internal static void Destroy(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.isDestroyed) return;
            if (InFrame) toDestroy.Add(obj);
            else DestroyNow(obj);
        }

        /// <summary>Removes an object now: OnDisable and OnDestroy for each script, children first.</summary>
        internal static void DestroyNow(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.isDestroyed) return;
            GameObject go = obj as GameObject;
            if (go != null)
            {
                foreach (Transform child in new List<Transform>(go.transform.children)) DestroyNow(child.gameObject);
                bool active = go.activeInHierarchy;
                foreach (Component c in new List<Component>(go.components)) if (!(c is Transform)) DestroyComponent(c, active);
                if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
                go.transform.isDestroyed = true;
                go.isDestroyed = true;
                return;
            }
            Component component = obj as Component;
            if (component != null)
            {
                DestroyComponent(component, component.gameObject.activeInHierarchy);
                return;
            }
            obj.isDestroyed = true;
        }

        private static void DestroyComponent(Component c, bool active)
        {
            if (c.isDestroyed) return;
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null && mb.awoken)
            {
                if (active && mb.enabled) Call(mb, "OnDisable");
                Call(mb, "OnDestroy");
            }
            c.isDestroyed = true;
            coroutines.RemoveAll(r => r.Owner == c);
            invokes.RemoveAll(i => i.Owner == c);
            c.gameObject.components.Remove(c);
        }

        /// <summary>
        /// Calls a script method by name, private and protected ones too, also where a base class
        /// declares it; returns its result. A script's exception is logged, as the engine does.
        /// </summary>
        public static object Call(MonoBehaviour mb, string method, params object[] args)
        {
            MethodInfo info = FindMethod(mb.GetType(), method, args.Length);
            if (info == null) return null;
            try
            {
                return info.Invoke(mb, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
        }

        internal static MethodInfo FindMethod(Type type, string method, int argCount)
        {
            string key = type.FullName + ":" + method + ":" + argCount;
            MethodInfo found;
            lock (methodCache)
            {
                if (methodCache.TryGetValue(key, out found)) return found;
                for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
                {
                    foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (m.Name == method && m.GetParameters().Length == argCount)
                        {
                            found = m;
                            break;
                        }
                    }
                }
                methodCache[key] = found;
            }
            return found;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine c = new Coroutine(owner, routine);
            coroutines.Add(c);
            c.Step();
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine c in coroutines) if (c.Owner == owner) c.Done = true;
            coroutines.RemoveAll(r => r.Owner == owner);
        }

        private static void StepCoroutines(bool endOfFrame)
        {
            foreach (Coroutine c in new List<Coroutine>(coroutines))
            {
                if (c.Done || c.Owner.isDestroyed || !c.Owner.gameObject.activeInHierarchy)
                {
                    coroutines.Remove(c);
                    continue;
                }
                if (c.IsDue(endOfFrame)) c.Step();
                if (c.Done) coroutines.Remove(c);
            }
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float delay)
        {
            invokes.Add(new InvokeEntry { Owner = owner, Method = method, At = Time.time + delay });
        }

        internal static bool IsInvoking(MonoBehaviour owner, string method)
        {
            return invokes.Exists(i => i.Owner == owner && i.Method == method);
        }

        internal static void CancelInvoke(MonoBehaviour owner, string method)
        {
            invokes.RemoveAll(i => i.Owner == owner && (method == null || i.Method == method));
        }
    }

    public class YieldInstruction { }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class AsyncOperation : YieldInstruction
    {
        public virtual bool isDone { get; internal set; }
    }

    /// <summary>A running coroutine; a yielded IEnumerator runs nested inside it to its end.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        private readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        private object waitFor;
        private int waitFrame;
        private float waitUntil;

        internal readonly MonoBehaviour Owner;
        internal bool Done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Owner = owner;
            stack.Push(routine);
        }

        internal bool IsDue(bool endOfFrame)
        {
            if (waitFor is WaitForEndOfFrame) return endOfFrame && Time.frameCount >= waitFrame;
            if (endOfFrame) return false;
            if (waitFor is WaitForSeconds) return Time.time >= waitUntil;
            if (waitFor is Coroutine) return ((Coroutine)waitFor).Done;
            if (waitFor is AsyncOperation) return ((AsyncOperation)waitFor).isDone;
            return Time.frameCount > waitFrame;
        }

        internal void Step()
        {
            while (stack.Count > 0)
            {
                IEnumerator top = stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    more = false;
                    stack.Clear();
                    break;
                }
                if (!more)
                {
                    stack.Pop();
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator)
                {
                    stack.Push((IEnumerator)current);
                    continue;
                }
                waitFor = current;
                waitFrame = Time.frameCount;
                if (current is WaitForEndOfFrame && (!EngineHost.InFrame || EngineHost.PastEndOfFrame)) waitFrame++;
                if (current is WaitForSeconds) waitUntil = Time.time + ((WaitForSeconds)current).seconds;
                return;
            }
            Done = true;
        }
    }
}
