// Stand-in for the Unity engine: the player loop. Engine is a stand-in-only class: the host and
// the tests use it to reset the engine, load a scene through the host's builder, step frames and
// mark prefabs. Each frame: Start, FixedUpdate and physics every 0.02 s of scaled time, Update,
// Invoke, coroutines, then end-of-frame Destroy and scene loads.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>
        /// Every frame lasts exactly this many seconds before time scale, 50 frames a second,
        /// unlike Unity, where the length of a frame follows the actual rendering time.
        /// </summary>
        public const float FrameTime = 0.02f;
        /// <summary>Builds the named scene's objects in code; set by the host.</summary>
        public static Action<string> sceneBuilder;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Pending> invokes = new List<Pending>();
        static readonly List<Object> destroys = new List<Object>();
        static readonly Dictionary<string, MethodInfo> messages = new Dictionary<string, MethodInfo>();
        internal static readonly List<string> sceneNames = new List<string>();
        internal static string sceneName = "";
        internal static string pendingScene;
        internal static AsyncOperation pendingAsync;
        static int deferAwake;
        internal static bool InFixedStep;

        internal class Pending { public MonoBehaviour owner; public string method; public float due; }

        /// <summary>Empties the engine: no objects, time 0, no input, the save in the given file.</summary>
        public static void Reset(string prefsFile)
        {
            foreach (GameObject go in objects.ToArray()) Remove(go);
            objects.Clear(); coroutines.Clear(); invokes.Clear(); destroys.Clear(); sceneNames.Clear();
            sceneName = ""; pendingScene = null; pendingAsync = null; Quit = false;
            Time.Reset(); Input.Reset(); Resources.Reset(); Physics.Reset();
            Debug.logged.Clear(); AudioSource.played.Clear();
            Cursor.visible = true; AudioListener.volume = 1f;
            PlayerPrefs.Open(prefsFile);
        }

        /// <summary>True once Application.Quit was called.</summary>
        public static bool Quit { get; internal set; }

        /// <summary>Loads a scene now: clears the current one and runs the host's builder.</summary>
        public static void LoadScene(string name)
        {
            foreach (GameObject go in SceneObjects().Where(g => g.transform.parent == null).ToArray()) Remove(go);
            coroutines.Clear(); invokes.Clear(); destroys.Clear();
            sceneName = name;
            if (!sceneNames.Contains(name)) sceneNames.Add(name);
            Build(() => sceneBuilder(name));
        }

        /// <summary>Runs a builder with Awake held back until it has set every field, as a scene
        /// file would; then wakes the active scene objects.</summary>
        internal static void Build(Action builder)
        {
            deferAwake++;
            try { builder(); }
            finally { deferAwake--; }
            foreach (GameObject go in SceneObjects().Where(g => g.transform.parent == null).ToArray()) Awaken(go);
        }

        /// <summary>Makes a GameObject an asset (a prefab): outside the scene, never updated or found.</summary>
        public static void MarkAsset(GameObject go) { go.isAsset = true; }

        /// <summary>Runs the given number of seconds of frames (50 frames a second).</summary>
        public static void Run(float seconds)
        {
            int frames = (int)Math.Round(seconds / FrameTime);
            for (int i = 0; i < frames && !Quit; i++) Step();
        }

        /// <summary>Runs one frame.</summary>
        public static void Step()
        {
            Input.BeginFrame();
            Time.frameCount++;
            Time.frameDeltaTime = FrameTime * Time.timeScale;
            Time.time += Time.frameDeltaTime;
            Time.fixedAccumulator += Time.frameDeltaTime;
            RunStarts();
            while (Time.fixedAccumulator >= Time.fixedDeltaTime - 1e-6f)
            {
                Time.fixedAccumulator -= Time.fixedDeltaTime;
                InFixedStep = true;
                Send("FixedUpdate");
                Physics.Simulate(Time.fixedDeltaTime);
                InFixedStep = false;
                RunStarts();
            }
            Send("Update");
            foreach (Pending due in invokes.Where(p => p.due <= Time.time).ToArray())
            {
                invokes.Remove(due);
                if (due.owner && due.owner.gameObject.activeInHierarchy) Call(due.owner, due.method, null);
            }
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.startFrame == Time.frameCount || Time.time < c.resumeAt || !coroutines.Contains(c)) continue;
                Resume(c);
            }
            EndOfFrame();
        }

        static void EndOfFrame()
        {
            foreach (Object target in destroys.ToArray())
            {
                destroys.Remove(target);
                if (target is GameObject) Remove((GameObject)target);
                else if (target is Component c && !c.destroyed)
                {
                    c.destroyed = true;
                    c.gameObject.components.Remove(c);
                    coroutines.RemoveAll(k => k.owner == c);
                }
            }
            if (pendingAsync != null)
            {
                // Progress rises by a fixed 0.3 at each end of frame, and the scene loads once
                // progress reaches 1. From 0 a load therefore takes four frames (0.3, 0.6, 0.9,
                // then 1). In Unity, progress follows the actual loading.
                pendingAsync.progress = Math.Min(1f, pendingAsync.progress + 0.3f);
                if (pendingAsync.progress >= 1f)
                {
                    AsyncOperation done = pendingAsync;
                    pendingAsync = null;
                    pendingScene = done.sceneName;
                    done.isDone = true;
                }
            }
            if (pendingScene != null)
            {
                string name = pendingScene;
                pendingScene = null;
                LoadScene(name);
            }
        }

        internal static IEnumerable<GameObject> SceneObjects() { return objects.Where(g => g.inScene).ToArray(); }

        internal static void Destroy(Object obj)
        {
            if (obj) destroys.Add(obj);
        }

        static void Remove(GameObject go)
        {
            if (go.destroyed) return;
            foreach (Transform child in go.transform.children.ToArray()) Remove(child.gameObject);
            if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
            go.destroyed = true;
            foreach (Component c in go.components) c.destroyed = true;
            objects.Remove(go);
            coroutines.RemoveAll(k => k.owner.gameObject == go);
        }

        internal static void StopInactiveCoroutines()
        {
            coroutines.RemoveAll(k => !k.owner.gameObject.activeInHierarchy);
        }

        /// <summary>Awake for each behaviour not yet woken on an active scene object under go.</summary>
        internal static void Awaken(GameObject go)
        {
            if (deferAwake > 0 || !go.inScene || !go.activeInHierarchy) return;
            foreach (MonoBehaviour mb in go.GetComponentsInChildren<MonoBehaviour>())
            {
                if (mb.awoken || mb.destroyed) continue;
                mb.awoken = true;
                Call(mb, "Awake", null);
            }
        }

        static List<MonoBehaviour> Live()
        {
            List<MonoBehaviour> live = new List<MonoBehaviour>();
            foreach (GameObject go in SceneObjects())
                if (go.activeInHierarchy)
                    foreach (Component c in go.components.ToArray())
                        if (c is MonoBehaviour mb && mb.enabled && mb.awoken) live.Add(mb);
            return live;
        }

        static void RunStarts()
        {
            foreach (MonoBehaviour mb in Live())
            {
                if (mb.started || mb.destroyed) continue;
                mb.started = true;
                Call(mb, "Start", null);
            }
        }

        static void Send(string message)
        {
            foreach (MonoBehaviour mb in Live())
                if (mb.started && mb.isActiveAndEnabled) Call(mb, message, null);
        }

        /// <summary>Calls a message method by name, private too; an exception is logged and the
        /// frame goes on, as in Unity.</summary>
        internal static void Call(MonoBehaviour target, string method, object argument)
        {
            MethodInfo m = Find(target.GetType(), method);
            if (m == null) return;
            object result = null;
            try { result = m.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { argument }); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            // Any message method that returns an IEnumerator runs as a coroutine here, Awake and
            // Update included. Unity does this only for some messages, such as Start, and not for
            // Awake or Update.
            if (result is IEnumerator routine) StartCoroutine(target, routine);
        }

        static MethodInfo Find(Type type, string method)
        {
            string key = type.FullName + "." + method;
            if (messages.TryGetValue(key, out MethodInfo found)) return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == method && m.GetParameters().Length <= 1);
            messages[key] = found;
            return found;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine c = new Coroutine { owner = owner, startFrame = Time.frameCount };
            c.stack.Push(routine);
            coroutines.Add(c);
            Resume(c);
            return c;
        }

        static void Resume(Coroutine c)
        {
            while (c.stack.Count > 0)
            {
                IEnumerator top = c.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); more = false; c.stack.Clear(); break; }
                if (!more) { c.stack.Pop(); continue; }
                object yielded = top.Current;
                if (yielded is IEnumerator nested) { c.stack.Push(nested); continue; }
                // Any other yield, a Coroutine returned by StartCoroutine included, resumes on the
                // next frame. So yielding a Coroutine does not wait for it to finish, as it does
                // in Unity.
                c.resumeAt = yielded is WaitForSeconds wait ? Time.time + wait.seconds : 0f;
                c.startFrame = Time.frameCount;
                return;
            }
            coroutines.Remove(c);
        }

        internal static void SendCollision(GameObject go, Collision collision)
        {
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour mb && mb.awoken) Call(mb, "OnCollisionEnter", collision);
        }
    }

    public static class Time
    {
        public static float time;
        public static float timeScale = 1f;
        /// <summary>
        /// This is a fixed constant here, while Unity's fixedDeltaTime is public and can be set.
        /// </summary>
        internal const float fixedDeltaTime = Engine.FrameTime;
        internal static int frameCount;
        internal static float frameDeltaTime, fixedAccumulator;
        /// <summary>In FixedUpdate this is the fixed step, as in Unity.</summary>
        public static float deltaTime { get { return Engine.InFixedStep ? fixedDeltaTime : frameDeltaTime; } }
        internal static void Reset() { time = 0f; timeScale = 1f; frameCount = 0; frameDeltaTime = 0f; fixedAccumulator = 0f; }
    }
}
