/*
 * Builds signed JSON request bodies for the game's HTTP API and turns server error codes into
 * messages. Each body builder fills a Hashtable, adds the shared fields from AddNormalBody, makes
 * a nonce with randomChat, and then signs the table with Sign. Only after signing does it add the
 * sign and nonce keys, so neither key is part of the hashed pairs. Sign turns every value into a
 * string, GetParamSrc joins the pairs in key order and appends the nonce and two key parts, and
 * GetMD5Hash hashes that text to uppercase hex. The endpoint URLs are static strings built from
 * one base address.
 */
using System.Collections;
using UnityEngine;
using System.Security.Cryptography;
using System.Text;
using LitJson;
using System.Collections.Generic;
using System;
using System.Linq;

namespace NetEarnSDK
{
    public class HttpApiHelps
    {
        /// <summary>
        /// Reward source sent as the integer type field by GetGetGoldBody; the values jump from 8
        /// to 101.
        /// </summary>
        public enum GetGoldType
        {
            None = 0,
            /// <summary>
            /// 合成
            /// </summary>
            Compose = 1,
            /// <summary>
            /// 任务
            /// </summary>
            Misson = 2,
            /// <summary>
            /// 新手礼包
            /// </summary>
            miniGift = 3,
            /// <summary>
            /// 双倍红包
            /// </summary>
            Double = 4,
            /// <summary>
            /// 每日签到
            /// </summary>
            Sign = 5,
            /// <summary>
            /// 宝藏
            /// </summary>
            TreasureBox = 6,
            /// <summary>
            /// 幸运转盘
            /// </summary>
            LuckyDraw = 7,
            /// <summary>
            /// 打工
            /// </summary>
            Work = 8,
            /// <summary>
            /// 通关
            /// </summary>
            Pass = 101,
        }
        /// <summary>
        /// The endpoint strings below are concatenated once during static initialization, so
        /// assigning SERVER_ADDR later does not change them.
        /// </summary>
        public static string SERVER_ADDR = "https://game-api.example";
        public static string SERVER_API_HTTPS_AUTH = SERVER_ADDR + "/api/open/v2/user/login";
        public static string SERVER_API_HTTPS_SYNC = SERVER_ADDR + "/api/v1/user/info/sync";
        public static string SERVER_API_HTTPS_GET_GOLD = SERVER_ADDR + "/api/v1/user/issue";
        public static string SERVER_API_HTTPS_GET_RMB = SERVER_ADDR + "/api/v1/user/realize";
        public static string SERVER_API_HTTPS_GET_GOLD_HISTORY = SERVER_ADDR + "/api/v1/user/consume/query";
        public static string SERVER_API_HTTPS_VERTIFY = SERVER_ADDR + "/api/v1/id-validate";
        public static string SERVER_API_HTTPS_GET_USERINFO = SERVER_ADDR + "/api/v1/user/info/query";
        public static string SERVER_API_HTTPS_BIND_WECHAT = SERVER_ADDR + "/api/v1/user/account/bind";
        public static string SERVER_API_HTTPS_LUCKYDRAW = SERVER_ADDR + "/api/v1/user/lottery";

        /// <summary>
        /// Sent in the type field as the string form of its integer; any value other than Visitor
        /// makes GetAuthBody also copy unionid, openid and a nickname.
        /// </summary>
        public enum AuthType{
            Visitor = 0,
            Wechat = 1,
            QQ = 2,
            Phone = 3
        }
        /// <summary>
        /// Both builders are appended, in this order, to the end of the signing text in GetParamSrc
        /// after the nonce.
        /// </summary>
        private static readonly StringBuilder wechatId = new StringBuilder("YOUR_SIGN_KEY_PART1");
        private static readonly StringBuilder undecode = new StringBuilder("YOUR_SIGN_KEY_PART2");

        /// <summary>
        /// Filled by the first GetErrCodeMsg call and empty until then.
        /// </summary>
        private static Dictionary<int, string> errcode = new Dictionary<int, string>();

        /// <summary>
        /// Loads the Json/Errcode text asset from Resources on first use and parses each key as an
        /// int; unknown codes return an empty string. Errors are rethrown. If one happens partway
        /// through, the cache stays partly filled and later calls skip loading because Count is no
        /// longer zero. A duplicate key makes Add throw.
        /// </summary>
        public static string GetErrCodeMsg(int code){
            if(errcode.Count == 0){
                try
                {
                    TextAsset jsonText = Resources.Load<TextAsset>("Json/Errcode");
                    foreach (DictionaryEntry item in (Hashtable)MiniJSON.jsonDecode(jsonText.text))
                    {
                        errcode.Add(int.Parse(item.Key as string), item.Value as string);
                    }
                }
                catch (Exception)
                {
                    throw;
                }
            }
            if(errcode.ContainsKey(code))
                return errcode[code];
            else
                return "";
        }
        /// <summary>
        /// Hashes the UTF-8 bytes of input and returns 32 uppercase hex characters; a byte of 0x0a
        /// becomes 0a and then 0A.
        /// </summary>
        public static string GetMD5Hash(MD5 md5Hash, string input)
        {
            byte[] data = md5Hash.ComputeHash(Encoding.UTF8.GetBytes(input));
            StringBuilder sBuilder = new StringBuilder();
            for (int i = 0; i < data.Length; i++)
            {
                sBuilder.Append(data[i].ToString("x2"));
            }
            return sBuilder.ToString().ToUpper();
        }
        /// <summary>
        /// Cryptographic source shared by every RandomRange call.
        /// </summary>
        private static readonly RandomNumberGenerator nonceRng = RandomNumberGenerator.Create();

