// Stand-in for the Unity engine's services and plain component holders: time, input, debug log,
// application, resources, yield instructions, web requests, and the animator, audio, particle,
// sprite, camera, physics-body and collider components. No physics, rendering or animation
// engine is behind the holders: they keep the state the scripts set, and the player delivers what
// an engine would cause.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static int frameCount { get; internal set; }
        public static float timeScale { get; set; } = 1f;

        private static readonly System.Diagnostics.Stopwatch real = System.Diagnostics.Stopwatch.StartNew();

        public static float realtimeSinceStartup { get { return (float)real.Elapsed.TotalSeconds; } }
    }

    public enum KeyCode
    {
        None = 0,
        Escape = 27,
        Space = 32,
    }

    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
        Canceled,
    }

    public struct Touch
    {
        public int fingerId;
        public TouchPhase phase;
    }

    /// <summary>Input for the current frame, as the player set it before the frame.</summary>
    public static class Input
    {
        private static readonly HashSet<int> buttonsDown = new HashSet<int>();
        private static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();

        internal static void BeginFrame(IEnumerable<int> buttons, IEnumerable<KeyCode> pressed)
        {
            buttonsDown.Clear();
            buttonsDown.UnionWith(buttons);
            keys.Clear();
            keys.UnionWith(pressed);
        }

        public static bool GetMouseButtonDown(int button) { return buttonsDown.Contains(button); }
        public static bool GetKey(KeyCode key) { return keys.Contains(key); }

        /// <summary>Where the last tap was, on the screen (see Camera.ScreenToWorldPoint).</summary>
        public static Vector3 mousePosition { get; internal set; }

        public static Touch[] touches
        {
            // Only one touch is ever reported: finger 0 in the Began phase, and only in a frame
            // where mouse button 0 was set down. Unity reports each real touch with its own phase
            // and position.
            get { return buttonsDown.Contains(0) ? new[] { new Touch { fingerId = 0, phase = TouchPhase.Began } } : new Touch[0]; }
        }
    }

    /// <summary>One line on the player's output for each message.</summary>
    public static class Debug
    {
        public static void Log(object message) { Write(string.Empty, message); }
        public static void LogWarning(object message) { Write("Warning: ", message); }
        public static void LogError(object message) { Write("Error: ", message); }
        public static void LogException(Exception exception) { Engine.LogException(exception, "Debug.LogException"); }

        private static void Write(string prefix, object message)
        {
            string text = message == null ? "Null" : message.ToString();
            // Carriage returns are dropped and newlines become " | ", so every message stays on
            // one output line. Unity keeps the message's line breaks.
            Engine.Output(prefix + text.Replace("\r", string.Empty).Replace("\n", " | "));
        }
    }

    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaCarrierDataNetwork,
        ReachableViaLocalAreaNetwork,
    }

    public enum SystemLanguage
    {
        English = 10,
        Russian = 30,
        Unknown = 42,
    }

    public static class Application
    {
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
        public static string productName { get; set; } = "game";

        public static string persistentDataPath { get { return Folder("persistent"); } }
        public static string temporaryCachePath { get { return Folder("cache"); } }

        private static string Folder(string name)
        {
            string path = Path.Combine(Engine.DataFolder, name);
            Directory.CreateDirectory(path);
            return path;
        }

        /// <summary>
        /// The URL is only written to the output. Unity opens it in the system browser.
        /// </summary>
        public static void OpenURL(string url) { Engine.Output("[OpenURL] " + url); }

        /// <summary>
        /// Quit only writes a line and raises the player's flag, so code after the call still runs.
        /// In Unity, a built player closes the application.
        /// </summary>
        public static void Quit()
        {
            Engine.Output("[Application] Quit");
            Engine.QuitRequested = true;
        }
    }

    public static class SystemInfo
    {
        /// <summary>Stable for one data folder, as a device keeps its id.</summary>
        public static string deviceUniqueIdentifier
        {
            get
            {
                string file = Path.Combine(Engine.DataFolder, "device_id");
                if (!File.Exists(file))
                {
                    Directory.CreateDirectory(Engine.DataFolder);
                    File.WriteAllText(file, Guid.NewGuid().ToString("N"));
                }
                return File.ReadAllText(file).Trim();
            }
        }
    }

    public static class Handheld
    {
        /// <summary>
        /// Vibrate only writes a line and no device vibrates, unlike Unity on a handheld.
        /// </summary>
        public static void Vibrate() { Engine.Output("[Handheld] vibrate"); }
    }

    public static class Resources
    {
        public static Object Load(string path) { return Engine.LoadResource(path, null); }
        public static T Load<T>(string path) where T : Object { return Engine.LoadResource(path, typeof(T)) as T; }
        public static Object[] LoadAll(string path) { return Engine.LoadAllResources(path); }
    }

    // ------------------------------------------------------------------ yield instructions

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal bool done;
    }

    public class AsyncOperation : YieldInstruction
    {
        public float progress { get; internal set; }
        public bool isDone { get; private set; }
        public bool allowSceneActivation { get; set; } = true;

        internal void Finish()
        {
            progress = 1f;
            isDone = true;
        }
    }

    /// <summary>
    /// A real HTTP GET; the texture has the size in the PNG header of the bytes that came, or after
    /// a failed GET it is Unity's 8x8 error texture and error says why.
    /// </summary>
    public sealed class WWW : IDisposable
    {
        private static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        private readonly Task<byte[]> request;

        public WWW(string url)
        {
            this.url = url;
            request = Get(url);
        }

        public string url { get; private set; }
        public bool isDone { get { return request.IsCompleted; } }
        public string error { get; private set; }

        public Texture2D texture
        {
            get
            {
                byte[] png = request.Result;
                return png == null ? new Texture2D(8, 8) { name = "error " + url } : new Texture2D(BigEndian(png, 16), BigEndian(png, 20)) { name = url };
            }
        }

        /// <summary>Nothing is held but the finished request's bytes.</summary>
        public void Dispose()
        {
        }

        private async Task<byte[]> Get(string url)
        {
            try
            {
                return await client.GetByteArrayAsync(url);
            }
            catch (Exception e)
            {
                error = e.Message;
                return null;
            }
        }

        private static int BigEndian(byte[] data, int at)
        {
            return data[at] << 24 | data[at + 1] << 16 | data[at + 2] << 8 | data[at + 3];
        }
    }

    // ------------------------------------------------------------------ assets

    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }
        public string text { get; private set; }
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D() : this(1, 1) { }
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public class Sprite : Object
    {
        public Rect rect { get; private set; }
        public float pixelsPerUnit { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
        {
            return new Sprite { rect = rect, pixelsPerUnit = pixelsPerUnit, name = texture != null ? texture.name : string.Empty };
        }
    }

    public class Font : Object
    {
    }

    public class AudioClip : Object
    {
        public float length { get; internal set; }
    }

    // ------------------------------------------------------------------ component holders

    /// <summary>Keeps parameters and records triggers; plays no clips.</summary>
    public class Animator : Behaviour
    {
        private readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        private readonly List<string> triggers = new List<string>();

        public float speed { get; set; } = 1f;
        public bool isInitialized { get { return isActiveAndEnabled; } }

        /// <summary>Every trigger set so far, oldest first (read by the player's show command).</summary>
        public IList<string> TriggerHistory { get { return triggers; } }

        /// <summary>The bool parameters set so far (read by the player's show command).</summary>
        public IDictionary<string, bool> Bools { get { return bools; } }

        /// <summary>
        /// Every call is appended to the list and nothing consumes it. In Unity, a trigger is a
        /// parameter that stays set until a transition uses it.
        /// </summary>
        public void SetTrigger(string name) { triggers.Add(name); }
        public void SetBool(string name, bool value) { bools[name] = value; }
        /// <summary>
        /// The empty body means no state changes and no clip plays, unlike Unity, which jumps to
        /// the named state.
        /// </summary>
        public void Play(string stateName, int layer, float normalizedTime) { }
    }

    /// <summary>Plays for the clip's length (or until stopped when looping).</summary>
    public class AudioSource : Behaviour
    {
        private float startedAt = -1f;

        public AudioClip clip { get; set; }
        public bool mute { get; set; }
        public bool loop { get; set; }

        public bool isPlaying
        {
            get { return startedAt >= 0f && clip != null && (loop || Time.time - startedAt < clip.length); }
        }

        public void Play() { startedAt = Time.time; }
        public void Stop() { startedAt = -1f; }
    }

    public class ParticleSystem : Component
    {
        private bool playing = true;
        private bool emitting = true;

        public bool isPlaying { get { return playing; } }
        public EmissionModule emission { get { return new EmissionModule(this); } }

        public void Play() { playing = true; }
        public void Stop() { playing = false; }

        public struct EmissionModule
        {
            private readonly ParticleSystem system;

            internal EmissionModule(ParticleSystem system) { this.system = system; }

            public bool enabled
            {
                get { return system.emitting; }
                set { system.emitting = value; }
            }
        }
    }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public class TextMesh : Component
    {
        public string text { get; set; } = string.Empty;
        public Font font { get; set; }
    }

    public class Camera : Behaviour
    {
        /// <summary>The stand-in's screen has its origin at the camera, one unit a world unit.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 position) { return transform.position + position; }
    }

    /// <summary>A body the player moves; forces add to its velocity, nothing integrates them.</summary>
    public class Rigidbody2D : Component
    {
        public bool isKinematic { get; set; }
        public Vector2 velocity { get; set; }

        public void AddForce(Vector2 force)
        {
            // As in Unity, a kinematic body takes no force.
            if (isKinematic)
            {
                return;
            }
            // The force is added straight to the velocity, scaled by the frame time, and mass
            // plays no part. In Unity, a force changes velocity by force over mass and is applied
            // in the physics step.
            velocity = velocity + force * Time.deltaTime;
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
    }

    public class BoxCollider2D : Collider2D
    {
    }

    public class PolygonCollider2D : Collider2D
    {
    }

    public class CircleCollider2D : Collider2D
    {
    }

    public class Collision2D
    {
        public Collision2D(Collider2D collider) { this.collider = collider; }

        public Collider2D collider { get; private set; }
        public GameObject gameObject { get { return collider.gameObject; } }
        public Transform transform { get { return collider.transform; } }
    }
}
