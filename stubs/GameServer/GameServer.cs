// Stand-in for the game's server, which is not rebuilt here: an HttpListener on a loopback port, players in
// memory, each call the client posts applied to the player's state as its name says, amounts from the game's
// static data file; the login answer carries that file by section, only the sections whose CRC differs.
// Also answers the geo-IP look-up. Not the server's code.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public class Player
    {
        public string id_user, device, session, nick, token, language;
        public DateTime lastLogin;
        public bool firstSessionOfDay;
        public readonly Dictionary<string, int> resources = new Dictionary<string, int>();
        public readonly JObject dynamicData = new JObject();
        public readonly HashSet<string> tids = new HashSet<string>();
    }

    public static partial class Server
    {
        // Error codes of the protocol (the client's ErrorCodes hold the same numbers).
        public const int None = 0, WrongSession = 2, UnknownCall = 3, NotFound = 4, NotEnoughResources = 5, NotPaid = 6, LinkDoesNotExist = 7, BadRequest = 8;

        public static string Url { get; private set; }
        public static string Country = "ES";
        public static JObject StaticData { get; private set; }
        public static readonly List<Player> Players = new List<Player>();

        private delegate int Handler(Player player, JObject request, JObject answer);
        private static readonly Dictionary<string, Handler> _calls = new Dictionary<string, Handler>();
        private static readonly HashSet<string> _open = new HashSet<string> { "CallEcho", "CallUserRegister", "CallUserLogin" };
        private static Dictionary<string, string> _crcs;
        private static HttpListener _listener;
        private static readonly Random _random = new Random();
        private static readonly Dictionary<string, string> _links = new Dictionary<string, string>();

        public static string Start(string staticDataPath)
        {
            lock (Players)
            {
                if (_listener != null) return Url;
                StartClock();
                UnityEngine.Host.resetting += StartClock;
                StaticData = JObject.Parse(File.ReadAllText(staticDataPath));
                _crcs = StaticData.Properties().ToDictionary(p => p.Name, p => Crc(p.Value));
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                int port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
                Url = "http://127.0.0.1:" + port + "/";
                _listener = new HttpListener();
                _listener.Prefixes.Add(Url);
                _listener.Start();
                _listener.BeginGetContext(OnContext, null);
                return Url;
            }
        }

        private static string Crc(JToken section)
        {
            using (var md5 = MD5.Create())
                return BitConverter.ToString(md5.ComputeHash(Encoding.UTF8.GetBytes(section.ToString(Formatting.None))), 0, 4).Replace("-", "").ToLower();
        }

        private static void OnContext(IAsyncResult result)
        {
            var context = _listener.EndGetContext(result);
            _listener.BeginGetContext(OnContext, null);
            string body = new StreamReader(context.Request.InputStream).ReadToEnd();
            string name = context.Request.Url.AbsolutePath.Trim('/');
            string reply;
            lock (Players) reply = Answer(name, body).ToString(Formatting.None);
            var bytes = Encoding.UTF8.GetBytes(reply);
            context.Response.ContentType = "application/json";
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        private static JObject Answer(string name, string body)
        {
            if (name == "geoip") return new JObject { ["geoplugin_countryCode"] = Country };
            var answer = new JObject { ["data"] = new JObject(), ["dynamicData"] = new JObject() };
            Player player = null;
            int error = UnknownCall;
            try
            {
                var request = JObject.Parse(body);
                player = Players.FirstOrDefault(p => p.session != null && p.session == (string)request["session"]);
                Handler handler;
                if (_calls.TryGetValue(name, out handler))
                    error = player == null && !_open.Contains(name) ? WrongSession : handler(player, request, answer);
            }
            catch (Exception)
            {
                error = BadRequest;
            }
            player = player ?? Players.FirstOrDefault(p => p.session != null && p.session == (string)answer["data"]["session"]);
            answer["errorCode"] = error;
            answer["serverTime"] = Now;
            if (player != null)
                answer["user"] = new JObject { ["id_user"] = player.id_user, ["nick"] = player.nick, ["isfirstSessionOfDay"] = player.firstSessionOfDay, ["resources"] = JObject.FromObject(player.resources) };
            return answer;
        }

        //---------------------------------------
        // Helpers for the calls

        public static JObject Static(string section, string id)
        {
            return id == null ? null : StaticData[section]?[id] as JObject;
        }

        private static int GemsFor(JObject resource, int units)
        {
            return (int)Math.Ceiling(units / (double)(int)resource["units_per_gem"]);
        }

        private static int Amount(Player player, string resource)
        {
            int amount;
            return player.resources.TryGetValue(resource, out amount) ? amount : 0;
        }

        private static int Change(Player player, params (string resource, int amount)[] changes)
        {
            if (changes.Any(c => c.resource != null && Amount(player, c.resource) + c.amount < 0)) return NotEnoughResources;
            foreach (var c in changes.Where(c => c.resource != null)) player.resources[c.resource] = Amount(player, c.resource) + c.amount;
            return None;
        }

        private static void SetDynamic(Player player, JObject answer, string section, string id, JObject value)
        {
            foreach (var target in new[] { player.dynamicData, answer?["dynamicData"] as JObject })
            {
                if (target == null) continue;
                if (target[section] == null) target[section] = new JObject();
                if (!ReferenceEquals(target[section][id], value)) target[section][id] = value.DeepClone();
            }
        }

        private static void LogIn(Player player, JObject request, JObject answer)
        {
            player.session = Guid.NewGuid().ToString("N");
            answer["data"]["session"] = player.session;
            answer["data"]["id_user"] = player.id_user;
            player.firstSessionOfDay = player.lastLogin.Date != DateTime.UtcNow.Date;
            player.lastLogin = DateTime.UtcNow;
            answer["dynamicData"] = player.dynamicData.DeepClone();
            var known = request["crcs"] as JObject ?? new JObject();
            answer["gameData"] = new JObject(StaticData.Properties().Where(p => (string)known[p.Name] != _crcs[p.Name])
                .Select(p => new JProperty(p.Name, new JObject { ["crc"] = _crcs[p.Name], ["data"] = p.Value.DeepClone() })));
        }

        private static int Grant(Player player, string inApp, JObject answer)
        {
            var model = Static("inApps", inApp);
            if (model == null) return NotFound;
            string tid = Store.TakePaid(inApp);
            if (tid == null) return NotPaid;
            player.tids.Add(tid);
            answer["data"]["tid"] = tid;
            return Change(player, ((string)model["resource1"], (int)model["amount1"]), ((string)model["resource2"], (int?)model["amount2"] ?? 0));
        }

        private static void GiveStartingSales(Player player)
        {
            long now = Now;
            foreach (var tier in ((JObject)StaticData["saleTiers"]).Properties())
            {
                string id = (string)tier.Value["sales"][0];
                var sale = Static("sales", id);
                SetDynamic(player, null, "sales", id, new JObject { ["id"] = id, ["in_app"] = sale["in_app"], ["start_time"] = now, ["end_time"] = now + (int)sale["duration"] });
            }
        }

        private static JObject Spin(Player player, JObject answer, string spin)
        {
            var prizes = Static("gachaSpins", spin)?["prizes"] as JArray;
            if (prizes == null) return null;
            int roll = _random.Next(prizes.Sum(x => (int?)x["weight"] ?? 1)), i = 0;
            while ((roll -= (int?)prizes[i]["weight"] ?? 1) >= 0) i++;
            var prize = (JObject)prizes[i].DeepClone();
            string type = (string)prize["Type"] ?? "RESOURCE", id = (string)prize["json"];
            int amount = (int)prize["amount"];
            if (type == "RESOURCE") Change(player, (id, amount));
            else if (type == "BOOSTER") NewItem(player, answer, id, amount);
            else AddCards(player, answer, id, amount);
            return prize;
        }

        private static void AddCards(Player player, JObject answer, string research, int amount)
        {
            SetDynamic(player, answer, "premiumResearches", research, new JObject { ["level"] = ((int?)Dynamic(player, "premiumResearches", research)?["level"] ?? 0) + amount });
        }

        //---------------------------------------
        // The calls

        static Server()
        {
            _calls["CallEcho"] = (p, q, a) => { a["data"]["voice"] = q["voice"]; return None; };
            _calls["CallUserRegister"] = (p, q, a) =>
            {
                p = new Player { device = (string)q["device"], id_user = (Players.Count + 1000).ToString() };
                p.nick = "guest" + p.id_user;
                foreach (var r in ((JObject)StaticData["resources"]).Properties()) p.resources[r.Name] = (int?)r.Value["initial"] ?? 0;
                Players.Add(p);
                GiveStartingItems(p);
                GiveStartingSales(p);
                LogIn(p, q, a);
                return None;
            };
            _calls["CallUserLogin"] = (p, q, a) =>
            {
                p = Players.FirstOrDefault(x => x.id_user == (string)q["id_user"]);
                if (p == null) return NotFound;
                LogIn(p, q, a);
                return None;
            };
            _calls["CallUpdateNick"] = (p, q, a) => { p.nick = (string)q["nick"]; return None; };
            _calls["CallUserUpdateToken"] = (p, q, a) => { p.token = (string)q["token"]; p.language = (string)q["language"]; return None; };
            _calls["CallProgressSet"] = (p, q, a) =>
            {
                SetDynamic(p, a, "progress", (string)q["chapter"], new JObject { ["id"] = q["chapter"], ["templateId"] = q["chapter"], ["currentLevel"] = q["currentLevel"] });
                return None;
            };
            _calls["CallInGame"] = (p, q, a) =>
            {
                var model = Static("inGames", (string)q["inGame"]);
                return model == null ? NotFound : Change(p, ((string)model["price_resource"], -(int)model["price"]), ((string)model["resource"], (int)model["amount"]));
            };
            _calls["CallInApp"] = (p, q, a) => Grant(p, (string)q["inApp"], a);
            _calls["CallClaimInapp"] = _calls["CallInApp"];
            _calls["CallTestTid"] = (p, q, a) => { a["data"]["v"] = p.tids.Contains((string)q["tid"]); return None; };
            _calls["CallUserFillWarehouse"] = (p, q, a) =>
            {
                var model = Static("resources", (string)q["resource"]);
                if (model == null) return NotFound;
                int missing = Math.Max(0, (int)((int)model["capacity"] * (float)q["percentage"]) - Amount(p, (string)q["resource"]));
                return Change(p, ("gems", -GemsFor(model, missing)), ((string)q["resource"], missing));
            };
            _calls["CallUserConvertResource"] = (p, q, a) =>
            {
                var model = Static("resources", (string)q["resource"]);
                return model == null ? NotFound : Change(p, ("gems", -GemsFor(model, (int)q["amount"])), ((string)q["resource"], (int)q["amount"]));
            };
            _calls["CallCheckLink"] = (p, q, a) => _links.ContainsKey((string)q["id"]) ? None : LinkDoesNotExist;
            _calls["CallUpdateLink"] = (p, q, a) => { _links[(string)q["id"]] = (string)q["idUser"]; return None; };
            // A claimed quest leaves its group's list; a quest the group does not list is not found.
            _calls["CallQuestsClaim"] = (p, q, a) =>
            {
                JObject model = Static("quests", (string)q["quest"]), group = Dynamic(p, "questGroups", (string)q["group"]);
                var listed = (group?["quests"] as JArray)?.FirstOrDefault(t => (string)t == (string)q["quest"]);
                if (model == null || listed == null) return NotFound;
                int error = Change(p, model["reward_resource"].Zip(model["reward_amount"], (r, n) => ((string)r == "none" ? null : (string)r, (int)n)).ToArray());
                if (error != None) return error;
                if (model["reward_gacha"] != null) a["data"]["questGachaReward"] = new JObject { ["gacha"] = new JArray(Spin(p, a, (string)model["reward_gacha"])) };
                listed.Remove();
                SetDynamic(p, a, "questGroups", (string)q["group"], group);
                return None;
            };
            _calls["CallSpinLaunch"] = (p, q, a) =>
            {
                var prize = Spin(p, a, (string)q["spin"]);
                if (prize == null) return NotFound;
                a["data"]["prizes"] = new JArray(prize);
                return None;
            };
            _calls["CallDroneKill"] = (p, q, a) => Change(p, ("gems", (int)(a["data"]["prizeGems"] = Static("drones", "GOLD")["prize_gems"])));
            AddSystemCalls();
        }
    }
}
