/*
 * Calls Android Java code through Unity's AndroidJavaClass to start an SDK and to get a device
 * identifier that persists. GetPhoneIMEI returns the value stored in PlayerPrefs under PP.UUID
 * when there is one. Otherwise it asks a Java Utils class, falls back to a random id when the
 * answer is short or the call fails, and saves the result so later calls return the same id.
 */
using UnityEngine;
using LitJson;
using System;

namespace NetEarnSDK
{
    /// <summary>
    /// Native Java机代理
    /// </summary>
    public class NativeHelper
    {
        /// <summary>
        /// Holds the current activity after the first lookup; it is never refreshed.
        /// </summary>
        private static AndroidJavaObject _context = null;
        private static string packageName = "com.hbbpohuaiwangduijue.mi";

        private static AndroidJavaObject GetMainActivity()
        {
            if (null == _context)
            {
                AndroidJavaClass cls = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                _context = cls.GetStatic<AndroidJavaObject>("currentActivity");
            }
            return _context;
        }
        /// <summary>
        /// Calls a static initializer on the app's HippoApplication class with the activity;
        /// failures are only logged.
        /// </summary>
        public static void InitUmengSDK(){   
            try {
                AndroidJavaClass cls = new AndroidJavaClass(Singleton<ConfigMgr>.Instance.getPackgeName() + ".HippoApplication");
                cls.CallStatic("initUmengSDK",GetMainActivity());
            } catch (Exception e) {
                Debug.Log(e);
            }
        }

        /// <summary>
        /// A randomChat nonce with a second timestamp appended, so the id ends with two timestamps.
        /// </summary>
        public static string GetFakeIMEI(){
            return HttpApiHelps.randomChat() + DateUtil.GetTimeStamp(false).ToString();
        }

        public static string GetPhoneIMEI(){
            if (PlayerPrefs.HasKey("PP.UUID"))
            {
                return PlayerPrefs.GetString("PP.UUID");
            }
            try {
                // This class path uses the fixed packageName, whereas InitUmengSDK reads the
                // package name from ConfigMgr.
                AndroidJavaClass cls = new AndroidJavaClass(packageName + ".Utils");
                string imei = cls.CallStatic<string>("getPhoneIMEI");
                // A null result throws on Length here, and the catch then stores a fake id
                // instead.
                if (imei == "" || imei.Length < 5)
                {
                    imei = GetFakeIMEI();
                }
                PlayerPrefs.SetString("PP.UUID",imei);
		        return imei;
            } catch (Exception e) {
                Debug.Log(e);
            }
            string val = GetFakeIMEI();
            PlayerPrefs.SetString("PP.UUID",val);
		    return val;
        }
    }    
}
