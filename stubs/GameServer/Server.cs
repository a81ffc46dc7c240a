// Stand-in for the game's servers (game-api.example /api/... of HttpApiHelps, config-server.example getConfig, the avatar hosts): a plain HTTP server on loopback.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Threading.Tasks;
using NetEarnSDK;

namespace GameServer
{
    /// <summary>
    /// One HTTP server on 127.0.0.1 that answers every host of HostMap. Users live in memory and, when
    /// started with a file, are read from it at the start and written to it after each request.
    /// Answers are HTTP 200 with {"code":0,"is_update":false,"data":{...}}, or a non-zero code
    /// (see src/Resources/Json/Errcode.json) and no data.
    /// </summary>
    public sealed class Server : IDisposable
    {
        public const int ErrToken = 401;
        public const int ErrNotFound = 404;
        public const int ErrBadRequest = 1001;
        public const int ErrCoinShort = 1002;
        public const int ErrIdEmpty = 1003;
        public const int ErrSign = 1004;
        public const int ErrBound = 1005;

        /// <summary>Coins for one unit of cash, as the client shows (coin / 10000).</summary>
        public const int CoinsPerCash = 10000;

        private static readonly Dictionary<int, int> goldByType = new Dictionary<int, int>
        {
            { 1, 50 }, { 2, 100 }, { 3, 500 }, { 4, 200 }, { 5, 100 }, { 6, 100 }, { 7, 100 }, { 8, 50 }, { 101, 100 },
        };
        private static readonly Dictionary<int, string> goldDesc = new Dictionary<int, string>
        {
            { 1, "合成奖励" }, { 2, "任务奖励" }, { 3, "新手礼包" }, { 4, "双倍红包" }, { 5, "每日签到" },
            { 6, "宝藏奖励" }, { 7, "幸运转盘" }, { 8, "打工收益" }, { 101, "通关奖励" },
        };

        private static readonly JsonSerializerOptions jsonOptions = new JsonSerializerOptions
        {
            Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping,
            IncludeFields = true,
        };

        private sealed class Row
        {
            public long Gain;
            public string Desc;
            public DateTime Time;
        }

        private sealed class User
        {
            public long Id;
            public string Token;
            public long Coin;
            public bool Verified;
            public bool Visitor;
            public string Nickname;
            public string HeadImgUrl;
            public string IdCard;
            public string RealName;
            public List<Row> History = new List<Row>();
        }

        private sealed class Saved
        {
            public long NextId;
            public List<User> Users = new List<User>();
            public Dictionary<string, long> Logins = new Dictionary<string, long>();
        }

        private sealed class Reply
        {
            public int Status = 200;
            public string ContentType = "application/json; charset=utf-8";
            public byte[] Body;
        }

        private sealed class ApiError : Exception
        {
            public readonly int Code;

            public ApiError(int code) : base(code.ToString())
            {
                Code = code;
            }
        }

        private readonly object gate = new object();
        private readonly Dictionary<string, User> byToken = new Dictionary<string, User>();
        private readonly Dictionary<string, User> byLogin = new Dictionary<string, User>();
        private readonly HttpListener listener = new HttpListener();
        private readonly string file;
        private long nextId = 10001;

        public int Port { get; private set; }

        /// <summary>The UNITY_HOST_MAP value that points the game's hosts at this server.</summary>
        public string HostMap
        {
            get
            {
                string a = "127.0.0.1:" + Port;
                return "game-api.example=" + a + ",config-server.example=" + a + ",assets.example=" + a + ",avatar.example=" + a;
            }
        }

