// Stand-in for the game's servers (game-api.example /api/... of HttpApiHelps, config-server.example getConfig, the avatar hosts): a plain HTTP server on loopback.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using NetEarnSDK;

namespace GameServer
{
    /// <summary>
    /// One HTTP/1.1 server on 127.0.0.1 that answers every host of HostMap. Users live in memory.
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
            public readonly List<Row> History = new List<Row>();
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
        private readonly TcpListener listener;
        private readonly CancellationTokenSource stop = new CancellationTokenSource();
        private long nextId = 10001;
        private static byte[] avatar;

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

        private Server(int port)
        {
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            Task.Run(AcceptLoop);
        }

        /// <summary>Starts listening on 127.0.0.1:port; port 0 picks a free port.</summary>
        public static Server Start(int port = 0)
        {
            return new Server(port);
        }

        public void Dispose()
        {
            if (stop.IsCancellationRequested)
            {
                return;
            }
            stop.Cancel();
            listener.Stop();
        }

        #region HTTP

        private async Task AcceptLoop()
        {
            while (!stop.IsCancellationRequested)
            {
                TcpClient client;
                try
                {
                    client = await listener.AcceptTcpClientAsync(stop.Token);
                }
                catch (Exception)
                {
                    return;
                }
                _ = Task.Run(() => Serve(client));
            }
        }

        private void Serve(TcpClient client)
        {
            using (client)
            {
                try
                {
                    NetworkStream stream = client.GetStream();
                    stream.ReadTimeout = 10000;
                    string head = ReadHead(stream, out byte[] rest);
                    if (head == null)
                    {
                        return;
                    }
                    string[] lines = head.Split("\r\n");
                    string[] first = lines[0].Split(' ');
                    if (first.Length < 2)
                    {
                        return;
                    }
                    var headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                    for (int i = 1; i < lines.Length; i++)
                    {
                        int colon = lines[i].IndexOf(':');
                        if (colon > 0)
                        {
                            headers[lines[i].Substring(0, colon).Trim()] = lines[i].Substring(colon + 1).Trim();
                        }
                    }
                    byte[] body = ReadBody(stream, headers, rest);
                    string path = first[1];
                    int q = path.IndexOf('?');
                    if (q >= 0)
                    {
                        path = path.Substring(0, q);
                    }
                    if (path.StartsWith("http://") || path.StartsWith("https://"))
                    {
                        path = new Uri(path).AbsolutePath;
                    }
                    headers.TryGetValue("Authorization", out string token);
                    Reply reply = Handle(first[0].ToUpperInvariant(), path, token, body);
                    string status = reply.Status == 200 ? "200 OK" : reply.Status == 404 ? "404 Not Found" : reply.Status + " Error";
                    string top = "HTTP/1.1 " + status + "\r\nContent-Type: " + reply.ContentType + "\r\nContent-Length: " + reply.Body.Length + "\r\nConnection: close\r\n\r\n";
                    byte[] topBytes = Encoding.ASCII.GetBytes(top);
                    stream.Write(topBytes, 0, topBytes.Length);
                    stream.Write(reply.Body, 0, reply.Body.Length);
                    stream.Flush();
                }
                catch (Exception)
                {
                    // A broken connection only ends that request.
                }
            }
        }

        private static string ReadHead(Stream stream, out byte[] rest)
        {
            var buf = new MemoryStream();
            byte[] chunk = new byte[4096];
            while (true)
            {
                byte[] all = buf.GetBuffer();
                int len = (int)buf.Length;
                for (int i = 3; i < len; i++)
                {
                    if (all[i - 3] == '\r' && all[i - 2] == '\n' && all[i - 1] == '\r' && all[i] == '\n')
                    {
                        rest = new byte[len - i - 1];
                        Array.Copy(all, i + 1, rest, 0, rest.Length);
                        return Encoding.Latin1.GetString(all, 0, i - 3);
                    }
                }
                if (len > 65536)
                {
                    break;
                }
                int n = stream.Read(chunk, 0, chunk.Length);
                if (n <= 0)
                {
                    break;
                }
                buf.Write(chunk, 0, n);
            }
            rest = null;
            return null;
        }

