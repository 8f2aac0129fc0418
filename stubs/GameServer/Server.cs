// Stand-in for the game's RPC server: an HTTP listener on 127.0.0.1 that answers the client's
// batched JSON calls (auth, time, user) from players kept in memory, and serves small PNG pictures.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Text.Encodings.Web;
using System.Text.Json.Nodes;
using System.Threading;

namespace GameServer
{
    public sealed class Server : IDisposable
    {
        private sealed class Target
        {
            public string Component;
            public string Method;
        }

        private sealed class Player
        {
            public string UserId;
            public string SocialId = "";
            public string League;
            public int BestHeight;
            public string BotName;
            public Target PlayerCallback;
            public Target RewardsCallback;
        }

        private static readonly string[] BotNames = { "Alex", "Maria", "Ivan", "Kate" };
        private static readonly int[] BotHeights = { 250, 160, 90, 40 };
        private const int MaxRows = 10;
        private static readonly byte[] Png = MakePng();
        private static readonly JsonSerializerOptions Plain = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        private readonly object sync = new object();
        private HttpListener listener;
        private Thread thread;
        private string baseUrl;

        // "token:<accessToken>" or "device:<deviceId>" -> user id.
        private readonly Dictionary<string, string> userByKey = new Dictionary<string, string>();
        private readonly Dictionary<string, string> userBySession = new Dictionary<string, string>();
        private readonly Dictionary<string, Player> players = new Dictionary<string, Player>();
        private readonly Dictionary<string, List<JsonArray>> outbox = new Dictionary<string, List<JsonArray>>();
        private string lastUserId;

        public string Url
        {
            get { return baseUrl + "/rpc"; }
        }

        /// <summary>The user id of the last auth.login, or null before any.</summary>
        public string LastUserId
        {
            get { lock (sync) { return lastUserId; } }
        }

        public void Start()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            baseUrl = "http://127.0.0.1:" + port;
            listener = new HttpListener();
            listener.Prefixes.Add(baseUrl + "/");
            listener.Start();
            thread = new Thread(Loop) { IsBackground = true, Name = "GameServer" };
            thread.Start();
            Console.WriteLine("[server] listening on " + Url);
        }

        public void Dispose()
        {
            if (listener != null)
            {
                listener.Close();
                listener = null;
            }
        }

        /// <summary>Moves the user to the league and queues user.LeagueUp for its next request.</summary>
        public void SendLeagueUp(string userId, string league, int prevTopPlace)
        {
            lock (sync)
            {
                Player player;
                if (players.TryGetValue(userId, out player))
                {
                    player.League = league;
                }
                Queue(userId, new Target { Component = "user", Method = "LeagueUp" },
                    new JsonObject { ["league"] = league, ["prevTopPlace"] = prevTopPlace });
            }
        }

        /// <summary>Queues the rewards through the user's sendRewardsCallback (user.GetRewards if none).</summary>
        public void SendRewards(string userId, string league, int topPlace)
        {
            lock (sync)
            {
                Player player;
                players.TryGetValue(userId, out player);
                var target = player != null && player.RewardsCallback != null
                    ? player.RewardsCallback : new Target { Component = "user", Method = "GetRewards" };
                Queue(userId, target, new JsonObject { ["league"] = league, ["topPlace"] = topPlace });
            }
        }

