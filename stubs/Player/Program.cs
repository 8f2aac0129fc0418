// The player that stands in for Unity's player and scenes: reads the options, starts the game
// server stand-in, registers the scenes and prefabs, loads the first scene and runs the typed
// commands (frames, clicks, animation events, collisions, keys) one a line.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    public sealed class Options
    {
        public string DataFolder = Path.Combine(Directory.GetCurrentDirectory(), "player-data");
        public int? Seed;
        public string LevelData;
        public string LevelKey;
        public string ServerUrl;
        public bool Offline;
        public string CommandsFile;
        public readonly Dictionary<string, string> Accounts = new Dictionary<string, string>();

        /// <summary>Reads the command line; throws ArgumentException on a bad option.</summary>
        public static Options Parse(string[] args)
        {
            Options o = new Options();
            for (int i = 0; i < args.Length; i++)
            {
                string a = args[i];
                switch (a)
                {
                    case "--data": o.DataFolder = Path.GetFullPath(Value(args, ref i)); break;
                    case "--seed": o.Seed = int.Parse(Value(args, ref i), CultureInfo.InvariantCulture); break;
                    case "--level-data": o.LevelData = Path.GetFullPath(Value(args, ref i)); break;
                    case "--level-key": o.LevelKey = Value(args, ref i); break;
                    case "--server": o.ServerUrl = Value(args, ref i); break;
                    case "--offline": o.Offline = true; break;
                    case "--account":
                        string[] parts = Value(args, ref i).Split('=');
                        if (parts.Length != 2 || (parts[0] != "vk" && parts[0] != "fb"))
                        {
                            throw new ArgumentException("--account wants vk=ID|none or fb=ID|none");
                        }
                        o.Accounts[parts[0]] = parts[1] == "none" ? null : parts[1];
                        break;
                    default:
                        if (a.StartsWith("--", StringComparison.Ordinal) || o.CommandsFile != null)
                        {
                            throw new ArgumentException("unknown option " + a);
                        }
                        o.CommandsFile = a;
                        break;
                }
            }
            return o;
        }

        private static string Value(string[] args, ref int i)
        {
            if (i + 1 >= args.Length)
            {
                throw new ArgumentException(args[i] + " needs a value");
            }
            return args[++i];
        }
    }

    public static class Program
    {
        public static int Main(string[] args)
        {
            Options options;
            try
            {
                options = Options.Parse(args);
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e.Message);
                Console.Error.WriteLine("usage: Player [--data DIR] [--seed N] [--level-data DIR] [--level-key KEY] [--server URL] [--account vk=ID|none] [--account fb=ID|none] [--offline] [COMMANDS_FILE]");
                return 2;
            }
            using (Session session = new Session(options))
            {
                try
                {
                    session.Start();
                }
                catch (ArgumentException e)
                {
                    Console.Error.WriteLine(e.Message);
                    return 2;
                }
                TextReader input = options.CommandsFile != null ? new StreamReader(options.CommandsFile) : Console.In;
                session.RunCommands(input);
            }
            return 0;
        }
    }

    /// <summary>One run of the game: the server, the engine set-up and the command loop.</summary>
    public sealed class Session : IDisposable
    {
        private readonly Options options;
        private GameServer.Server server;
        private readonly Dictionary<Animator, int> seenTriggers = new Dictionary<Animator, int>();

        public Session(Options options)
        {
            this.options = options;
        }

        public GameServer.Server Server { get { return server; } }

        public void Start()
        {
            Engine.DataFolder = options.DataFolder;
            Directory.CreateDirectory(options.DataFolder);
            if (options.Seed.HasValue)
            {
                UnityEngine.Random.InitState(options.Seed.Value);
            }
            if (options.Offline)
            {
                // Unity's Application.internetReachability is read-only and reports the device's
                // real network state. This stub lets it be set, so that with --offline the game
                // sees no connection.
                Application.internetReachability = NetworkReachability.NotReachable;
            }

            string rpcUrl = options.ServerUrl;
            if (rpcUrl == null)
            {
                server = new GameServer.Server();
                server.Start();
                rpcUrl = server.Url;
            }
            string baseUrl = rpcUrl.EndsWith("/rpc", StringComparison.Ordinal) ? rpcUrl.Substring(0, rpcUrl.Length - 4) : rpcUrl.TrimEnd('/');
            SocialStandIn.TestAccounts.PictureBase = baseUrl + "/pic/";
            foreach (KeyValuePair<string, string> account in options.Accounts)
            {
                SocialStandIn.TestAccounts.Select(account.Key, account.Value);
            }
            RegisterNetworkConfig(rpcUrl);

            Scenes.Register(options);
            Prefabs.Register();
            Engine.LoadFirstScene("login");
            // The scene's first frames run before any input, as on a device: the net client is
            // created in the first frame and started in the second.
            Engine.RunFrames(2);
        }

        /// <summary>The shipped network config with the RPC url pointed at the server in use.</summary>
        public static void RegisterNetworkConfig(string rpcUrl)
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", "network_config.json");
            if (!File.Exists(file))
            {
                Engine.Output("Warning: no shipped network config at " + file);
                return;
            }
            JsonNode config = JsonNode.Parse(File.ReadAllText(file), null, new System.Text.Json.JsonDocumentOptions { CommentHandling = System.Text.Json.JsonCommentHandling.Skip });
            JsonObject client = config["mainHttpRpcClient"] as JsonObject;
            if (client == null)
            {
                client = new JsonObject();
                config["mainHttpRpcClient"] = client;
            }
            client["url"] = rpcUrl;
            Engine.RegisterAsset("network_config", new TextAsset(config.ToJsonString()) { name = "network_config" });
        }

        public void Dispose()
        {
            if (server != null)
            {
                server.Dispose();
                server = null;
            }
        }

        /// <summary>Runs commands until the input ends, quit, or the game asks to quit.</summary>
        public void RunCommands(TextReader input)
        {
            string line;
            while (!Engine.QuitRequested && (line = input.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0 || line.StartsWith("#", StringComparison.Ordinal))
                {
                    continue;
                }
                Engine.Output("> " + line);
                if (!Execute(line))
                {
                    break;
                }
            }
        }

        /// <summary>Runs one command; false after quit.</summary>
        public bool Execute(string line)
        {
            string[] w = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
            try
            {
                switch (w[0])
                {
                    case "frames":
                        Engine.RunFrames(w.Length > 1 ? int.Parse(w[1], CultureInfo.InvariantCulture) : 1);
                        break;
                    case "click":
                        Need(w, 2);
                        Click(w[1]);
                        break;
                    case "event":
                        Need(w, 3);
                        AnimationEvent(w[1], w[2], w.Length > 3 ? string.Join(" ", w.Skip(3)) : null);
                        break;
                    case "hit":
                    case "trigger":
                        Need(w, 3);
                        Contact(w[0] == "hit", w[1], w[2], w.Length > 3 ? w[3] : "enter");
                        break;
                    case "move":
                        Need(w, 4);
                        Move(w[1], Float(w[2]), Float(w[3]));
                        break;
                    case "key":
                        Need(w, 2);
                        // Unity's Input can report any key, but this player can press only Escape;
                        // any other name is reported and nothing is pressed.
                        if (w[1] != "escape")
                        {
                            Engine.Output("Unknown key " + w[1] + " (only escape)");
                            break;
                        }
                        Engine.PressKey(KeyCode.Escape);
                        Engine.RunFrames(1);
                        break;
                    case "tap":
                        Engine.PressMouseButton(0, w.Length > 2 ? new Vector3(Float(w[1]), Float(w[2]), 0f) : Input.mousePosition);
                        Engine.RunFrames(1);
                        break;
                    case "show":
                        if (w.Length > 1)
                        {
                            ShowObject(w[1]);
                        }
                        else
                        {
                            ShowScene();
                        }
                        break;
                    case "scene":
                        Engine.Output("scene " + Engine.ActiveScene);
                        break;
                    case "server":
                        Need(w, 4);
                        ServerCommand(w[1], w[2], int.Parse(w[3], CultureInfo.InvariantCulture));
                        break;
                    case "quit":
                        return false;
                    default:
                        Engine.Output("Unknown command " + w[0] + " (frames, click, event, hit, trigger, move, key, tap, show, scene, server, quit)");
                        break;
                }
            }
            catch (FormatException)
            {
                Engine.Output("Bad number in: " + line);
            }
            catch (ArgumentException e)
            {
                Engine.Output(e.Message);
            }
            return true;
        }

        private static void Need(string[] w, int count)
        {
            if (w.Length < count)
            {
                throw new ArgumentException("Too few arguments for " + w[0]);
            }
        }

        private static float Float(string s)
        {
            return float.Parse(s, CultureInfo.InvariantCulture);
        }

        private static GameObject Find(string name)
        {
            GameObject go = GameObject.Find(name);
            if (go == null)
            {
                Engine.Output("No active object named " + name);
            }
            return go;
        }

        private static void Click(string name)
        {
            GameObject go = Find(name);
            if (go == null)
            {
                return;
            }
            if (!Engine.HasMethod(go, "OnMouseDown"))
            {
                Engine.Output(name + " has no OnMouseDown (not clickable)");
                return;
            }
            // Unity sends OnMouseDown only to an object with an enabled collider.
            Collider2D collider = go.GetComponent<Collider2D>();
            if (collider == null || !collider.enabled)
            {
                Engine.Output(name + (collider == null ? " has no Collider2D" : "'s Collider2D is disabled") + " (not clickable)");
                return;
            }
            // A button shown since the last frame is on screen only after one more frame.
            if (!Engine.HasStarted(go))
            {
                Engine.RunFrames(1);
            }
            Animator animator = go.GetComponent<Animator>();
            int before = animator != null ? animator.TriggerHistory.Count : 0;
            // Unity raises OnMouseDown itself when the mouse button goes down over the collider,
            // after a raycast that any collider in front can block. Here the message goes straight
            // to the named object, with no screen position and no hit test.
            go.SendMessage("OnMouseDown", null, SendMessageOptions.DontRequireReceiver);
            // The button's "down" clip raises these two events when it plays.
            if (animator != null && animator.TriggerHistory.Skip(before).Contains("down"))
            {
                // In Unity these events fire when the clip reaches their key times, frames later.
                // Here both are sent at once, right after OnMouseDown, and only when the click set
                // the down trigger.
                go.SendMessage("ButtonDownAnimEventStart", null, SendMessageOptions.DontRequireReceiver);
                go.SendMessage("ButtonDownAnimEventEnd", null, SendMessageOptions.DontRequireReceiver);
            }
        }

        private static void AnimationEvent(string name, string method, string arg)
        {
            GameObject go = Find(name);
            if (go == null)
            {
                return;
            }
            if (!Engine.HasMethod(go, method))
            {
                Engine.Output("No script on " + name + " has " + method);
                return;
            }
            go.SendMessage(method, arg, SendMessageOptions.DontRequireReceiver);
        }

        private static void Contact(bool collision, string name, string otherName, string phase)
        {
            string suffix = phase == "enter" ? "Enter2D" : phase == "stay" ? "Stay2D" : phase == "exit" ? "Exit2D" : null;
            if (suffix == null)
            {
                Engine.Output("Phase must be enter, stay or exit");
                return;
            }
            GameObject go = Find(name);
            GameObject other = Find(otherName);
            if (go == null || other == null)
            {
                return;
            }
            Collider2D collider = other.GetComponent<Collider2D>();
            if (collider == null)
            {
                Engine.Output(otherName + " has no Collider2D");
                return;
            }
            // Unity reports contacts only between enabled colliders.
            Collider2D own = go.GetComponent<Collider2D>();
            if (!collider.enabled || (own != null && !own.enabled))
            {
                Engine.Output("A Collider2D of " + name + " or " + otherName + " is disabled (no contact)");
                return;
            }
            string method = (collision ? "OnCollision" : "OnTrigger") + suffix;
            if (!Engine.HasMethod(go, method))
            {
                Engine.Output("No script on " + name + " has " + method);
                return;
            }
            // Unity sends the matching contact message to the scripts on both objects, and only
            // when at least one of them has a Rigidbody2D. Here only the first named object gets
            // it, and no Rigidbody2D is needed.
            go.SendMessage(method, collision ? new Collision2D(collider) : (object)collider, SendMessageOptions.DontRequireReceiver);
        }

        private static void Move(string name, float x, float y)
        {
            GameObject go = Find(name);
            if (go != null)
            {
                go.transform.position = new Vector3(x, y, go.transform.position.z);
            }
        }

        private void ServerCommand(string what, string league, int place)
        {
            if (server == null)
            {
                Engine.Output("The server runs elsewhere (--server); it can't be told from here");
                return;
            }
            string user = server.LastUserId;
            if (user == null)
            {
                Engine.Output("No user has logged in to the server yet");
                return;
            }
            if (what == "leagueup")
            {
                server.SendLeagueUp(user, league, place);
            }
            else if (what == "rewards")
            {
                server.SendRewards(user, league, place);
            }
            else
            {
                Engine.Output("Unknown server command " + what + " (leagueup, rewards)");
                return;
            }
            Engine.Output("server " + what + " " + league + " " + place + " queued for user " + user);
        }

        // ------------------------------------------------------------ show

        private void ShowScene()
        {
            Engine.Output("scene " + Engine.ActiveScene);
            foreach (GameObject root in Engine.Roots)
            {
                ShowTexts(root, root.name);
            }
        }

        private void ShowTexts(GameObject go, string path)
        {
            if (!go.activeInHierarchy)
            {
                return;
            }
            string text = TextOf(go);
            if (!string.IsNullOrEmpty(text))
            {
                Engine.Output("  " + path + ": \"" + OneLine(text) + "\"");
            }
            Animator animator = go.GetComponent<Animator>();
            if (animator != null)
            {
                int seen;
                seenTriggers.TryGetValue(animator, out seen);
                if (animator.TriggerHistory.Count > seen)
                {
                    Engine.Output("  " + path + ": triggers " + string.Join(", ", animator.TriggerHistory.Skip(seen)));
                    seenTriggers[animator] = animator.TriggerHistory.Count;
                }
            }
            foreach (Transform child in go.transform)
            {
                ShowTexts(child.gameObject, path + "/" + child.name);
            }
        }

        private static string TextOf(GameObject go)
        {
            Text text = go.GetComponent<Text>();
            if (text != null && text.enabled && !string.IsNullOrEmpty(text.text))
            {
                return text.text;
            }
            TextMesh mesh = go.GetComponent<TextMesh>();
            return mesh != null ? mesh.text : null;
        }

        private static string OneLine(string s)
        {
            return s.Replace("\r", string.Empty).Replace("\n", "\\n");
        }

        private void ShowObject(string name)
        {
            GameObject go = Find(name);
            if (go != null)
            {
                ShowTree(go, "");
            }
        }

        private void ShowTree(GameObject go, string indent)
        {
            Vector3 p = go.transform.position;
            Engine.Output(indent + go.name + " (" + F(p.x) + ", " + F(p.y) + ", " + F(p.z) + ")" + (go.tag != "Untagged" ? " tag " + go.tag : ""));
            foreach (Component c in go.GetComponents<Component>())
            {
                if (c is Transform)
                {
                    continue;
                }
                Engine.Output(indent + "  " + Describe(c));
            }
            foreach (Transform child in go.transform)
            {
                if (child.gameObject.activeSelf)
                {
                    ShowTree(child.gameObject, indent + "  ");
                }
            }
        }

        private static string F(float v)
        {
            return v.ToString("0.##", CultureInfo.InvariantCulture);
        }

        private static string Describe(Component c)
        {
            string s = c.GetType().Name;
            Behaviour b = c as Behaviour;
            Renderer r = c as Renderer;
            if ((b != null && !b.enabled) || (r != null && !r.enabled))
            {
                s += " (disabled)";
            }
            if (c is Text)
            {
                s += " \"" + OneLine(((Text)c).text) + "\"";
            }
            else if (c is TextMesh)
            {
                s += " \"" + OneLine(((TextMesh)c).text) + "\"";
            }
            else if (c is Animator)
            {
                Animator a = (Animator)c;
                s += " triggers [" + string.Join(", ", a.TriggerHistory) + "]";
                if (a.Bools.Count > 0)
                {
                    s += " bools [" + string.Join(", ", a.Bools.Select(kv => kv.Key + "=" + kv.Value)) + "]";
                }
                if (a.speed != 1f)
                {
                    s += " speed " + F(a.speed);
                }
            }
            else if (c is AudioSource)
            {
                AudioSource a = (AudioSource)c;
                s += " clip " + (a.clip != null ? a.clip.name : "none") + (a.mute ? " muted" : "") + (a.isPlaying ? " playing" : "");
            }
            else if (c is Image)
            {
                Image i = (Image)c;
                s += i.sprite != null ? " sprite " + i.sprite.name : "";
                if (i.fillAmount != 1f)
                {
                    s += " fill " + F(i.fillAmount);
                }
            }
            else if (c is Rigidbody2D)
            {
                Rigidbody2D body = (Rigidbody2D)c;
                s += (body.isKinematic ? " kinematic" : "") + " velocity (" + F(body.velocity.x) + ", " + F(body.velocity.y) + ")";
            }
            else if (c is ParticleSystem)
            {
                s += ((ParticleSystem)c).isPlaying ? " playing" : " stopped";
            }
            return s;
        }
    }
}