        /// <summary>
        /// Returns a value in [min, max) by rejection sampling. limit is the largest multiple of
        /// range not above uint.MaxValue, and draws at or above it are redrawn, which keeps the
        /// modulo uniform. For RandomRange(4, 8), range is 4 and limit is 4294967292, so a draw of
        /// 4294967293 is discarded. max must exceed min, or range is 0 and the modulo divides by
        /// zero.
        /// </summary>
        private static int RandomRange(int min, int max)
        {
            uint range = (uint)(max - min);
            uint limit = uint.MaxValue - uint.MaxValue % range;
            byte[] buf = new byte[4];
            uint v;
            do
            {
                nonceRng.GetBytes(buf);
                v = BitConverter.ToUInt32(buf, 0);
            } while (v >= limit);
            return min + (int)(v % range);
        }

        /// <summary>
        /// Builds the nonce from 4 to 7 random letters or digits followed by the timestamp from
        /// DateUtil.GetTimeStamp(true).
        /// </summary>
        public static string randomChat()
        {
            string s = "abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";
            //长度为[4,8)  
            StringBuilder sBuilder = new StringBuilder();
            int length = RandomRange(4, 8);
            for (int i = 0; i < length; i++)
            {
                int ranNum = RandomRange(0, s.Length - 1);
                sBuilder.Append(s[ranNum]);
            }
            sBuilder.Append(DateUtil.GetTimeStamp(true).ToString());
            return sBuilder.ToString();
        }

        /// <summary>
        /// Produces the text that Sign hashes. Pairs are ordered by key with the default string
        /// comparer and written as key then value with no separator, followed by the nonce and both
        /// key parts. For {b:"2", a:"1"} and nonce n, the text starts with a1b2n.
        /// </summary>
        public static string GetParamSrc(Dictionary<string, string> paramsMap, string nonce)
        {
            // sort dic by ascill
            var dic = paramsMap.OrderBy(objDic => objDic.Key);
            // add dic params
            StringBuilder paramStr = new StringBuilder();
            foreach (KeyValuePair<string, string> pair in dic)
            {
                string key = pair.Key;
                string val = pair.Value;
                paramStr.Append(key + val);
            }
            paramStr.Append(nonce);
            paramStr.Append(wechatId);
            paramStr.Append(undecode);
            return paramStr.ToString();
        }
        /// <summary>
        /// Converts each entry to a string before signing: lists and tables become JSON through
        /// MiniJSON, int, float and double use ToString, and strings pass unchanged. Any other
        /// type, including null, a long or a bool, throws. A value that converts to an empty string
        /// also throws. A non-string key becomes null and fails at Add.
        /// </summary>
        public static string Sign(Hashtable data, string nonce)
        {
            Dictionary<string, string> urlparam = new Dictionary<string, string>();
            foreach (DictionaryEntry item in data)
            {
                string varStr = "";
                if (item.Value is ArrayList || item.Value is Hashtable)
                {
                    varStr = MiniJSON.jsonEncode(item.Value);
                }
                else if (item.Value is int)
                {
                    varStr = ((int)item.Value).ToString();
                }
                else if (item.Value is float)
                {
                    varStr = ((float)item.Value).ToString();
                }
                else if (item.Value is double)
                {
                    varStr = ((double)item.Value).ToString();
                }
                else if (item.Value is string)
                {
                    varStr = item.Value as String;
                }
                else
                {
                    Debug.LogError("unknowType: ");
				    Debug.LogError("Key: " + item.Key);
				    Debug.LogError("Value: " + item.Value);
                    throw new Exception("Sign Error: " + item.Value);
                }

                if (varStr == "")
                {
                    Debug.LogError("v is null");
				    Debug.LogError("Key: " + item.Key);
				    Debug.LogError("Value: " + item.Value);
                    throw new Exception("Sign Error: " + item.Value);
                }
                urlparam.Add(item.Key as string, varStr);
            }
           return GetMD5Hash(MD5.Create(), GetParamSrc(urlparam, nonce));
        }