        private void Loop()
        {
            var current = listener;
            while (current.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = current.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                try
                {
                    Handle(context);
                }
                catch (Exception e)
                {
                    Console.WriteLine("[server] error: " + e.Message);
                    try
                    {
                        Write(context.Response, 500, "text/plain", Encoding.UTF8.GetBytes(e.Message));
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }

        private void Handle(HttpListenerContext context)
        {
            var request = context.Request;
            string path = request.Url.AbsolutePath;
            if (request.HttpMethod == "GET" && path.StartsWith("/pic/") && path.EndsWith(".png"))
            {
                Write(context.Response, 200, "image/png", Png);
                return;
            }
            if (request.HttpMethod != "POST")
            {
                Write(context.Response, 404, "text/plain", Encoding.UTF8.GetBytes("not found"));
                return;
            }

            string body;
            using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
            {
                body = reader.ReadToEnd();
            }
            JsonArray batch = null;
            try
            {
                batch = JsonNode.Parse(body) as JsonArray;
            }
            catch (JsonException)
            {
            }
            if (batch == null)
            {
                Console.WriteLine("[server] bad request: " + body);
                Write(context.Response, 400, "text/plain", Encoding.UTF8.GetBytes("expected a JSON array"));
                return;
            }

            var answer = new JsonArray();
            string setCookie = null;
            lock (sync)
            {
                string userId = null;
                var cookie = request.Cookies["session"];
                if (cookie != null)
                {
                    userBySession.TryGetValue(cookie.Value, out userId);
                }
                userId = userId ?? lastUserId;

                foreach (var item in batch)
                {
                    var call = item as JsonArray;
                    string component = call != null && call.Count > 0 ? Str(call[0]) : null;
                    string method = call != null && call.Count > 1 ? Str(call[1]) : null;
                    var args = (call != null && call.Count > 2 ? call[2] as JsonObject : null) ?? new JsonObject();
                    switch (component + "." + method)
                    {
                        case "auth.login":
                            userId = Login(args, answer);
                            string session = Guid.NewGuid().ToString("N");
                            userBySession[session] = userId;
                            setCookie = "session=" + session + "; path=/";
                            break;
                        case "time.getServerTime":
                            Reply(answer, "time.getServerTime", Cb(args["setServerTime"]),
                                new JsonObject { ["serverTime"] = (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds() });
                            break;
                        case "user.startGame":
                            StartGame(userId, args, answer);
                            break;
                        case "user.saveData":
                            SaveData(userId, args);
                            break;
                        default:
                            string text = item == null ? "null" : item.ToJsonString(Plain);
                            answer.Add(new JsonArray("system", "onError", new JsonObject
                            {
                                ["errorLevel"] = "WARNING",
                                ["errorName"] = "NotFoundMethod",
                                ["errorMessage"] = "No method " + component + "." + method,
                                ["rpcMessage"] = text
                            }));
                            Console.WriteLine("[server] " + component + "." + method + " -> system.onError NotFoundMethod");
                            break;
                    }
                }

                List<JsonArray> queued;
                if (userId != null && outbox.TryGetValue(userId, out queued))
                {
                    foreach (var message in queued)
                    {
                        answer.Add(message);
                        Console.WriteLine("[server] push " + Str(message[0]) + "." + Str(message[1]) + " -> " + userId);
                    }
                    outbox.Remove(userId);
                }
            }
            if (setCookie != null)
            {
                context.Response.Headers.Add("Set-Cookie", setCookie);
            }
            Write(context.Response, 200, "application/json", Encoding.UTF8.GetBytes(answer.ToJsonString(Plain)));
        }

        private string Login(JsonObject args, JsonArray answer)
        {
            string token = Str(args["accessToken"]);
            string key = string.IsNullOrEmpty(token) ? "device:" + Str(args["deviceId"]) : "token:" + token;
            string userId;
            if (!userByKey.TryGetValue(key, out userId))
            {
                userId = "user_" + (userByKey.Count + 1);
                userByKey[key] = userId;
            }
            lastUserId = userId;
            var version = Cb(args["setServerVersion"]);
            if (version != null)
            {
                answer.Add(new JsonArray(version.Component, version.Method,
                    new JsonObject { ["serverVersion"] = Str(args["clientVersion"]) ?? "", ["needUpdate"] = false }));
            }
            Reply(answer, "auth.login", Cb(args["setUserId"]), new JsonObject { ["userId"] = userId });
            return userId;
        }

        private void StartGame(string userId, JsonObject args, JsonArray answer)
        {
            if (userId == null)
            {
                Console.WriteLine("[server] user.startGame ignored: nobody logged in");
                return;
            }
            var player = GetPlayer(userId);
            player.SocialId = Str(args["socialId"]) ?? "";
            player.League = Str(args["league"]) ?? "";
            player.PlayerCallback = Cb(args["sendPlayerCallback"]);
            player.RewardsCallback = Cb(args["sendRewardsCallback"]);
            SetBest(player, Int(args["bestHeight"]));
            SeedBots(player.League);

            var others = players.Values.Where(p => p.League == player.League && p != player)
                .OrderByDescending(p => p.BestHeight).Take(MaxRows - 1);
            var rows = new JsonArray();
            foreach (var p in others.Append(player).OrderByDescending(p => p.BestHeight))
            {
                rows.Add(new JsonObject
                {
                    ["userId"] = p.UserId,
                    ["socialId"] = p.SocialId,
                    ["bestHeight"] = p.BestHeight,
                    ["botName"] = p.BotName ?? ""
                });
            }
            Reply(answer, "user.startGame", Cb(args["sendTableCallback"]), new JsonObject
            {
                ["listPlayers"] = rows,
                ["league"] = player.League,
                ["isFirstRun"] = Int(args["isFirstRun"])
            }, " league " + player.League + ", " + rows.Count + " rows");
        }

        private void SaveData(string userId, JsonObject args)
        {
            if (userId == null)
            {
                Console.WriteLine("[server] user.saveData ignored: nobody logged in");
                return;
            }
            int height = Int(args["bestHeight"]);
            var player = GetPlayer(userId);
            int old = player.BestHeight;
            int pushes = SetBest(player, height);
            // The uploader gets its own changed row back too.
            if (player.BestHeight > old && player.PlayerCallback != null)
            {
                Queue(userId, player.PlayerCallback, Row(player));
            }
            Console.WriteLine("[server] user.saveData " + userId + " bestHeight " + height + ", " + pushes + " overtaken");
        }

        /// <summary>
        /// Raises the best height and queues GetPlayer to each real player of the league it now
        /// overtakes. Returns how many were overtaken.
        /// </summary>
        private int SetBest(Player player, int height)
        {
            int old = player.BestHeight;
            if (height <= old)
            {
                return 0;
            }
            player.BestHeight = height;
            int count = 0;
            foreach (var other in players.Values.Where(p => p != player && p.BotName == null && p.League == player.League
                && p.League != null && p.BestHeight >= old && p.BestHeight < height && p.PlayerCallback != null).ToList())
            {
                Queue(other.UserId, other.PlayerCallback, Row(player));
                count++;
            }
            return count;
        }

        /// <summary>The player's row as GetPlayer carries it.</summary>
        private static JsonObject Row(Player player)
        {
            return new JsonObject
            {
                ["userId"] = player.UserId,
                ["socialId"] = player.SocialId,
                ["bestHeight"] = player.BestHeight,
                ["botId"] = "",
                ["isFirstRun"] = 0
            };
        }

        private Player GetPlayer(string userId)
        {
            Player player;
            if (!players.TryGetValue(userId, out player))
            {
                player = new Player { UserId = userId };
                players[userId] = player;
            }
            return player;
        }

        private void SeedBots(string league)
        {
            for (int n = 0; n < BotNames.Length; n++)
            {
                string id = "bot_" + league + "_" + n;
                if (!players.ContainsKey(id))
                {
                    players[id] = new Player
                    {
                        UserId = id, SocialId = "bot_social_" + n, League = league,
                        BestHeight = BotHeights[n], BotName = BotNames[n]
                    };
                }
            }
        }

        private void Queue(string userId, Target target, JsonObject args)
        {
            List<JsonArray> list;
            if (!outbox.TryGetValue(userId, out list))
            {
                list = new List<JsonArray>();
                outbox[userId] = list;
            }
            list.Add(new JsonArray(target.Component, target.Method, args));
        }

        private static void Reply(JsonArray answer, string call, Target target, JsonObject args, string note = null)
        {
            if (target == null)
            {
                Console.WriteLine("[server] " + call + ": no callback given");
                return;
            }
            answer.Add(new JsonArray(target.Component, target.Method, args));
            string shown = note ?? " " + string.Join(" ", args.Select(a => a.Value == null ? "" : a.Value.ToJsonString().Trim('"')));
            Console.WriteLine("[server] " + call + " -> " + target.Component + "." + target.Method + shown);
        }

        private static Target Cb(JsonNode node)
        {
            var obj = node as JsonObject;
            if (obj == null || Str(obj["componentId"]) == null || Str(obj["methodName"]) == null)
            {
                return null;
            }
            return new Target { Component = Str(obj["componentId"]), Method = Str(obj["methodName"]) };
        }

        private static string Str(JsonNode node)
        {
            var value = node as JsonValue;
            if (value == null)
            {
                return null;
            }
            string s;
            return value.TryGetValue(out s) ? s : value.ToJsonString();
        }

        private static int Int(JsonNode node)
        {
            double d;
            string s = Str(node);
            return s != null && double.TryParse(s, System.Globalization.NumberStyles.Float,
                System.Globalization.CultureInfo.InvariantCulture, out d) ? (int)d : 0;
        }

        private static void Write(HttpListenerResponse response, int status, string type, byte[] data)
        {
            response.StatusCode = status;
            response.ContentType = type;
            response.ContentLength64 = data.Length;
            response.OutputStream.Write(data, 0, data.Length);
            response.Close();
        }

        /// <summary>A 2x2 RGBA PNG: zlib-packed scanlines and CRC-checked chunks.</summary>
        private static byte[] MakePng()
        {
            byte[] raw = { 0, 200, 120, 40, 255, 40, 120, 200, 255, 0, 40, 120, 200, 255, 200, 120, 40, 255 };
            var packed = new MemoryStream();
            using (var z = new ZLibStream(packed, CompressionLevel.Optimal))
            {
                z.Write(raw, 0, raw.Length);
            }
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            Chunk(png, "IHDR", new byte[] { 0, 0, 0, 2, 0, 0, 0, 2, 8, 6, 0, 0, 0 });
            Chunk(png, "IDAT", packed.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        private static void Chunk(Stream s, string type, byte[] data)
        {
            byte[] body = Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
            uint crc = 0xFFFFFFFF;
            foreach (byte b in body)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++)
                {
                    crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
                }
            }
            BigEndian(s, (uint)data.Length);
            s.Write(body);
            BigEndian(s, ~crc);
        }

        private static void BigEndian(Stream s, uint v)
        {
            s.Write(new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v });
        }
    }
}
