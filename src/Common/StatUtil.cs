/*
 * Logs an analytics event with its parameters as JSON, then passes both to
 * HippoSDKAndroid.sendEvent; the one-argument overload sends an empty parameter set.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using UnityEngine;

namespace Common {
    public class StatUtil {

        public static long gameBeginTimeStamp = 0;
        public static int currentMap = 0;
        public static int currentWeapon = 0;

        public static void onEvent(string eventId) {
            onEvent(eventId, null);
        }

        public static void onEvent(string eventId, Dictionary<string, string> param) {
            // A null map becomes an empty one, so serialization and the SDK call still receive a
            // dictionary.
            if (param == null) {
                param = new Dictionary<string, string>();
            }

            Debug.Log("WaterAnalysis - eventId: " + eventId + "; params=" + JsonConvert.SerializeObject(param));
            HippoSDKAndroid.sendEvent(eventId, param);
        }
    }
}
