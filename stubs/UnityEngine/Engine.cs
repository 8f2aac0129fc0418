// Stand-in for the Unity engine's player loop: scene loading through builders that the player
// registers, the behaviour life cycle (Awake, OnEnable, Start, Update, LateUpdate, OnDisable,
// OnDestroy), coroutines, Invoke, SendMessage, Instantiate, Destroy and the resource registry.
// Engine is not a Unity type: it is the handle the player program and the tests drive.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Objects live in static lists: roots holds the top-level scene objects and behaviours holds
    /// every MonoBehaviour, while separate queues hold pending Invoke calls, coroutines and delayed
    /// destroys. Building a scene or a clone raises the suspended counter, so Awake and OnEnable
    /// wait until the whole tree exists; Activate then walks that tree. RunFrame advances time and
    /// input and loads any scene requested in the previous frame. It then runs Start, Update, due
    /// invokes, coroutines, LateUpdate, end-of-frame coroutines and the destroy queue, in that
    /// order. Life-cycle methods are looked up by name through a reflection cache keyed by type and
    /// name, and any exception they throw is logged rather than passed on.
    /// </summary>
    public static class Engine
    {
        /// <summary>Game time of one frame, in seconds.</summary>
        public static float FrameTime = 1f / 60f;

        /// <summary>Folder under which persistentDataPath and temporaryCachePath lie.</summary>
        public static string DataFolder = Path.Combine(Directory.GetCurrentDirectory(), "player-data");

        /// <summary>Length given to placeholder audio clips, which have no sound behind them.</summary>
        public static float PlaceholderClipLength = 2f;

        public static Action<string> Output = Console.WriteLine;

        public static bool QuitRequested { get; internal set; }

        private static readonly List<GameObject> roots = new List<GameObject>();
        private static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        private static readonly Dictionary<string, Action> sceneBuilders = new Dictionary<string, Action>();
        private static readonly Dictionary<string, Func<GameObject>> prefabBuilders = new Dictionary<string, Func<GameObject>>();
        private static readonly List<string> prefabOrder = new List<string>();
        private static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
        private static readonly List<Invocation> invokes = new List<Invocation>();
        private static readonly List<Routine> routines = new List<Routine>();
        private static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
        private static readonly Dictionary<(Type, string), MethodInfo> methodCache = new Dictionary<(Type, string), MethodInfo>();
        private static readonly Stopwatch clock = Stopwatch.StartNew();
        private static int buildingAssets;
        private static int suspended;
        private static string activeScene = string.Empty;
        private static string pendingScene;
        private static AsyncOperation pendingAsync;
        private static string pendingAsyncScene;
        private static double nextFrameAt;
        private static readonly HashSet<KeyCode> pendingKeys = new HashSet<KeyCode>();
        private static readonly HashSet<int> pendingButtons = new HashSet<int>();

        private sealed class Invocation
        {
            public MonoBehaviour owner;
            public string method;
            public float time;
        }

        private sealed class Routine
        {
            public MonoBehaviour owner;
            public readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
            public object wait;
            public float resumeAt;
            public int waitFrame;
            public Coroutine handle;
        }

        // ---------------------------------------------------------------- registries

        public static void RegisterScene(string name, Action build) { sceneBuilders[name] = build; }

        /// <summary>The prefab is built on first load, as an asset outside every scene.</summary>
        public static void RegisterPrefab(string path, Func<GameObject> build)
        {
            if (!prefabBuilders.ContainsKey(path))
            {
                prefabOrder.Add(path);
            }
            prefabBuilders[path] = build;
        }

        public static void RegisterAsset(string path, Object asset) { assets[path] = asset; }

        public static string ActiveScene { get { return activeScene; } }

        public static IEnumerable<GameObject> Roots { get { return roots.ToArray(); } }

        public static void PressMouseButton(int button, Vector3 at) { pendingButtons.Add(button); Input.mousePosition = at; }

        public static void PressKey(KeyCode key) { pendingKeys.Add(key); }

        // ---------------------------------------------------------------- frames

        public static void LoadFirstScene(string name)
        {
            DoLoadScene(name);
        }

        public static void RunFrames(int count)
        {
            for (int i = 0; i < count && !QuitRequested; i++)
            {
                RunFrame();
            }
        }

        public static void RunFrame()
        {
            // Each frame also takes FrameTime of wall time, as on a device.
            double now = clock.Elapsed.TotalSeconds;
            if (nextFrameAt > now)
            {
                System.Threading.Thread.Sleep(TimeSpan.FromSeconds(nextFrameAt - now));
            }
            nextFrameAt = Math.Max(nextFrameAt, now) + FrameTime;

            Time.frameCount++;
            Time.deltaTime = FrameTime * Time.timeScale;
            Time.time += Time.deltaTime;
            Input.BeginFrame(pendingButtons, pendingKeys);
            pendingButtons.Clear();
            pendingKeys.Clear();

            if (pendingScene != null)
            {
                string scene = pendingScene;
                pendingScene = null;
                DoLoadScene(scene);
                if (pendingAsync != null && pendingAsyncScene == scene)
                {
                    pendingAsync.Finish();
                    pendingAsync = null;
                }
            }

            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (!mb.started && mb.awoken && Alive(mb))
                {
                    mb.started = true;
                    object result = Call(mb, "Start", null);
                    if (result is IEnumerator)
                    {
                        StartCoroutine(mb, (IEnumerator)result);
                    }
                }
            }
            // Only Start, Update and LateUpdate are called from this loop. FixedUpdate and OnGUI
            // are never called here, unlike Unity, which calls FixedUpdate on its physics steps
            // and OnGUI on GUI events.
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (mb.started && Alive(mb))
                {
                    Call(mb, "Update", null);
                }
            }
            RunInvokes();
            ResumeRoutines(false);
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (mb.started && Alive(mb))
                {
                    Call(mb, "LateUpdate", null);
                }
            }
            ResumeRoutines(true);
            RunDestroyQueue();

            if (pendingAsync != null)
            {
                pendingAsync.progress = 0.9f;
                if (pendingAsync.allowSceneActivation && pendingScene == null)
                {
                    pendingScene = pendingAsyncScene;
                }
            }
        }

        private static bool Alive(MonoBehaviour mb)
        {
            return !mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy;
        }

        // ---------------------------------------------------------------- scenes

        internal static void LoadScene(string name)
        {
            pendingScene = name;
        }

        internal static AsyncOperation LoadSceneAsync(string name)
        {
            pendingAsync = new AsyncOperation();
            pendingAsyncScene = name;
            return pendingAsync;
        }

        private static void DoLoadScene(string name)
        {
            Action build;
            if (!sceneBuilders.TryGetValue(name, out build))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            foreach (GameObject root in roots.ToArray())
            {
                if (!root.keptOnLoad)
                {
                    DestroyNow(root);
                }
            }
            activeScene = name;
            int first = roots.Count;
            suspended++;
            try
            {
                build();
            }
            catch (Exception e)
            {
                LogException(e, "scene " + name);
            }
            finally
            {
                suspended--;
            }
            foreach (GameObject root in roots.Skip(first).ToArray())
            {
                if (root.activeInHierarchy)
                {
                    Activate(root);
                }
            }
        }

        // ---------------------------------------------------------------- object life cycle

        internal static void OnCreated(GameObject go)
        {
            if (buildingAssets > 0)
            {
                go.isAsset = true;
            }
            else
            {
                roots.Add(go);
            }
        }

        internal static void OnComponentAdded(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb == null)
            {
                return;
            }
            behaviours.Add(mb);
            if (suspended == 0 && c.gameObject.activeInHierarchy)
            {
                AwakeAndEnable(mb);
            }
        }

        internal static void OnActiveChanged(GameObject go, bool was)
        {
            if (suspended > 0)
            {
                return;
            }
            bool now = go.activeInHierarchy;
            if (!was && now)
            {
                Activate(go);
            }
            else if (was && !now)
            {
                Deactivate(go);
            }
        }

        internal static void OnParentChanged(GameObject go, bool was)
        {
            if (go.transform.parent != null)
            {
                roots.Remove(go);
            }
            else if (!go.isAsset && !roots.Contains(go))
            {
                roots.Add(go);
            }
            OnActiveChanged(go, was);
        }

        internal static void OnEnabledChanged(Behaviour b)
        {
            MonoBehaviour mb = b as MonoBehaviour;
            if (mb == null || suspended > 0 || !mb.awoken || !mb.gameObject.activeInHierarchy)
            {
                return;
            }
            if (mb.enabled)
            {
                Enable(mb);
            }
            else
            {
                Disable(mb);
            }
        }

        private static void Enable(MonoBehaviour mb)
        {
            if (!mb.onEnableCalled)
            {
                mb.onEnableCalled = true;
                Call(mb, "OnEnable", null);
            }
        }

        private static void Disable(MonoBehaviour mb)
        {
            if (mb.onEnableCalled)
            {
                mb.onEnableCalled = false;
                Call(mb, "OnDisable", null);
            }
        }

        private static void AwakeAndEnable(MonoBehaviour mb)
        {
            if (!mb.awoken)
            {
                mb.awoken = true;
                Call(mb, "Awake", null);
            }
            if (mb.enabled && !mb.destroyed && mb.gameObject.activeInHierarchy)
            {
                Enable(mb);
            }
        }

        private static void Activate(GameObject go)
        {
            foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
            {
                if (!go.activeInHierarchy)
                {
                    return;
                }
                AwakeAndEnable(mb);
            }
            foreach (Transform child in go.transform)
            {
                if (child.gameObject.activeInHierarchy)
                {
                    Activate(child.gameObject);
                }
            }
        }

        private static void Deactivate(GameObject go)
        {
            foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
            {
                StopCoroutines(mb);
                Disable(mb);
            }
            foreach (Transform child in go.transform)
            {
                if (child.gameObject.activeSelf)
                {
                    Deactivate(child.gameObject);
                }
            }
        }

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            if (!ReferenceEquals(obj, null))
            {
                destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + Math.Max(0f, delay)));
            }
        }

        private static void RunDestroyQueue()
        {
            foreach (KeyValuePair<Object, float> entry in destroyQueue.ToArray())
            {
                if (Due(entry.Value))
                {
                    destroyQueue.Remove(entry);
                    if (!entry.Key.destroyed)
                    {
                        if (entry.Key is GameObject)
                        {
                            DestroyNow((GameObject)entry.Key);
                        }
                        else if (entry.Key is Component)
                        {
                            DestroyComponent((Component)entry.Key);
                        }
                    }
                }
            }
        }

        private static void DestroyNow(GameObject go)
        {
            if (go.activeInHierarchy)
            {
                Deactivate(go);
            }
            DestroyTree(go);
            if (go.transform.parent != null)
            {
                go.transform.parent.children.Remove(go.transform);
            }
            roots.Remove(go);
        }

        private static void DestroyTree(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                DestroyComponent(c);
            }
            foreach (Transform child in go.transform)
            {
                DestroyTree(child.gameObject);
            }
            go.destroyed = true;
        }

        private static void DestroyComponent(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null)
            {
                StopCoroutines(mb);
                invokes.RemoveAll(i => i.owner == mb);
                Disable(mb);
                if (mb.awoken)
                {
                    Call(mb, "OnDestroy", null);
                }
                behaviours.Remove(mb);
            }
            c.destroyed = true;
            if (!(c is Transform))
            {
                c.gameObject.components.Remove(c);
            }
        }

        /// <summary>Removes every object, pending call and registry entry (for a fresh start).</summary>
        public static void Reset()
        {
            foreach (GameObject root in roots.ToArray())
            {
                DestroyNow(root);
            }
            roots.Clear();
            behaviours.Clear();
            invokes.Clear();
            routines.Clear();
            destroyQueue.Clear();
            sceneBuilders.Clear();
            prefabBuilders.Clear();
            prefabOrder.Clear();
            assets.Clear();
            placeholders.Clear();
            activeScene = string.Empty;
            pendingScene = null;
            pendingAsync = null;
            QuitRequested = false;
            Time.time = 0f;
            Time.frameCount = 0;
        }

        // ---------------------------------------------------------------- find, messages, calls

        internal static GameObject Find(string name)
        {
            foreach (GameObject root in roots.ToArray())
            {
                GameObject found = FindIn(root, name);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        private static GameObject FindIn(GameObject go, string name)
        {
            if (!go.activeInHierarchy)
            {
                return null;
            }
            if (go.name == name)
            {
                return go;
            }
            foreach (Transform child in go.transform)
            {
                GameObject found = FindIn(child.gameObject, name);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        internal static void SendMessage(GameObject go, string methodName, object value, bool requireReceiver)
        {
            bool received = false;
            foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
            {
                MethodInfo method = FindMethod(mb.GetType(), methodName);
                if (method == null)
                {
                    continue;
                }
                received = true;
                ParameterInfo[] parameters = method.GetParameters();
                object[] args = null;
                if (parameters.Length == 1)
                {
                    object arg = value;
                    // A string argument is converted to the parameter's type with the invariant
                    // culture, so the value "3" reaches an int parameter as 3. Unity's SendMessage
                    // does no such conversion.
                    if (arg is string && parameters[0].ParameterType != typeof(string) && parameters[0].ParameterType != typeof(object))
                    {
                        arg = Convert.ChangeType(arg, parameters[0].ParameterType, System.Globalization.CultureInfo.InvariantCulture);
                    }
                    args = new[] { arg };
                }
                Invoke(mb, method, args);
            }
            if (!received && requireReceiver)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver! (" + go.name + ")");
            }
        }

        /// <summary>Whether a behaviour of go has a method of that name that SendMessage can call.</summary>
        public static bool HasMethod(GameObject go, string methodName)
        {
            return go.GetComponents<MonoBehaviour>().Any(mb => FindMethod(mb.GetType(), methodName) != null);
        }

        /// <summary>Whether every enabled behaviour of go has had its Start.</summary>
        public static bool HasStarted(GameObject go)
        {
            return go.GetComponents<MonoBehaviour>().All(mb => !mb.enabled || mb.started);
        }

        internal static object CallByName(MonoBehaviour mb, string methodName, object[] args)
        {
            MethodInfo method = FindMethod(mb.GetType(), methodName);
            if (method == null)
            {
                Debug.LogError("Trying to call method " + mb.GetType().Name + "." + methodName + " but it does not exist");
                return null;
            }
            return Invoke(mb, method, args);
        }

        private static object Call(MonoBehaviour mb, string methodName, object[] args)
        {
            MethodInfo method = FindMethod(mb.GetType(), methodName);
            return method == null ? null : Invoke(mb, method, args);
        }

        private static object Invoke(MonoBehaviour mb, MethodInfo method, object[] args)
        {
            try
            {
                return method.Invoke(mb, args);
            }
            catch (TargetInvocationException e)
            {
                LogException(e.InnerException ?? e, mb.GetType().Name + "." + method.Name);
            }
            catch (Exception e)
            {
                LogException(e, mb.GetType().Name + "." + method.Name);
            }
            return null;
        }

        /// <summary>The most derived method of that name, public or not, as Unity finds it.</summary>
        private static MethodInfo FindMethod(Type type, string name)
        {
            var key = (type, name);
            MethodInfo found;
            if (methodCache.TryGetValue(key, out found))
            {
                return found;
            }
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition);
                if (found != null)
                {
                    break;
                }
            }
            methodCache[key] = found;
            return found;
        }

        public static void LogException(Exception e, string context)
        {
            Output("Exception: " + e.GetType().Name + ": " + e.Message + " (in " + context + ")");
            foreach (string line in (e.StackTrace ?? string.Empty).Split('\n'))
            {
                if (line.Trim().Length > 0 && !line.Contains("System.Reflection") && !line.Contains("System.RuntimeMethodHandle"))
                {
                    Output("    " + line.Trim());
                }
            }
        }

        // ---------------------------------------------------------------- invoke

        internal static void AddInvoke(MonoBehaviour mb, string method, float delay)
        {
            invokes.Add(new Invocation { owner = mb, method = method, time = Time.time + delay });
        }

        /// <summary>Due at or before the current frame's time.</summary>
        private static bool Due(float at)
        {
            return at <= Time.time + 1e-6f;
        }

        private static void RunInvokes()
        {
            foreach (Invocation inv in invokes.OrderBy(i => i.time).ToArray())
            {
                if (!Due(inv.time))
                {
                    continue;
                }
                invokes.Remove(inv);
                if (!inv.owner.destroyed)
                {
                    CallByName(inv.owner, inv.method, null);
                }
            }
        }

        // ---------------------------------------------------------------- coroutines

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine handle = new Coroutine();
            if (routine == null)
            {
                handle.done = true;
                return handle;
            }
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                handle.done = true;
                return handle;
            }
            Routine r = new Routine { owner = owner, handle = handle };
            r.stack.Push(routine);
            routines.Add(r);
            Advance(r);
            return handle;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Routine r in routines.Where(x => x.owner == owner).ToArray())
            {
                r.handle.done = true;
                routines.Remove(r);
            }
        }

        private static void Advance(Routine r)
        {
            while (r.stack.Count > 0)
            {
                IEnumerator top = r.stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    LogException(e, r.owner.GetType().Name + " coroutine");
                    moved = false;
                    r.stack.Clear();
                    break;
                }
                if (!moved)
                {
                    r.stack.Pop();
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator)
                {
                    r.stack.Push((IEnumerator)current);
                    continue;
                }
                r.wait = current;
                r.waitFrame = Time.frameCount;
                if (current is WaitForSeconds)
                {
                    r.resumeAt = Time.time + ((WaitForSeconds)current).seconds;
                }
                return;
            }
            r.handle.done = true;
            routines.Remove(r);
        }

        private static void ResumeRoutines(bool endOfFrame)
        {
            foreach (Routine r in routines.ToArray())
            {
                if (!routines.Contains(r))
                {
                    continue;
                }
                if (r.owner.destroyed || !r.owner.gameObject.activeInHierarchy)
                {
                    routines.Remove(r);
                    continue;
                }
                object w = r.wait;
                bool ready;
                if (endOfFrame)
                {
                    ready = w is WaitForEndOfFrame;
                }
                else if (w is WaitForEndOfFrame)
                {
                    ready = false;
                }
                else if (w is WaitForSeconds)
                {
                    ready = Due(r.resumeAt);
                }
                else if (w is Coroutine)
                {
                    ready = ((Coroutine)w).done;
                }
                else if (w is WWW)
                {
                    ready = ((WWW)w).isDone;
                }
                else if (w is AsyncOperation)
                {
                    ready = ((AsyncOperation)w).isDone;
                }
                else
                {
                    ready = r.waitFrame < Time.frameCount;
                }
                if (ready)
                {
                    Advance(r);
                }
            }
        }

        // ---------------------------------------------------------------- resources

        internal static Object LoadResource(string path, Type type)
        {
            Func<GameObject> build;
            Object found;
            if (assets.TryGetValue(path, out found) && (type == null || type.IsInstanceOfType(found)))
            {
                return found;
            }
            if ((type == null || type == typeof(GameObject) || type == typeof(Object)) && prefabBuilders.TryGetValue(path, out build))
            {
                buildingAssets++;
                try
                {
                    found = build();
                }
                finally
                {
                    buildingAssets--;
                }
                if (found != null)
                {
                    assets[path] = found;
                }
                return found;
            }
            if (type == null || type == typeof(TextAsset) || type == typeof(Object))
            {
                string folder = Path.Combine(AppContext.BaseDirectory, "Resources");
                // Only these four extensions are tried, in this order, and the first file found
                // wins: with both a.txt and a.json present, a.txt is returned. Every file is read
                // as text, so a .bytes file also arrives as a string. Unity also accepts other
                // text extensions, such as .csv, .html and .yaml.
                foreach (string ext in new[] { ".txt", ".json", ".xml", ".bytes" })
                {
                    string file = Path.Combine(folder, path + ext);
                    if (File.Exists(file))
                    {
                        return new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
                    }
                }
            }
            // A missing sprite, texture, font or audio clip gives a blank placeholder named after
            // the path instead of null. The placeholder is cached per type and path, so repeated
            // loads return the same object. Unity's Resources.Load gives null for a path with no
            // asset.
            if (type != null && (type == typeof(Sprite) || type == typeof(Texture2D) || type == typeof(Texture) || type == typeof(Font) || type == typeof(AudioClip)))
            {
                return Placeholder(path, type);
            }
            return null;
        }

        private static readonly Dictionary<string, Object> placeholders = new Dictionary<string, Object>();

        /// <summary>Missing art: a blank object named after its path.</summary>
        private static Object Placeholder(string path, Type type)
        {
            string key = type.Name + ":" + path;
            Object p;
            if (!placeholders.TryGetValue(key, out p))
            {
                if (type == typeof(Sprite))
                {
                    p = Sprite.Create(new Texture2D(100, 100), new Rect(0f, 0f, 100f, 100f), new Vector2(0.5f, 0.5f));
                }
                else if (type == typeof(AudioClip))
                {
                    p = new AudioClip { length = PlaceholderClipLength };
                }
                else
                {
                    p = (Object)Activator.CreateInstance(type == typeof(Texture) ? typeof(Texture2D) : type, true);
                }
                p.name = path;
                placeholders[key] = p;
            }
            return p;
        }

        internal static Object[] LoadAllResources(string path)
        {
            string prefix = path.TrimEnd('/') + "/";
            List<Object> result = new List<Object>();
            // Only registered prefabs that lie directly in the folder are loaded, in registration
            // order. For the path "ui", the prefix is "ui/": the key "ui/button" is taken, while
            // "ui/menu/item" is skipped because a '/' follows the prefix. Assets given to
            // RegisterAsset and text files under Resources are left out, whereas Unity's
            // Resources.LoadAll returns every kind of asset in the folder.
            foreach (string key in prefabOrder)
            {
                if (key.StartsWith(prefix, StringComparison.Ordinal) && key.IndexOf('/', prefix.Length) < 0)
                {
                    Object o = LoadResource(key, null);
                    if (o != null)
                    {
                        result.Add(o);
                    }
                }
            }
            return result.ToArray();
        }

        // ---------------------------------------------------------------- instantiate

        internal static Object Clone(Object original)
        {
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                // An object that is neither a game object nor a component comes back as the same
                // instance rather than a copy. Unity's Instantiate copies any Object.
                return original;
            }
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
            GameObject copy;
            suspended++;
            try
            {
                copy = CloneTree(source, null, map, pairs);
                copy.name = source.name + "(Clone)";
                foreach (KeyValuePair<Component, Component> pair in pairs)
                {
                    CopyFields(pair.Key, pair.Value, map);
                }
            }
            finally
            {
                suspended--;
            }
            if (copy.activeInHierarchy)
            {
                Activate(copy);
            }
            return original is GameObject ? copy : map[original];
        }

        private static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            GameObject copy = new GameObject(source.name);
            copy.tag = source.tag;
            if (!source.activeSelf)
            {
                copy.SetActive(false);
            }
            map[source] = copy;
            map[source.transform] = copy.transform;
            if (parent != null)
            {
                copy.transform.SetParent(parent, false);
            }
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            copy.transform.localScale = source.transform.localScale;
            foreach (Component c in source.components)
            {
                if (c is Transform || c.destroyed)
                {
                    continue;
                }
                Component clone = copy.AddComponent(c.GetType());
                map[c] = clone;
                pairs.Add(new KeyValuePair<Component, Component>(c, clone));
            }
            foreach (Transform child in source.transform)
            {
                CloneTree(child.gameObject, copy.transform, map, pairs);
            }
            return copy;
        }

        /// <summary>
        /// Engine holders keep their whole state; scripts keep their serialized fields (public or
        /// [SerializeField]). References into the cloned tree point into the copy.
        /// </summary>
        private static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            Assembly engine = typeof(Engine).Assembly;
            for (Type t = from.GetType(); t != typeof(Component) && t != null; t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsNotSerialized || f.IsInitOnly || (f.FieldType.IsArray && f.FieldType.GetArrayRank() > 1))
                    {
                        continue;
                    }
                    bool engineField = t.Assembly == engine;
                    if (!engineField && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null)
                    {
                        continue;
                    }
                    f.SetValue(to, Remap(f.GetValue(from), map, engineField));
                }
            }
        }

        private static object Remap(object value, Dictionary<Object, Object> map, bool copyCollections)
        {
            Object o = value as Object;
            if (o != null)
            {
                Object mapped;
                return map.TryGetValue(o, out mapped) ? mapped : o;
            }
            Array array = value as Array;
            if (array != null)
            {
                Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    copy.SetValue(Remap(array.GetValue(i), map, false), i);
                }
                return copy;
            }
            if (value is IList && value.GetType().IsGenericType)
            {
                IList copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in (IList)value)
                {
                    copy.Add(Remap(item, map, false));
                }
                return copy;
            }
            // On script fields, a dictionary is not copied: like any other plain class value, the
            // same instance is handed on, so the original and the clone share it. Unity does not
            // serialize dictionaries, so its clone keeps whatever its field initializer made.
            if (copyCollections && value is IDictionary)
            {
                IDictionary copy = (IDictionary)Activator.CreateInstance(value.GetType());
                foreach (DictionaryEntry e in (IDictionary)value)
                {
                    copy[e.Key] = e.Value;
                }
                return copy;
            }
            return value;
        }
    }
}
