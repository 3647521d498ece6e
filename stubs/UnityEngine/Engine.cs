// A plain stand-in for the Unity engine: the frame loop (for the host), prefabs, time, coroutines,
// PlayerPrefs and Application.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>The host's side of the engine (not Unity API): runs frames and loads the scene.</summary>
    public static class Engine
    {
        static readonly List<Component> registry = new List<Component>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        static readonly List<(MonoBehaviour owner, IEnumerator routine, float wakeAt)> coroutines = new List<(MonoBehaviour, IEnumerator, float)>();
        static readonly List<Object> toDestroy = new List<Object>();
        static bool inFrame, loadPending;

        /// <summary>Builds the scene: called by Application.LoadLevel after the old scene is destroyed.</summary>
        public static Action SceneBuilder;
        /// <summary>Exceptions that scripts threw (Unity logs them and goes on).</summary>
        public static readonly List<Exception> Exceptions = new List<Exception>();

        internal static void Register(Component c) { registry.Add(c); }
        internal static IEnumerable<Component> SceneComponents() { return registry.Where(c => !c.destroyed && c.gameObject.inScene).ToList(); }

        static bool Runs(MonoBehaviour m) { return !m.destroyed && m.enabled && m.gameObject.inScene && m.gameObject.activeInHierarchy; }

        /// <summary>Runs one frame of Time.fixedDeltaTime.</summary>
        public static void Step()
        {
            inFrame = true;
            // Every frame gets the same deltaTime and runs exactly one FixedUpdate and one physics
            // step, while Unity varies deltaTime with real time and runs zero or more fixed steps
            // a frame.
            Time.deltaTime = Time.fixedDeltaTime;
            DestroyDue();
            for (int i = 0; i < registry.Count; i++)
            {
                if (registry[i] is MonoBehaviour m && !m.started && Runs(m))
                {
                    m.started = true;
                    SendMessage(m, "Start");
                }
            }
            Broadcast("FixedUpdate");
            Physics2D.Step(Time.fixedDeltaTime);
            Broadcast("Update");
            foreach (var c in coroutines.ToList())
                if (Runs(c.owner) && Time.time >= c.wakeAt && coroutines.Remove(c)) Resume(c.owner, c.routine);
            GUI.Begin();
            Broadcast("OnGUI");
            GUI.End();
            Time.time += Time.deltaTime;
            DestroyDue();
            inFrame = false;
            if (loadPending) LoadScene();
        }

        /// <summary>The destroys that are due: those of this frame, and those the host asked for between frames.</summary>
        static void DestroyDue()
        {
            foreach (var o in toDestroy.Where(o => o.destroyAt <= Time.time).ToList())
            {
                toDestroy.Remove(o);
                if (!o.destroyed) o.DestroyNow();
            }
            registry.RemoveAll(c => c.destroyed);
        }

        /// <summary>Runs frames for the given seconds of game time.</summary>
        public static void Run(float seconds)
        {
            for (int i = 0; i < Mathf.RoundToInt(seconds / Time.fixedDeltaTime) && !Application.QuitRequested; i++) Step();
        }

        static void Broadcast(string message)
        {
            foreach (var m in registry.OfType<MonoBehaviour>().Where(m => m.started).ToList())
                if (Runs(m)) SendMessage(m, message);
        }

        internal static void SendMessage(Component target, string message, object argument = null)
        {
            MethodInfo method = FindMessage(target.GetType(), message);
            if (method == null) return;
            try
            {
                method.Invoke(target, method.GetParameters().Length == 0 ? null : new[] { argument });
            }
            catch (TargetInvocationException e)
            {
                Exceptions.Add(e.InnerException);
                Console.Error.WriteLine(e.InnerException);
            }
        }

        static MethodInfo FindMessage(Type type, string name)
        {
            if (messages.TryGetValue((type, name), out var found)) return found;
            for (var t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1);
            return messages[(type, name)] = found;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Resume(owner, routine);
            return new Coroutine();
        }

        static void Resume(MonoBehaviour owner, IEnumerator routine)
        {
            if (!routine.MoveNext()) return;
            // Any yielded value other than WaitForSeconds waits one frame, even a nested
            // IEnumerator, which Unity runs to its end first.
            var wait = routine.Current as WaitForSeconds;
            coroutines.Add((owner, routine, Time.time + (wait == null ? Time.deltaTime : wait.seconds)));
        }

        internal static void ScheduleDestroy(Object o, float at)
        {
            o.destroyAt = o.destroyAt >= 0 ? Math.Min(o.destroyAt, at) : at;
            if (!toDestroy.Contains(o)) toDestroy.Add(o);
        }

        internal static void RequestLoad()
        {
            loadPending = true;
            if (!inFrame) LoadScene();
        }

        static void LoadScene()
        {
            loadPending = false;
            foreach (var c in registry.Where(c => c.gameObject.inScene).ToList())
                if (!c.gameObject.destroyed) c.gameObject.DestroyNow();
            registry.RemoveAll(c => c.destroyed);
            coroutines.Clear();
            toDestroy.Clear();
            Physics2D.Clear();
            if (SceneBuilder != null) SceneBuilder();
        }

        /// <summary>Destroys the scene and forgets prefabs, input and time: a fresh engine.</summary>
        public static void Reset()
        {
            SceneBuilder = null;
            LoadScene();
            Resources.Clear();
            Input.Clear();
            Exceptions.Clear();
            Application.QuitRequested = false;
            Time.time = 0;
        }
    }

    public sealed class Coroutine { }

    public class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public static class Time
    {
        public static float deltaTime = 0.02f;
        public static float fixedDeltaTime = 0.02f;
        public static float time;
    }

    public static class Debug
    {
        /// <summary>Where the log goes (the host may set it); nowhere by default.</summary>
        public static TextWriter Output = TextWriter.Null;
        /// <summary>
        /// Log writes nowhere until the host sets Output, whereas Unity sends it to its console and
        /// log.
        /// </summary>
        public static void Log(object message) { Output.WriteLine(message); }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Func<GameObject>> builders = new Dictionary<string, Func<GameObject>>();
        static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();
        static int building;
        internal static bool Building { get { return building > 0; } }

        /// <summary>For the host (not Unity API): registers a prefab by name with the function that builds it.</summary>
        public static void Register(string name, Func<GameObject> build) { builders[name] = build; loaded.Remove(name); }
        internal static void Clear() { builders.Clear(); loaded.Clear(); }

        public static Object Load(string path) { return Load<Object>(path); }
        public static T Load<T>(string path) where T : Object
        {
            // These asset types come back as blank cached objects for any path, never null; Unity
            // returns null when no asset is there.
            if (typeof(T) == typeof(Sprite) || typeof(T) == typeof(Texture2D) || typeof(T) == typeof(AudioClip))
            {
                if (!loaded.TryGetValue(typeof(T).Name + ":" + path, out var asset))
                    loaded[typeof(T).Name + ":" + path] = asset = (Object)Activator.CreateInstance(typeof(T));
                asset.name = path;
                return (T)asset;
            }
            var prefab = LoadPrefab(path);
            if (prefab == null) return null;
            if (typeof(T).IsAssignableFrom(typeof(GameObject))) return (T)(Object)prefab;
            return (T)(Object)prefab.GetComponent(typeof(T));
        }

        static GameObject LoadPrefab(string name)
        {
            if (loaded.TryGetValue(name, out var done)) return (GameObject)done;
            if (!builders.TryGetValue(name, out var build)) return null;
            var prefab = Build(build);
            prefab.name = name;
            prefab.SetActive(false);
            loaded[name] = prefab;
            return prefab;
        }

        static GameObject Build(Func<GameObject> build)
        {
            building++;
            try { var go = build(); go.source = build; SetInScene(go, false); return go; }
            finally { building--; }
        }

        internal static GameObject Copy(GameObject original)
        {
            if (original.source == null) throw new NotSupportedException("Instantiate needs a prefab: " + original.name);
            // Copies are rebuilt by the prefab's builder, so later changes to the original are not
            // copied; Unity's Instantiate clones any object as it stands.
            var copy = Build(original.source);
            copy.name = original.name + "(Clone)";
            copy.SetActive(true);
            SetInScene(copy, true);
            return copy;
        }

        internal static void SetInScene(GameObject go, bool inScene)
        {
            go.inScene = inScene;
            foreach (var child in go.transform.children) SetInScene(child.gameObject, inScene);
        }
    }

    public static class Application
    {
        static string _path;
        /// <summary>For the host (not Unity API): set when the game asked to quit.</summary>
        public static bool QuitRequested;
        /// <summary>The folder of saves and PlayerPrefs; the host may set it.</summary>
        public static string persistentDataPath
        {
            get { return _path ?? (persistentDataPath = Path.Combine(Path.GetTempPath(), "unity-standin")); }
            set { _path = value; Directory.CreateDirectory(value); PlayerPrefs.Forget(); }
        }
        public static void Quit() { QuitRequested = true; }
        /// <summary>
        /// The index is ignored and the one scene is rebuilt through Engine.SceneBuilder; Unity
        /// loads the scene with that index.
        /// </summary>
        [Obsolete("use SceneManager.LoadScene")]
        public static void LoadLevel(int index) { Engine.RequestLoad(); }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, string> _values;
        static string File { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }
        static Dictionary<string, string> Values
        {
            get
            {
                if (_values == null)
                    _values = System.IO.File.Exists(File)
                        ? System.IO.File.ReadAllLines(File).Select(l => l.Split('\t')).ToDictionary(p => p[0], p => p[1])
                        : new Dictionary<string, string>();
                return _values;
            }
        }
        internal static void Forget() { _values = null; }
        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static int GetInt(string key, int defaultValue = 0) { return Values.TryGetValue(key, out var v) ? int.Parse(v) : defaultValue; }
        public static void SetInt(string key, int value) { Values[key] = value.ToString(); }
        public static void Save() { System.IO.File.WriteAllLines(File, Values.Select(p => p.Key + "\t" + p.Value)); }
    }
}