        private Server(int port, string file)
        {
            this.file = file;
            Load();
            if (port == 0)
            {
                // A free loopback port: the system picks one, then the listener takes it.
                TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            Port = port;
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            Task.Run(AcceptLoop);
        }

        /// <summary>Starts listening on 127.0.0.1:port; port 0 picks a free port. With a file, the users are kept in it.</summary>
        public static Server Start(int port = 0, string file = null)
        {
            return new Server(port, file);
        }

        public void Dispose()
        {
            listener.Close();
        }

        private async Task AcceptLoop()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await listener.GetContextAsync();
                }
                catch (Exception)
                {
                    return;
                }
                _ = Task.Run(() => Serve(context));
            }
        }

        private void Serve(HttpListenerContext context)
        {
            try
            {
                MemoryStream body = new MemoryStream();
                context.Request.InputStream.CopyTo(body);
                Reply reply = Handle(context.Request.HttpMethod, context.Request.Url.AbsolutePath, context.Request.Headers["Authorization"], body.ToArray());
                Save();
                context.Response.StatusCode = reply.Status;
                context.Response.ContentType = reply.ContentType;
                context.Response.ContentLength64 = reply.Body.Length;
                context.Response.OutputStream.Write(reply.Body, 0, reply.Body.Length);
            }
            catch (Exception)
            {
                // A broken connection only ends that request.
            }
            finally
            {
                context.Response.Close();
            }
        }

        private void Load()
        {
            if (file == null || !File.Exists(file))
            {
                return;
            }
            Saved saved = JsonSerializer.Deserialize<Saved>(File.ReadAllText(file), jsonOptions);
            var byId = new Dictionary<long, User>();
            foreach (User user in saved.Users)
            {
                byId[user.Id] = user;
                byToken[user.Token] = user;
            }
            foreach (KeyValuePair<string, long> login in saved.Logins)
            {
                byLogin[login.Key] = byId[login.Value];
            }
            nextId = saved.NextId;
        }

        private void Save()
        {
            if (file == null)
            {
                return;
            }
            lock (gate)
            {
                var saved = new Saved { NextId = nextId };
                saved.Users.AddRange(byToken.Values);
                foreach (KeyValuePair<string, User> login in byLogin)
                {
                    saved.Logins[login.Key] = login.Value.Id;
                }
                Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(file)));
                File.WriteAllText(file, JsonSerializer.Serialize(saved, jsonOptions));
            }
        }

        #region 接口

        private Reply Handle(string method, string path, string token, byte[] body)
        {
            // Every GET outside /api/ gets the same blank picture whatever the host or path,
            // whereas the avatar hosts serve the picture stored at that address.
            if (method == "GET" && !path.StartsWith("/api/"))
            {
                // 头像等图片: 空白占位图
                return new Reply { ContentType = "image/png", Body = avatar };
            }
            if (method != "POST")
            {
                return Json(ErrNotFound, null, 404);
            }
            if (path == "/api/v1/getConfig")
            {
                // 配置服务器: ConfigData (JsonUtility), adCd = 广告请求冷却时间(秒)
                return new Reply { Body = Encoding.UTF8.GetBytes(JsonSerializer.Serialize(new Dictionary<string, object> { { "adCd", 30 } }, jsonOptions)) };
            }
            try
            {
                lock (gate)
                {
                    switch (path)
                    {
                        case "/api/open/v2/user/login":
                            return Json(0, Login(Decode(Chicken.ChickenEat(Encoding.UTF8.GetString(body).Trim())), token));
                        case "/api/v1/user/issue":
                            return Json(0, Issue(Authorize(token), Decode(Encoding.UTF8.GetString(body))));
                        case "/api/v1/user/realize":
                            return Json(0, Realize(Authorize(token), Decode(Encoding.UTF8.GetString(body))));
                        case "/api/v1/user/consume/query":
                            return Json(0, History(Authorize(token), Decode(Encoding.UTF8.GetString(body))));
                        case "/api/v1/id-validate":
                            return Json(0, Validate(Authorize(token), Decode(Encoding.UTF8.GetString(body))));
                        case "/api/v1/user/account/bind":
                            return Json(0, Bind(Authorize(token), Decode(Encoding.UTF8.GetString(body))));
                        case "/api/v1/user/info/sync":
                        case "/api/v1/user/info/query":
                            {
                                User user = Authorize(token);
                                if (body.Length > 0)
                                {
                                    Decode(Encoding.UTF8.GetString(body));
                                }
                                return Json(0, Info(user));
                            }
                        default:
                            return Json(ErrNotFound, null, 404);
                    }
                }
            }
            catch (ApiError e)
            {
                return Json(e.Code, null);
            }
            catch (Exception)
            {
                // 解不开的请求体(非 Base64、非 JSON)
                return Json(ErrBadRequest, null);
            }
        }

        private User Authorize(string token)
        {
            if (string.IsNullOrEmpty(token) || !byToken.TryGetValue(token, out User user))
            {
                throw new ApiError(ErrToken);
            }
            return user;
        }

        /// <summary>
        /// 游客按 deviceid, 微信按 unionid (无则 openid); 首次登录时建号。新的微信号带着游客的 token
        /// 登录时记到该游客名下(金币保留), 绑定(account/bind)后才不再是游客。
        /// </summary>
        private Dictionary<string, object> Login(Hashtable req, string token)
        {
            string type = Text(req, "type");
            string key;
            if (type == "0")
            {
                key = "dev:" + Need(req, "deviceid");
            }
            else if (type == "1")
            {
                string unionid = Text(req, "unionid");
                key = "wx:" + (unionid != "" ? unionid : Need(req, "openid"));
            }
            else
            {
                throw new ApiError(ErrBadRequest);
            }
            if (!byLogin.TryGetValue(key, out User user) && type == "1" && !string.IsNullOrEmpty(token)
                && byToken.TryGetValue(token, out User visitor) && visitor.Visitor)
            {
                user = visitor;
                byLogin[key] = user;
            }
            if (user == null)
            {
                user = new User();
                user.Id = nextId++;
                user.Token = Guid.NewGuid().ToString("N");
                user.Visitor = type == "0";
                user.Nickname = user.Visitor ? "游客" + user.Id : Text(req, "nickname");
                user.HeadImgUrl = Text(req, "headimgurl");
                byLogin[key] = user;
                byToken[user.Token] = user;
            }
            else if (type == "1")
            {
                user.Nickname = Text(req, "nickname");
                user.HeadImgUrl = Text(req, "headimgurl");
            }
            Dictionary<string, object> d = Info(user);
            d["token"] = user.Token;
            return d;
        }

        private Dictionary<string, object> Issue(User user, Hashtable req)
        {
            int type = (int)Number(req, "type");
            if (!goldByType.TryGetValue(type, out int gain))
            {
                throw new ApiError(ErrBadRequest);
            }
            user.Coin += gain;
            user.History.Add(new Row { Gain = gain, Desc = goldDesc[type], Time = LocalTime(req) });
            var d = new Dictionary<string, object>();
            d["coin"] = user.Coin;
            d["gain_coin"] = gain;
            return d;
        }

        /// <summary>code = 提现金额(元), 每元 10000 金币。</summary>
        private Dictionary<string, object> Realize(User user, Hashtable req)
        {
            double cash = Number(req, "code");
            if (cash <= 0 || cash != Math.Floor(cash))
            {
                throw new ApiError(ErrBadRequest);
            }
            long cost = (long)cash * CoinsPerCash;
            if (user.Coin < cost)
            {
                throw new ApiError(ErrCoinShort);
            }
            // No money moves: the stub only deducts the coins and records the row, where a real
            // cash-out would also pay the user.
            user.Coin -= cost;
            user.History.Add(new Row { Gain = -cost, Desc = "提现" + (long)cash + "元", Time = LocalTime(req) });
            var d = new Dictionary<string, object>();
            d["coin"] = user.Coin;
            d["cash"] = (long)cash;
            return d;
        }

        private Dictionary<string, object> History(User user, Hashtable req)
        {
            long today = 0;
            long total = 0;
            var list = new List<object>();
            for (int i = user.History.Count - 1; i >= 0; i--)
            {
                Row row = user.History[i];
                if (row.Gain > 0)
                {
                    total += row.Gain;
                    if (row.Time.Date == DateTime.Now.Date)
                    {
                        today += row.Gain;
                    }
                }
                var item = new Dictionary<string, object>();
                item["gain_coin"] = row.Gain;
                item["desc"] = row.Desc;
                item["local_time"] = row.Time.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
                list.Add(item);
            }
            var d = new Dictionary<string, object>();
            d["coin"] = user.Coin;
            d["today_coin"] = today;
            d["total_coin"] = total;
            d["list"] = list;
            return d;
        }

        private Dictionary<string, object> Validate(User user, Hashtable req)
        {
            string idCard = Text(req, "id_card").Trim();
            string realName = Text(req, "real_name").Trim();
            if (idCard == "" || realName == "")
            {
                throw new ApiError(ErrIdEmpty);
            }
            user.IdCard = idCard;
            user.RealName = realName;
            user.Verified = true;
            return Info(user);
        }

        private Dictionary<string, object> Bind(User user, Hashtable req)
        {
            string unionid = Text(req, "unionid");
            string key = "wx:" + (unionid != "" ? unionid : Need(req, "openid"));
            if (byLogin.TryGetValue(key, out User other) && other != user)
            {
                throw new ApiError(ErrBound);
            }
            byLogin[key] = user;
            user.Visitor = false;
            user.Nickname = Text(req, "nickname");
            user.HeadImgUrl = Text(req, "headimgurl");
            return Info(user);
        }

        private static Dictionary<string, object> Info(User user)
        {
            var d = new Dictionary<string, object>();
            d["coin"] = user.Coin;
            d["is_verified"] = user.Verified;
            d["is_visitor"] = user.Visitor;
            d["nickname"] = user.Nickname ?? "";
            d["headimgurl"] = user.HeadImgUrl ?? "";
            return d;
        }

        private static Reply Json(int code, Dictionary<string, object> data, int status = 200)
        {
            var res = new Dictionary<string, object>();
            res["code"] = code;
            res["is_update"] = false;
            if (code == 0)
            {
                res["data"] = data;
            }
            return new Reply { Status = status, Body = Encoding.UTF8.GetBytes(JsonSerializer.Serialize(res, jsonOptions)) };
        }

        #endregion

        #region 请求体

        /// <summary>
        /// Parses the body JSON into Hashtable/ArrayList/double/string/bool (what MiniJSON gives) and
        /// checks its sign with the game's own HttpApiHelps.Sign.
        /// </summary>
        private static Hashtable Decode(string json)
        {
            Hashtable req;
            using (JsonDocument doc = JsonDocument.Parse(json))
            {
                req = ToValue(doc.RootElement) as Hashtable;
            }
            if (req == null)
            {
                throw new ApiError(ErrBadRequest);
            }
            string sign = req["sign"] as string;
            string nonce = req["nonce"] as string;
            if (string.IsNullOrEmpty(sign) || string.IsNullOrEmpty(nonce))
            {
                throw new ApiError(ErrSign);
            }
            var signed = new Hashtable();
            foreach (DictionaryEntry e in req)
            {
                string k = (string)e.Key;
                if (k == "sign" || k == "nonce")
                {
                    continue;
                }
                if (!(e.Value is string || e.Value is double || e.Value is Hashtable || e.Value is ArrayList) || "".Equals(e.Value))
                {
                    throw new ApiError(ErrBadRequest);
                }
                signed[k] = e.Value;
            }
            if (HttpApiHelps.Sign(signed, nonce) != sign)
            {
                throw new ApiError(ErrSign);
            }
            return req;
        }

        private static object ToValue(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    var h = new Hashtable();
                    foreach (JsonProperty p in e.EnumerateObject())
                    {
                        h[p.Name] = ToValue(p.Value);
                    }
                    return h;
                case JsonValueKind.Array:
                    var a = new ArrayList();
                    foreach (JsonElement x in e.EnumerateArray())
                    {
                        a.Add(ToValue(x));
                    }
                    return a;
                case JsonValueKind.String:
                    return e.GetString();
                case JsonValueKind.Number:
                    return e.GetDouble();
                case JsonValueKind.True:
                    return true;
                case JsonValueKind.False:
                    return false;
                default:
                    return null;
            }
        }

        private static string Text(Hashtable req, string key)
        {
            object v = req[key];
            if (v == null)
            {
                return "";
            }
            return v is double ? ((double)v).ToString(CultureInfo.InvariantCulture) : v.ToString();
        }

        private static string Need(Hashtable req, string key)
        {
            string v = Text(req, key);
            if (v == "")
            {
                throw new ApiError(ErrBadRequest);
            }
            return v;
        }

        private static double Number(Hashtable req, string key)
        {
            object v = req[key];
            if (v is double)
            {
                return (double)v;
            }
            if (v is string && double.TryParse((string)v, NumberStyles.Float, CultureInfo.InvariantCulture, out double d))
            {
                return d;
            }
            throw new ApiError(ErrBadRequest);
        }

        /// <summary>local_time of the request (ms since 1970, UTC) as this machine's local time.</summary>
        private static DateTime LocalTime(Hashtable req)
        {
            if (long.TryParse(Text(req, "local_time"), NumberStyles.Integer, CultureInfo.InvariantCulture, out long ms))
            {
                try
                {
                    return DateTimeOffset.FromUnixTimeMilliseconds(ms).LocalDateTime;
                }
                catch (ArgumentOutOfRangeException)
                {
                }
            }
            return DateTime.Now;
        }

        #endregion

        // 占位图: a blank white 132x132 PNG.
        private static readonly byte[] avatar = Convert.FromBase64String(
            "iVBORw0KGgoAAAANSUhEUgAAAIQAAACECAIAAADeJhTwAAAAyUlEQVR42u3RMQEAAACCMPuX1hoeIwJLdVMsgCEYMAQDhmDAEAwYggFDMAQDhmDAEAwYggFDMGAIBgzBEAwYggFDMGAIBgzBgCEYMARDMGAIBgzBgCEYMAQDhmDAEAzBgCEYMAQDhmDAEAwYggFDMAQDhmDAEAwYggFDMGAIBgzBEAwYggFDMGAIBgzBgCEYMARDMGAIBgzBgCEYMAQDhmDAEAzBgCEYMAQDhmDAEAwYggFDMAQDhmDAEAwYggFDMGAIBgzBEIzHBs5qb7b5CFTbAAAAAElFTkSuQmCC");
    }
}
