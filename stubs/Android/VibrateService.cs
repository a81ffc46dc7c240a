// Stand-in for the device's vibrate services com.waterdrop.util / com.prinotec.util VibrateService (a stand-in, written from the game's calls): a vibration is a log line.
using UnityEngine;

namespace com.waterdrop.util
{
    public class VibrateService
    {
        public static void shortVibrate()
        {
            Debug.Log("VibrateService: shortVibrate");
        }
    }
}

namespace com.prinotec.util
{
    public class VibrateService
    {
        public static void shortVibrate()
        {
            Debug.Log("VibrateService: shortVibrate");
        }
    }
}
