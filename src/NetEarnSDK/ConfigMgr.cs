/*
 * Returns a fixed package name and version string and forwards the IMEI lookup to NativeHelper.
 * init does nothing, so callers need no setup call.
 */
using UnityEngine;


namespace NetEarnSDK {
    public class ConfigMgr : Singleton<ConfigMgr> {

        public void init() {
            
        }

        public string getPackgeName() {
            return "com.example.app";
        }

        public string getVerName() {
            return "1.0.0.0";
        }

        public string getPhoneIEMI()
        {
            return NativeHelper.GetPhoneIMEI();
        }
    }
}
