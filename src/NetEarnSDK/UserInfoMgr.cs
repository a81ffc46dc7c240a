/*
 * Keeps the signed-in user's state, mostly directly in PlayerPrefs so it survives restarts. It
 * raises UnityEvents when the coin, verification, visitor or token state changes. The token is
 * cached in a field and loaded lazily from PlayerPrefs, while userId lives only in memory.
 * HttpsClientController writes these properties from reply data.
 */
using UnityEngine;
using UnityEngine.Events;

namespace NetEarnSDK {
    public class UserInfoMgr : Singleton<UserInfoMgr> {
        private string _token = "";
        /// <summary>
        /// A fresh install reads level 1, because both accessors seed the key with 1 when it is
        /// absent.
        /// </summary>
        public int GoldLevel
        {
            get
            {
                if (!PlayerPrefs.HasKey("GetGoldLevel"))
                {
                    PlayerPrefs.SetInt("GetGoldLevel", 1);
                }
                return PlayerPrefs.GetInt("GetGoldLevel");
            }
            set
            {
                if (!PlayerPrefs.HasKey("GetGoldLevel"))
                {
                    PlayerPrefs.SetInt("GetGoldLevel", 1);
                }
                PlayerPrefs.SetInt("GetGoldLevel", value);
            }
        }

        public bool isLogin {
            get {
                // GetInt returns 0 for a missing key, so only a stored 1 counts as logged in.
                if (PlayerPrefs.GetInt("isLogin") != 1)
                {
                    return false;
                }
                else 
                {
                    return true;
                }                
            }
            set {
                PlayerPrefs.SetInt("isLogin", value ? 1 : 0);
            }
        }

        public string nickName
        {
            get
            {
                return PlayerPrefs.GetString("nickName");
            }
            set
            {
                PlayerPrefs.SetString("nickName", value);              
            }
        }

        /// <summary>
        /// Stored as a string, and reads "0" until a value is saved. Setting always fires
        /// onGoldChange, even when the value is unchanged.
        /// </summary>
        public string coin {
            get {
                if (!PlayerPrefs.HasKey("coin"))
                {
                    return "0";
                }
                return PlayerPrefs.GetString("coin");           
            }
            set {
                PlayerPrefs.SetString("coin", value);
                onGoldChange.Invoke(value);
            }
        }

        public bool isVertify
        {
            get
            {
                if(PlayerPrefs.GetInt("isVertify") != 1)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
            set
            {
                PlayerPrefs.SetInt("isVertify", value ? 1 : 0);
                onVertifyChange.Invoke(value);
            }
        }

        public bool isVisitor
        {
            get
            {
                if(PlayerPrefs.GetInt("isVisitor") != 1)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
            set
            {
                PlayerPrefs.SetInt("isVisitor", value ? 1 : 0);
                onVisitorChange.Invoke(value);
            }
        }

        public string headImgUrl
        {
            get
            {
                return PlayerPrefs.GetString("headImgUrl");
            }
            set
            {
                PlayerPrefs.SetString("headImgUrl", value);
            }
        }

        /// <summary>
        /// Held only in memory, so it resets to 0 each time the process starts, unlike the
        /// PlayerPrefs-backed properties.
        /// </summary>
        private long _userId;
        public long userId
        {
            get
            {
                return _userId;
            }
            set
            {
                _userId = value;
            }
        }

        public string token {
            get {
                // An empty cache also means "not loaded". Each read with an empty cache checks
                // PlayerPrefs, so a token saved by an earlier run is picked up on first use.
                if (_token == "" && PlayerPrefs.HasKey("SYS.token"))
                {
                    _token = PlayerPrefs.GetString("SYS.token");
                }

                return _token;
            }
            set {
                // A null value is kept as "" in memory, so hasToken then reports false.
                _token = value ?? "";
                PlayerPrefs.SetString("SYS.token", value);
            }
        }

        public bool hasToken() {
            if(token != "")
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Clears both the cache and the saved key, then fires onTokenExpired.
        /// HttpsClientController calls this on a 401 reply and on requests made without a token.
        /// </summary>
        public void clearToken(){
            _token = "";
            PlayerPrefs.DeleteKey("SYS.token");
            onTokenExpired.Invoke();
        }

        public string PlayerIDs
        {
            get
            {
                return PlayerPrefs.GetString("IDs");
            }
            set
            {
                PlayerPrefs.SetString("IDs", value);
            }
        }

        public string PlayerRealName
        {
            get
            {
                return PlayerPrefs.GetString("RealName");
            }
            set
            {
                PlayerPrefs.SetString("RealName", value);
            }
        }

        /// <summary>
        /// These events are created once with the singleton, which is never replaced. Listeners
        /// added here stay registered for the life of the process unless removed.
        /// </summary>
        public OnTokenExpired onTokenExpired = new OnTokenExpired();
        public OnCoinChange onGoldChange = new OnCoinChange();
        public OnVertifyChange onVertifyChange = new OnVertifyChange();
        public OnVisitorChange onVisitorChange = new OnVisitorChange();

        public class OnCoinChange : UnityEvent<string>{}
        public class OnVertifyChange : UnityEvent<bool> { }
        public class OnVisitorChange : UnityEvent<bool> { }

        public class OnTokenExpired : UnityEvent { }
    }
}
