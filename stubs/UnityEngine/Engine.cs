// Stand-in for the Unity engine's runtime: the frame loop and script messages, Instantiate and Destroy,
// scenes, time, input, resources, PlayerPrefs and Application. Engine is the stand-in's own entry: the
// example (which does Unity's part) resets it, boots the first scene and steps frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> s_objects = new List<GameObject>();
        internal static readonly List<GameObject> s_toDestroy = new List<GameObject>();
        internal static readonly List<(MonoBehaviour owner, string method, float time)> s_invokes = new List<(MonoBehaviour, string, float)>();
        private static readonly List<(MonoBehaviour owner, IEnumerator routine, int frame)> s_coroutines = new List<(MonoBehaviour, IEnumerator, int)>();
        internal static readonly List<AsyncOperation> s_loads = new List<AsyncOperation>();
        internal static int s_newState;
        private static float s_fixedTime;
        private static readonly Dictionary<(Type, string), MethodInfo> s_methods = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>Set by Application.Quit.</summary>
        public static bool HasQuit { get; internal set; }

        /// <summary>Exceptions thrown by scripts; as in Unity they are logged and the frame goes on.</summary>
        public static List<Exception> Exceptions { get; } = new List<Exception>();

        /// <summary>Forgets every object, scene, asset and setting: a fresh start, for tests.</summary>
        public static void Reset()
        {
            foreach (GameObject go in s_objects.Where(go => go.transform.parent == null))
                Kill(go);
            s_objects.Clear();
            s_toDestroy.Clear();
            s_invokes.Clear();
            s_coroutines.Clear();
            s_loads.Clear();
            Exceptions.Clear();
            s_newState = 0;
            s_fixedTime = 0;
            HasQuit = false;
            Time.Reset();
            Input.NextFrame();
            Input.NextFrame();
            Physics.Reset();
            LayerMask.Reset();
            Resources.s_assets.Clear();
            SceneManager.s_scenes.Clear();
            PlayerPrefs.s_values = null;
            AppodealAds.Unity.Api.Appodeal.AdsAvailable = true;
        }

        /// <summary>
        /// Starts as Unity does: the first scene's objects are made, the [RuntimeInitializeOnLoadMethod]
        /// methods run, then the objects wake. Objects made before this are assets.
        /// </summary>
        public static void Boot(string firstScene)
        {
            SceneManager.Load(firstScene, () =>
            {
                foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
                {
                    if (!assembly.GetReferencedAssemblies().Any(a => a.Name == typeof(Engine).Assembly.GetName().Name))
                        continue;
                    foreach (MethodInfo method in assembly.GetTypes().SelectMany(t => t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)))
                    {
                        // Every marked method runs here, before any Awake of the scene's objects,
                        // whereas Unity by default runs these methods after Awake.
                        if (method.IsDefined(typeof(RuntimeInitializeOnLoadMethod)))
                            Call(() => method.Invoke(null, null));
                    }
                }
            });
        }

        /// <summary>One frame: Start, FixedUpdate and physics, Update, coroutines and Invoke, animators, LateUpdate, scene loads, destruction.</summary>
        public static void Step()
        {
            Time.frameCount++;
            // Each frame lasts a fixed 0.02 seconds times timeScale, whereas Unity measures the
            // real time each frame took.
            Time.deltaTime = 0.02f * Time.timeScale;
            Time.time += Time.deltaTime;
            Input.NextFrame();

            Broadcast("Start");
            for (s_fixedTime += Time.deltaTime; s_fixedTime >= Time.fixedDeltaTime; s_fixedTime -= Time.fixedDeltaTime)
            {
                Broadcast("FixedUpdate");
                Physics.Simulate(Time.fixedDeltaTime);
            }
            Broadcast("Update");

            foreach (var coroutine in s_coroutines.ToArray())
            {
                // Anything yielded other than an unfinished AsyncOperation resumes the coroutine
                // in the next frame, so a WaitForSeconds does not wait its time as it does in
                // Unity.
                if (coroutine.frame == Time.frameCount || coroutine.routine.Current is AsyncOperation operation && !operation.isDone)
                    continue;
                s_coroutines.Remove(coroutine);
                Resume(coroutine.owner, coroutine.routine);
            }
            foreach (var invoke in s_invokes.ToArray())
            {
                if (invoke.time > Time.time && invoke.owner)
                    continue;
                s_invokes.Remove(invoke);
                if (invoke.owner)
                    Send(invoke.owner, invoke.method);
            }

            foreach (GameObject go in s_objects.ToArray())
            {
                if (go.IsLive && go.GetComponent<Animator>() is Animator animator && animator.enabled)
                    Call(() => animator.Tick(Time.deltaTime));
            }
            Broadcast("LateUpdate");

            foreach (AsyncOperation operation in s_loads.ToArray())
            {
                // The scene counts as loaded at once: progress reaches 0.9 in the first frame
                // after the request, whereas Unity raises it as loading goes on.
                operation.progress = Math.Max(operation.progress, 0.9f);
                if (!operation.allowSceneActivation)
                    continue;
                s_loads.Remove(operation);
                SceneManager.Load(operation.m_sceneName, null);
                operation.progress = 1;
                operation.isDone = true;
            }

            foreach (GameObject go in s_toDestroy.ToArray())
                DestroyNow(go);
            s_toDestroy.Clear();
            s_objects.RemoveAll(go => go.m_destroyed);
        }

        /// <summary>Runs a coroutine to its next yield; it waits a frame, or for an AsyncOperation to be done.</summary>
        internal static void Resume(MonoBehaviour owner, IEnumerator routine)
        {
            if (owner && owner.gameObject.activeInHierarchy && Call(routine.MoveNext))
                s_coroutines.Add((owner, routine, Time.frameCount));
        }

        private static void Broadcast(string message)
        {
            foreach (GameObject go in s_objects.ToArray())
            {
                if (!go.IsLive)
                    continue;
                foreach (Component component in go.m_components.ToArray())
                {
                    if (!(component is MonoBehaviour script) || !script.m_onEnabled)
                        continue;
                    if (message == "Start")
                    {
                        if (script.m_started)
                            continue;
                        script.m_started = true;
                    }
                    else if (!script.m_started)
                        continue;
                    Send(script, message);
                }
            }
        }

        /// <summary>Calls the script's method of that name, public or private, declared on its class or a base.</summary>
        internal static void Send(MonoBehaviour script, string message, params object[] args)
        {
            Type type = script.GetType();
            if (!s_methods.TryGetValue((type, message), out MethodInfo method))
            {
                for (Type t = type; method == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == message && m.GetParameters().Length == args.Length);
                s_methods[(type, message)] = method;
            }
            if (method != null)
                Call(() => method.Invoke(script, args));
        }

        internal static void SendToGameObject(GameObject go, string message, params object[] args)
        {
            foreach (Component component in go.m_components.ToArray())
            {
                if (component is MonoBehaviour script && script.m_awoken && !script.m_destroyed)
                    Send(script, message, args);
            }
        }

        private static void Call(Action action) => Call(() => { action(); return true; });

        private static bool Call(Func<bool> action)
        {
            try
            {
                return action();
            }
            catch (Exception e)
            {
                e = e is TargetInvocationException && e.InnerException != null ? e.InnerException : e;
                Exceptions.Add(e);
                Console.Error.WriteLine(e);
                return false;
            }
        }

        /// <summary>Sends Awake and OnEnable/OnDisable through a hierarchy whose active state may have changed.</summary>
        internal static void UpdateActive(GameObject go)
        {
            bool active = go.IsLive;
            foreach (Component component in go.m_components.ToArray())
            {
                if (component is MonoBehaviour script)
                {
                    if (active && !script.m_awoken)
                    {
                        script.m_awoken = true;
                        Send(script, "Awake");
                    }
                    script.Refresh();
                }
                else if (!active && component is Collider collider)
                    Physics.Forget(collider);
            }
            foreach (Transform child in go.transform.m_children.ToArray())
                UpdateActive(child.gameObject);
        }

        internal static void DestroyNow(GameObject go)
        {
            if (go.m_destroyed)
                return;
            go.transform.m_parent?.m_children.Remove(go.transform);
            go.transform.m_parent = null;
            Kill(go);
        }

        /// <summary>Marks the hierarchy destroyed, then sends its scripts OnDisable in one pass.</summary>
        private static void Kill(GameObject go)
        {
            GameObject[] hierarchy = go.GetComponentsInChildren<Transform>(true).Select(t => t.gameObject).ToArray();
            foreach (GameObject g in hierarchy)
                g.m_destroyed = true;
            UpdateActive(go);
            foreach (GameObject g in hierarchy)
            {
                foreach (Component component in g.m_components)
                    component.m_destroyed = true;
            }
        }

        /// <summary>Wakes objects built into a scene, in the order they were made.</summary>
        internal static void Wake(List<GameObject> built)
        {
            foreach (GameObject go in built)
                go.m_state = 2;
            foreach (GameObject go in built)
                UpdateActive(go);
        }

        /// <summary>Sends the message to the scripts of every active object, in the order the objects were made.</summary>
        internal static void SendToAll(string message, params object[] args)
        {
            foreach (GameObject go in s_objects.ToArray())
            {
                if (go.IsLive)
                    SendToGameObject(go, message, args);
            }
        }

        /// <summary>
        /// Copies the hierarchy with its components' serialized fields (public or [SerializeField]; [Serializable]
        /// values deeply). References to objects inside the copied hierarchy point at the copies; other fields
        /// keep the values a new component starts with.
        /// </summary>
        internal static T Instantiate<T>(T original) where T : Object
        {
            GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
            var copies = new Dictionary<Object, Object>();
            GameObject root = CopyTree(source, null, copies);
            root.name = source.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in copies.ToArray())
            {
                if (pair.Key is Component component && !(component is Transform))
                    CopyFields(component, pair.Value, component.GetType(), copies);
            }
            UpdateActive(root);
            return (T)copies[original];
        }

        private static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> copies)
        {
            var copy = new GameObject(source.name) { tag = source.tag, layer = source.layer, m_activeSelf = source.m_activeSelf };
            copies[source] = copy;
            copies[source.transform] = copy.transform;
            copy.transform.m_localPosition = source.transform.m_localPosition;
            copy.transform.m_localRotation = source.transform.m_localRotation;
            copy.transform.m_localScale = source.transform.m_localScale;
            copy.transform.m_parent = parent;
            parent?.m_children.Add(copy.transform);
            foreach (Component component in source.m_components.Skip(1))
            {
                var c = (Component)Activator.CreateInstance(component.GetType(), true);
                c.m_gameObject = copy;
                copy.m_components.Add(c);
                copies[component] = c;
            }
            foreach (Transform child in source.transform.m_children)
                CopyTree(child.gameObject, copy.transform, copies);
            return copy;
        }

        private static void CopyFields(object source, object target, Type type, Dictionary<Object, Object> copies)
        {
            for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
            {
                foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (field.IsInitOnly || field.IsDefined(typeof(NonSerializedAttribute)) || !(field.IsPublic || field.IsDefined(typeof(SerializeField))))
                        continue;
                    if (TryCopy(field.GetValue(source), field.FieldType, copies, out object value))
                        field.SetValue(target, value);
                }
            }
        }

        /// <summary>False for what Unity does not serialize, such as delegates and plain classes.</summary>
        private static bool TryCopy(object value, Type type, Dictionary<Object, Object> copies, out object copy)
        {
            copy = value;
            if (value == null)
                return !typeof(Delegate).IsAssignableFrom(type);
            if (value is Object obj)
            {
                copy = copies.TryGetValue(obj, out Object inside) ? inside : obj;
                return true;
            }
            Type valueType = value.GetType();
            if (valueType.IsValueType || value is string)
                return true;
            if (value is Array array)
            {
                Array items = Array.CreateInstance(valueType.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    TryCopy(array.GetValue(i), valueType.GetElementType(), copies, out object item);
                    items.SetValue(item, i);
                }
                copy = items;
                return true;
            }
            if (value is IList list && valueType.IsGenericType && valueType.GetGenericTypeDefinition() == typeof(List<>))
            {
                var items = (IList)Activator.CreateInstance(valueType);
                foreach (object element in list)
                {
                    TryCopy(element, valueType.GetGenericArguments()[0], copies, out object item);
                    items.Add(item);
                }
                copy = items;
                return true;
            }
            if (!valueType.IsDefined(typeof(SerializableAttribute), false))
                return false;
            copy = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(valueType);
            CopyFields(value, copy, valueType, copies);
            return true;
        }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static int frameCount { get; internal set; }
        public static float timeScale { get; set; } = 1;

        internal static void Reset()
        {
            time = deltaTime = 0;
            frameCount = 0;
            timeScale = 1;
        }
    }

    public enum KeyCode
    {
        /// <summary>
        /// Only Escape is defined, with Unity's value; Unity's KeyCode has the full set of keys.
        /// </summary>
        Escape = 27
    }

    /// <summary>Buttons and keys that the example presses; each counts as pressed in the next frame only.</summary>
    public static class Input
    {
        private static HashSet<string> s_pressed = new HashSet<string>(), s_next = new HashSet<string>();

        public static void Press(string buttonOrKey) => s_next.Add(buttonOrKey);
        public static bool GetButtonDown(string buttonName) => s_pressed.Contains(buttonName);
        /// <summary>
        /// A press counts as a key-up in the frame it takes effect, whereas Unity reports a key-up
        /// only in the frame the key is released.
        /// </summary>
        public static bool GetKeyUp(KeyCode key) => s_pressed.Contains(key.ToString());

        internal static void NextFrame()
        {
            s_pressed = s_next;
            s_next = new HashSet<string>();
        }
    }

    public static class Application
    {
        /// <summary>Sends OnApplicationQuit, writes PlayerPrefs, as Unity does on quitting, and ends the run.</summary>
        public static void Quit()
        {
            Console.WriteLine("Application.Quit");
            Engine.SendToAll("OnApplicationQuit");
            PlayerPrefs.Save();
            // Only a flag is set, so frames stepped after this still run every script; Unity's
            // player stops after Quit.
            Engine.HasQuit = true;
        }

        /// <summary>
        /// Prints the address instead of opening it, as Unity would.
        /// </summary>
        public static void OpenURL(string url) => Console.WriteLine("Application.OpenURL: " + url);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    /// <summary>Assets the example registers under their paths; a prefab loads as its root's component of the type asked.</summary>
    public static class Resources
    {
        internal static readonly Dictionary<string, Object> s_assets = new Dictionary<string, Object>();

        public static void Register(string path, Object asset) => s_assets[path] = asset;

        public static T Load<T>(string path) where T : Object
        {
            s_assets.TryGetValue(path, out Object asset);
            return asset as T ?? (asset as GameObject)?.GetComponent<T>();
        }
    }

    /// <summary>Values kept in a text file: $PLAYERPREFS_FILE, else PlayerPrefs.txt in the working folder. Save writes it.</summary>
    public static class PlayerPrefs
    {
        internal static Dictionary<string, object> s_values;

        private static string FilePath => Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") ?? "PlayerPrefs.txt";

        private static Dictionary<string, object> Values
        {
            get
            {
                if (s_values == null)
                {
                    s_values = new Dictionary<string, object>();
                    if (File.Exists(FilePath))
                    {
                        foreach (string[] line in File.ReadAllLines(FilePath).Select(l => l.Split('\t')))
                            s_values[line[0]] = line[1] == "int" ? int.Parse(line[2], CultureInfo.InvariantCulture) : (object)float.Parse(line[2], CultureInfo.InvariantCulture);
                    }
                }
                return s_values;
            }
        }

        public static int GetInt(string key, int defaultValue) => Values.TryGetValue(key, out object value) && value is int i ? i : defaultValue;
        public static void SetInt(string key, int value) => Values[key] = value;
        public static float GetFloat(string key, float defaultValue) => Values.TryGetValue(key, out object value) && value is float f ? f : defaultValue;
        public static void SetFloat(string key, float value) => Values[key] = value;
        public static void DeleteAll() => Values.Clear();

        public static void Save()
        {
            File.WriteAllLines(FilePath, Values.Select(pair =>
                pair.Key + "\t" + (pair.Value is int ? "int" : "float") + "\t" + Convert.ToString(pair.Value, CultureInfo.InvariantCulture)));
        }
    }

    public class AsyncOperation
    {
        internal string m_sceneName;

        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
    }
}

