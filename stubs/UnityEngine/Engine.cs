// Stand-in for the Unity engine: the engine loop that the start drives. It keeps the scene's objects, sends
// Awake/Start/Update/FixedUpdate/OnDestroy and the trigger messages by reflection, runs Invoke timers, integrates
// the bodies, and applies Destroy at the end of the frame. Not a Unity API.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<(Object obj, float at)> doomed = new List<(Object, float)>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static readonly HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();
        static float accumulator;

        /// <summary>The frame step; the fixed step is Time.fixedDeltaTime.</summary>
        public static float FrameDeltaTime = 0.02f;
        public static readonly List<AudioClip> Played = new List<AudioClip>();
        /// <summary>Everything the engine logged, as "level: message".</summary>
        public static readonly List<string> Logs = new List<string>();
        public static Action<string, string> LogSink;
        /// <summary>Builds the named scene in code; called by SceneManager.LoadScene once the old objects are gone.</summary>
        public static Action<string> SceneBuilder;
        public static string SceneName = "";
        public static string PendingScene;
        public static bool QuitRequested;

        public static void Log(string level, string message)
        {
            Logs.Add(level + ": " + message);
            LogSink?.Invoke(level, message);
        }

        /// <summary>Empties the scene, the clocks and the logs, and seeds Random.</summary>
        public static void Reset(int seed)
        {
            foreach (var g in objects) { g.destroyed = true; foreach (var c in g.components) c.destroyed = true; }
            objects.Clear(); doomed.Clear(); contacts.Clear(); Played.Clear(); Logs.Clear();
            accumulator = 0; Time.time = 0; Time.timeScale = 1; PendingScene = null; QuitRequested = false;
            Random.InitState(seed);
        }

        /// <summary>Makes a GameObject and its children an inactive template that never runs.</summary>
        public static void MarkPrefab(GameObject go)
        {
            go.isPrefab = true;
            foreach (Transform t in go.transform.children) MarkPrefab(t.gameObject);
        }

        internal static void Register(GameObject go) => objects.Add(go);

        static bool InPrefab(GameObject g) => g.isPrefab || (g.transform.parent != null && InPrefab(g.transform.parent.gameObject));
        static bool Runs(GameObject g) => !g.destroyed && !InPrefab(g) && g.activeInHierarchy;

        internal static IEnumerable<GameObject> SceneObjects() => objects.Where(g => !g.destroyed && !InPrefab(g)).ToList();

        /// <summary>Components of a type on the live, active objects of the scene.</summary>
        public static List<T> Live<T>() =>
            objects.Where(Runs).SelectMany(g => g.components).Where(c => !c.destroyed).OfType<T>().ToList();

        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out var m)) return m;
            for (Type t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name);
            return methods[(type, name)] = m;
        }

        /// <summary>The script whose message runs now.</summary>
        internal static Component Running;

        /// <summary>The script whose message made this copy with Instantiate, if any.</summary>
        public static Component SpawnerOf(GameObject copy) => copy.spawner;

        /// <summary>An exception thrown inside a script's message is logged with its stack, and the loop goes on.</summary>
        internal static void Call(Component c, MethodInfo m, object[] args)
        {
            Component outer = Running;
            Running = c;
            try { m.Invoke(c, args); }
            catch (TargetInvocationException e) { Log("exception", e.InnerException.ToString()); }
            finally { Running = outer; }
        }

        static void Send(MonoBehaviour b, string name, params object[] args)
        {
            var m = FindMethod(b.GetType(), name);
            if (m != null) Call(b, m, m.GetParameters().Length == 0 ? null : args);
        }

        internal static void Awaken(GameObject go)
        {
            if (!Runs(go)) return;
            foreach (Component c in go.components.ToList()) Awaken(c);
            foreach (Transform t in go.transform.children.ToList()) Awaken(t.gameObject);
        }

        internal static void Awaken(Component c)
        {
            if (c is MonoBehaviour b && !b.awoken && Runs(c.gameObject)) { b.awoken = true; Send(b, "Awake"); }
        }

        internal static void Destroy(Object obj, float t)
        {
            if (ReferenceEquals(obj, null)) return;
            GameObject g = obj as GameObject ?? (obj as Component)?.gameObject;
            if (g != null && InPrefab(g)) { Log("error", "Destroying assets is not permitted to avoid data loss."); return; }
            doomed.Add((obj, Time.time + t));
        }

        static List<MonoBehaviour> Behaviours() => Live<MonoBehaviour>().Where(b => b.enabled).ToList();

        static void StartPending()
        {
            foreach (var b in Behaviours())
                if (!b.started && !b.destroyed) { b.awoken = true; b.started = true; Send(b, "Start"); }
        }

        /// <summary>One frame: Start, fixed steps (FixedUpdate, bodies, triggers), Update, Invoke timers, then Destroy.</summary>
        public static void Step()
        {
            float frame = FrameDeltaTime * Time.timeScale;
            Time.time += frame;
            Time.deltaTime = frame;
            StartPending();
            accumulator += frame;
            // Catches up on every fixed step that the frame's time covers, with no cap. Unity
            // limits how many fixed steps one long frame may run through Time.maximumDeltaTime.
            while (accumulator >= Time.fixedDeltaTime - 1e-6f)
            {
                accumulator -= Time.fixedDeltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                foreach (var b in Behaviours()) if (!b.destroyed) Send(b, "FixedUpdate");
                foreach (var r in Live<Rigidbody2D>()) r.Integrate(Time.fixedDeltaTime);
                Triggers();
            }
            Time.deltaTime = frame;
            StartPending();
            foreach (var b in Behaviours()) if (!b.destroyed) Send(b, "Update");
            Invocations();
            EndOfFrame();
        }

        public static void Run(float seconds)
        {
            for (float t = 0; t < seconds && !QuitRequested; t += FrameDeltaTime) Step();
        }

        static void Triggers()
        {
            var colliders = Live<Collider2D>().Where(c => c.enabled).ToList();
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    // A pair counts as soon as either collider is a trigger. Unlike Unity, neither
                    // object needs a Rigidbody2D.
                    if (a.gameObject == b.gameObject || !(a.isTrigger || b.isTrigger) || !a.Overlaps(b)) continue;
                    now.Add((a, b));
                    string message = contacts.Contains((a, b)) ? "OnTriggerStay2D" : "OnTriggerEnter2D";
                    // Disabled scripts are skipped here, whereas Unity also sends trigger messages
                    // to disabled MonoBehaviours.
                    foreach (var m in a.gameObject.components.OfType<MonoBehaviour>().ToList()) if (!m.destroyed && m.enabled) Send(m, message, b);
                    foreach (var m in b.gameObject.components.OfType<MonoBehaviour>().ToList()) if (!m.destroyed && m.enabled) Send(m, message, a);
                }
            // Pairs that have stopped overlapping are just dropped. This stub never sends
            // OnTriggerExit2D, which Unity does.
            contacts.Clear();
            contacts.UnionWith(now);
        }

        static void Invocations()
        {
            foreach (var b in Live<MonoBehaviour>())
            {
                foreach (var inv in b.invocations.ToList())
                {
                    if (b.destroyed || inv.at > Time.time + 1e-6f) continue;
                    var m = FindMethod(b.GetType(), inv.method);
                    if (m == null) Log("error", $"Trying to Invoke method: {b.GetType().Name}.{inv.method} couldn't be called.");
                    else Call(b, m, null);
                    if (inv.repeat > 0 && m != null) inv.at += inv.repeat;
                    else b.invocations.Remove(inv);
                }
            }
        }

        static void EndOfFrame()
        {
            var due = doomed.Where(d => d.at <= Time.time + 1e-6f).ToList();
            doomed.RemoveAll(d => d.at <= Time.time + 1e-6f);
            foreach (var (obj, _) in due) DestroyNow(obj);
            if (PendingScene != null)
            {
                string name = PendingScene;
                var scene = objects.Where(g => !InPrefab(g) && g.transform.parent == null).ToList();
                // The scene goes as a whole: every script hears OnDestroy while the others can still be found.
                foreach (var b in scene.SelectMany(g => g.GetComponentsInChildren<MonoBehaviour>()).Where(b => b.awoken).ToList()) { b.awoken = false; Send(b, "OnDestroy"); }
                foreach (var g in scene) DestroyNow(g);
                PendingScene = null;
                SceneName = name;
                SceneBuilder?.Invoke(name);
            }
        }

        static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject g)
            {
                foreach (Transform t in g.transform.children.ToList()) DestroyNow(t.gameObject);
                foreach (Component c in g.components.ToList()) if (c is MonoBehaviour b && b.awoken) Send(b, "OnDestroy");
                foreach (Component c in g.components) c.destroyed = true;
                g.destroyed = true;
                g.transform.parentField?.children.Remove(g.transform);
                objects.Remove(g);
            }
            else if (obj is Component c && !(c is Transform))
            {
                if (c is MonoBehaviour b && b.awoken) Send(b, "OnDestroy");
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            }
            else obj.destroyed = true;
        }
    }
}
