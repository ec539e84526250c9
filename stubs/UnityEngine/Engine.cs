// A stand-in for the Unity engine's player loop, time, input, scenes and console, written from the game's callers: not the engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    // The loop that Unity runs: whoever drives the game (example/, tests/) calls LoadScene, then Frame or Run.
    public static class Engine
    {
        public static List<GameObject> objects = new List<GameObject>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        internal static bool loading;
        internal static string sceneToLoad;
        static List<GameObject> toDestroy = new List<GameObject>();
        static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        public static int frame;

        public static void LoadScene(string name)
        {
            foreach (GameObject go in objects) go.destroyed = true;
            objects.Clear();
            coroutines.Clear();
            toDestroy.Clear();
            loading = true;
            try { SceneManagement.SceneManager.scenes[name](); }
            finally { loading = false; }
            foreach (GameObject go in objects.ToArray()) if (go.transform.parent == null && go.activeSelf) Activate(go);
        }

        // Takes an object and its children out of the scene: a prefab neither runs nor is found by physics.
        public static GameObject Prefab(GameObject root)
        {
            foreach (GameObject go in Hierarchy(root))
            {
                go.prefab = true;
                objects.Remove(go);
            }
            return root;
        }

        public static void Run(float seconds)
        {
            for (int i = (int)Math.Round(seconds / Time.deltaTime); i > 0 && !Application.quitRequested; i--) Frame();
        }

        public static void Frame()
        {
            frame++;
            Time.time = frame * Time.deltaTime;
            foreach (MonoBehaviour m in Behaviours()) if (!m.started && Running(m)) { m.started = true; Call(m, "Start"); }
            // FixedUpdate runs exactly once per frame here, unlike Unity, which runs it zero or
            // more times per frame by the fixed timestep.
            foreach (MonoBehaviour m in Behaviours()) if (m.started && Running(m)) Call(m, "FixedUpdate");
            Physics2D.Simulate(Time.deltaTime);
            foreach (MonoBehaviour m in Behaviours()) if (m.started && Running(m)) Call(m, "Update");
            Resume(false);
            Resume(true);
            Input.mouseDown = false;
            Input.keysDown.Clear();
            foreach (GameObject go in toDestroy)
            {
                go.transform.SetParent(null, false);
                foreach (GameObject child in Hierarchy(go))
                {
                    // Objects are only flagged and removed: no OnDisable or OnDestroy is called,
                    // unlike Unity, which calls both when a GameObject is destroyed.
                    child.destroyed = true;
                    objects.Remove(child);
                }
            }
            toDestroy.Clear();
            if (sceneToLoad != null)
            {
                string name = sceneToLoad;
                sceneToLoad = null;
                LoadScene(name);
            }
        }

        static bool Running(MonoBehaviour m) => m.enabled && !m.destroyed && !m.gameObject.destroyed && m.gameObject.activeInHierarchy;

        static List<MonoBehaviour> Behaviours() =>
            objects.Where(go => go.activeInHierarchy).SelectMany(go => go.components.OfType<MonoBehaviour>()).ToList();

        internal static IEnumerable<GameObject> Hierarchy(GameObject root) =>
            new[] { root }.Concat(root.transform.children.ToArray().SelectMany(t => Hierarchy(t.gameObject)));

        static void Call(MonoBehaviour m, string name)
        {
            if (!methods.TryGetValue((m.GetType(), name), out MethodInfo method))
                methods[(m.GetType(), name)] = method = m.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes);
            try { method?.Invoke(m, null); }
            catch (TargetInvocationException e) { Console.Error.WriteLine(e.InnerException); }
        }

        internal static void Wake(MonoBehaviour m)
        {
            if (!m.awoken)
            {
                m.awoken = true;
                Call(m, "Awake");
            }
            if (m.enabled) Call(m, "OnEnable");
        }

        // Awake (the first time) and OnEnable for each component that the object's activation brings into play.
        internal static void Activate(GameObject go)
        {
            if (loading || go.prefab || go.destroyed) return;
            foreach (Component c in go.components.ToArray()) if (c is MonoBehaviour m) Wake(m);
            foreach (Transform child in go.transform.children.ToArray()) if (child.gameObject.activeSelf) Activate(child.gameObject);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine c = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(c);
            Step(c);
            return c;
        }

        static void Step(Coroutine c)
        {
            c.frame = frame;
            if (!c.routine.MoveNext()) c.done = true;
            else if (c.routine.Current is WaitForSeconds wait) c.resumeAt = Time.time + wait.seconds;
        }

        static void Resume(bool endOfFrame)
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (!c.done && (c.owner.destroyed || c.owner.gameObject.destroyed || !c.owner.gameObject.activeInHierarchy)) c.done = true;
                if (c.done)
                {
                    coroutines.Remove(c);
                    continue;
                }
                object wait = c.routine.Current;
                if (endOfFrame ? wait is WaitForEndOfFrame
                    : wait is WaitForSeconds ? Time.time + 1e-4f >= c.resumeAt : !(wait is WaitForEndOfFrame) && c.frame < frame)
                    Step(c);
            }
        }

        internal static void Destroy(Object obj)
        {
            if (obj is GameObject go) toDestroy.Add(go);
            else if (obj is Component c)
            {
                // A component is removed at once, unlike Unity, which destroys it at the end of
                // the frame.
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            }
        }

        // Instantiate: clones the whole hierarchy into the scene; every field that pointed into the original points into the clone.
        internal static T Clone<T>(T original, Transform parent, (Vector3 position, Quaternion rotation)? place) where T : Object
        {
            GameObject source = original as GameObject ?? (original as Component).gameObject;
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            foreach (GameObject go in Hierarchy(source))
            {
                map[go] = go.Copy();
                foreach (Component c in go.components) map[c] = c.Copy();
            }
            foreach (Object copy in map.Values.ToArray())
            {
                for (Type t = copy.GetType(); t != null; t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        f.SetValue(copy, Remap(f.GetValue(copy), map));
                copy.destroyed = false;
                if (copy is MonoBehaviour m) m.awoken = m.started = false;
                if (copy is GameObject go)
                {
                    go.prefab = false;
                    objects.Add(go);
                }
            }
            GameObject clone = (GameObject)map[source];
            clone.transform.parentTransform = null;
            clone.transform.SetParent(parent, false);
            if (place != null)
            {
                clone.transform.position = place.Value.position;
                clone.transform.rotation = place.Value.rotation;
            }
            if (clone.activeInHierarchy) Activate(clone);
            return (T)map[original];
        }

        static object Remap(object value, Dictionary<object, object> map)
        {
            if (value == null || value is string || value.GetType().IsPrimitive || value.GetType().IsEnum) return value;
            if (map.TryGetValue(value, out object mapped)) return mapped;
            if (value is U2D.Spline spline) return spline.Clone();
            if (value is Array array)
            {
                Array copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                IList copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list) copy.Add(Remap(item, map));
                return copy;
            }
            if (value.GetType().IsValueType)
            {
                object copy = value;
                foreach (FieldInfo f in value.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    f.SetValue(copy, Remap(f.GetValue(copy), map));
                return copy;
            }
            return value;
        }
    }

    public static class Time
    {
        /// <summary>
        /// Each frame lasts a fixed 0.02 s, unlike Unity, where deltaTime is the measured length of
        /// each frame.
        /// </summary>
        public static float deltaTime => 0.02f;
        public static float time { get; internal set; }
    }

    /// <summary>
    /// Only P is defined; Unity's KeyCode has every key.
    /// </summary>
    public enum KeyCode { P = 112 }

    // Set by whoever drives the loop; a "down" lasts one frame.
    public static class Input
    {
        public static bool mouseDown, mouseHeld;
        public static List<KeyCode> keysDown = new List<KeyCode>();
        /// <summary>
        /// Only button 0 can be pressed here; Unity also reports buttons 1 and 2.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && mouseDown;
        public static bool GetMouseButton(int button) => button == 0 && mouseHeld;
        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
    }

    public static class Application
    {
        public static bool quitRequested { get; private set; }
        /// <summary>
        /// Only sets a flag that Engine.Run and Program check, unlike Unity, where Quit closes the
        /// built player.
        /// </summary>
        public static void Quit() { quitRequested = true; }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // The scenes that can be opened: each name with the code that builds it.
        public static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        public static void LoadScene(string sceneName) { Engine.sceneToLoad = sceneName; }
    }
}