        private static byte[] ReadBody(Stream stream, Dictionary<string, string> headers, byte[] rest)
        {
            var input = new MemoryStream();
            input.Write(rest, 0, rest.Length);
            input.Position = 0;
            Stream all = new ConcatStream(input, stream);
            var body = new MemoryStream();
            if (headers.TryGetValue("Transfer-Encoding", out string te) && te.IndexOf("chunked", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                while (true)
                {
                    string sizeLine = ReadLine(all);
                    int semi = sizeLine.IndexOf(';');
                    int size = int.Parse(semi >= 0 ? sizeLine.Substring(0, semi) : sizeLine, NumberStyles.HexNumber);
                    if (size == 0)
                    {
                        break;
                    }
                    Copy(all, body, size);
                    ReadLine(all);
                }
            }
            else if (headers.TryGetValue("Content-Length", out string cl))
            {
                Copy(all, body, int.Parse(cl));
            }
            return body.ToArray();
        }

        private static string ReadLine(Stream s)
        {
            var sb = new StringBuilder();
            int b;
            while ((b = s.ReadByte()) >= 0 && b != '\n')
            {
                if (b != '\r')
                {
                    sb.Append((char)b);
                }
            }
            return sb.ToString().Trim();
        }

        private static void Copy(Stream from, Stream to, int count)
        {
            byte[] buf = new byte[8192];
            while (count > 0)
            {
                int n = from.Read(buf, 0, Math.Min(buf.Length, count));
                if (n <= 0)
                {
                    throw new IOException("body cut short");
                }
                to.Write(buf, 0, n);
                count -= n;
            }
        }

        /// <summary>Reads what was already buffered, then the socket.</summary>
        private sealed class ConcatStream : Stream
        {
            private readonly Stream a;
            private readonly Stream b;

            public ConcatStream(Stream a, Stream b)
            {
                this.a = a;
                this.b = b;
            }

            public override int Read(byte[] buffer, int offset, int count)
            {
                int n = a.Read(buffer, offset, count);
                return n > 0 ? n : b.Read(buffer, offset, count);
            }

            public override bool CanRead => true;
            public override bool CanSeek => false;
            public override bool CanWrite => false;
            public override long Length => throw new NotSupportedException();
            public override long Position { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
            public override void Flush() { }
            public override long Seek(long offset, SeekOrigin origin) => throw new NotSupportedException();
            public override void SetLength(long value) => throw new NotSupportedException();
            public override void Write(byte[] buffer, int offset, int count) => throw new NotSupportedException();
        }

        #endregion

        #region 接口

        private Reply Handle(string method, string path, string token, byte[] body)
        {
            if (method == "GET" && !path.StartsWith("/api/"))
            {
                // 头像等图片: 空白占位图
                return new Reply { ContentType = "image/png", Body = Avatar() };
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

        #region 占位图

        /// <summary>A blank white 132x132 PNG.</summary>
        private static byte[] Avatar()
        {
            if (avatar != null)
            {
                return avatar;
            }
            const int size = 132;
            var raw = new MemoryStream();
            using (var z = new ZLibStream(raw, CompressionLevel.Optimal, true))
            {
                byte[] line = new byte[1 + size * 3];
                for (int i = 1; i < line.Length; i++)
                {
                    line[i] = 255;
                }
                for (int y = 0; y < size; y++)
                {
                    z.Write(line, 0, line.Length);
                }
            }
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
            byte[] ihdr = new byte[13];
            BigEndian(ihdr, 0, size);
            BigEndian(ihdr, 4, size);
            ihdr[8] = 8;
            ihdr[9] = 2;
            PngChunk(png, "IHDR", ihdr);
            PngChunk(png, "IDAT", raw.ToArray());
            PngChunk(png, "IEND", new byte[0]);
            avatar = png.ToArray();
            return avatar;
        }

        private static void PngChunk(Stream png, string type, byte[] data)
        {
            byte[] head = new byte[8];
            BigEndian(head, 0, data.Length);
            Encoding.ASCII.GetBytes(type, 0, 4, head, 4);
            png.Write(head, 0, 8);
            png.Write(data, 0, data.Length);
            uint crc = 0xFFFFFFFF;
            for (int i = 4; i < 8 + data.Length; i++)
            {
                crc ^= i < 8 ? head[i] : data[i - 8];
                for (int k = 0; k < 8; k++)
                {
                    crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
                }
            }
            byte[] tail = new byte[4];
            BigEndian(tail, 0, (int)~crc);
            png.Write(tail, 0, 4);
        }

        private static void BigEndian(byte[] b, int at, int v)
        {
            b[at] = (byte)(v >> 24);
            b[at + 1] = (byte)(v >> 16);
            b[at + 2] = (byte)(v >> 8);
            b[at + 3] = (byte)v;
        }

        #endregion
    }
}