namespace UnityEngine.SceneManagement
{
    /// <summary>Scenes are the example's builders, registered in build order.</summary>
    public static class SceneManager
    {
        internal static readonly List<(string name, Action build)> s_scenes = new List<(string, Action)>();

        public static void AddScene(string name, Action build) => s_scenes.Add((name, build));

        /// <summary>Loads at the end of the frame, once allowSceneActivation is true.</summary>
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            var operation = new AsyncOperation { m_sceneName = sceneName };
            Engine.s_loads.Add(operation);
            return operation;
        }

        /// <summary>
        /// Destroys what is not kept, builds the scene, runs beforeWake (the first scene's start), wakes the new
        /// objects, then sends OnLevelWasLoaded for a later scene.
        /// </summary>
        internal static void Load(string name, Action beforeWake)
        {
            // A name that was never added gives index -1, and indexing the list with it throws;
            // Unity's LoadSceneAsync instead logs an error and returns null.
            int index = s_scenes.FindIndex(s => s.name == name);
            foreach (GameObject go in Engine.s_objects.ToArray())
            {
                if (go.transform.parent == null && !go.m_keep)
                    Engine.DestroyNow(go);
            }
            Engine.s_objects.RemoveAll(go => go.m_destroyed);

            int first = Engine.s_objects.Count;
            Engine.s_newState = 1;
            s_scenes[index].build();
            Engine.s_newState = 2;
            List<GameObject> built = Engine.s_objects.Skip(first).ToList();

            beforeWake?.Invoke();
            Engine.Wake(built);
            if (beforeWake == null)
                Engine.SendToAll("OnLevelWasLoaded", index);
        }
    }
}