        /// <summary>
        /// Builds the login body from the common fields, the auth type and an avatar URL that falls
        /// back to a default. Unlike the other builders, it passes the JSON through
        /// Chicken.ChickenBake and encodes it with Encoding.Default rather than UTF-8.
        /// </summary>
        public static byte[] GetAuthBody(Hashtable data,AuthType authType)
        {
            Hashtable body = new Hashtable();
            AddNormalBody(body);
            body.Add("type",((int)authType).ToString());
            if (data.ContainsKey("headimgurl") && (string)data["headimgurl"] != "")
            {
                body.Add("headimgurl",data["headimgurl"]);
            }
            else
            {
                body.Add("headimgurl","http://assets.example/headimg.jpg");
            }
            if (authType != AuthType.Visitor)
            {
                // When data lacks unionid or openid, the Hashtable indexer yields null, and Sign
                // then throws on that value.
                body.Add("unionid",data["unionid"]);
                body.Add("openid",data["openid"]);
                if (data.ContainsKey("nickname") && (string)data["nickname"] != "")
                {
                     body.Add("nickname",data["nickname"]);
                }
                else
                {
                    body.Add("nickname","None");
                }
            }
            if(data.ContainsKey("deviceid"))
                body.Add("deviceid",data["deviceid"]);
            string nonce = HttpApiHelps.randomChat();
            string sign = Sign(body, nonce);
            body.Add("sign",sign);
            body.Add("nonce",nonce);
            string bodystr = Chicken.ChickenBake(body.toJson());            
            return Encoding.Default.GetBytes(bodystr);
        }

        /// <summary>
        /// Signs whatever the caller put in data plus the common fields. The passed table is
        /// changed in place, so reusing it for a second call throws when Add meets the existing
        /// keys.
        /// </summary>
        public static byte[] GetNormalBody(Hashtable data = null)
        {
            if (data == null)
            {
                data = new Hashtable();
            }
            AddNormalBody(data);
            string nonce = HttpApiHelps.randomChat();
            string sign = Sign(data, nonce);
            data.Add("sign",sign);
            data.Add("nonce",nonce);
            return Encoding.UTF8.GetBytes(data.toJson());
        }

        /// <summary>
        /// type is stored as a boxed int, which Sign accepts, while relate_type is added as a
        /// string only when relate is zero or more. transcode is left out when null.
        /// </summary>
        public static byte[] GetGetGoldBody(GetGoldType type, string code, int relate = -1, string transcode = null)
        {
            Hashtable data = new Hashtable();
            data.Add("type",(int)type);
            data.Add("code",code);
            if (relate >= 0)
            {
                data.Add("relate_type",relate.ToString());
            }
            if(transcode != null)
                data.Add("transcode",transcode);
            AddNormalBody(data);
            string nonce = HttpApiHelps.randomChat();
            string sign = Sign(data, nonce);
            data.Add("sign",sign);
            data.Add("nonce",nonce);
            return Encoding.UTF8.GetBytes(data.toJson());
        }
        
        /// <summary>
        /// Has the same fields as a Wechat GetAuthBody call, but the device id always comes from
        /// ConfigMgr and the JSON is UTF-8 encoded without ChickenBake.
        /// </summary>
        public static byte[] GetBindWechatBody(Hashtable data)
        {
            Hashtable body = new Hashtable();
            AddNormalBody(body);
            if (data.ContainsKey("headimgurl") && (string)data["headimgurl"] != "")
            {
                body.Add("headimgurl",data["headimgurl"]);
            }
            else
            {
                body.Add("headimgurl","http://assets.example/headimg.jpg");
            }
            body.Add("unionid",data["unionid"]);
            body.Add("openid",data["openid"]);
            if (data.ContainsKey("nickname") && (string)data["nickname"] != "")
            {
                body.Add("nickname",data["nickname"]);
            }
            else
            {
                body.Add("nickname","None");
            }
            body.Add("deviceid",Singleton<ConfigMgr>.Instance.getPhoneIEMI());
            body.Add("type",((int)AuthType.Wechat).ToString());
            string nonce = HttpApiHelps.randomChat();
            string sign = Sign(body, nonce);
            body.Add("sign",sign);
            body.Add("nonce",nonce);
            return Encoding.UTF8.GetBytes(body.toJson());
        }

        /// <summary>
        /// Adds the four fields every body carries using Hashtable.Add, so a table that already
        /// holds any of these keys throws ArgumentException.
        /// </summary>
        public static void AddNormalBody(Hashtable data)
        {
            data.Add("os_name","android");
            data.Add("app_pkg",Singleton<ConfigMgr>.Instance.getPackgeName());
            data.Add("app_version",Singleton<ConfigMgr>.Instance.getVerName());
            data.Add("local_time",DateUtil.GetTimeStamp(false).ToString());
        }
    }
}
