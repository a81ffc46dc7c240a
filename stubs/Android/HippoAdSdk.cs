// Stand-in for the Hippo ad SDK's Java side com.hippo.ads.* (a stand-in, written from the game's calls): init succeeds, loads are instant, a rewarded video plays to its end at once, events are logged.
using System.Collections.Generic;
using UnityEngine;

namespace com.hippo.ads.api
{
    public class HippoAdSdk
    {
        private const string REWARD_VIDEO = "rewardVideo";

        private static readonly HashSet<string> loaded = new HashSet<string>();
        private static AndroidJavaProxy adsListener;

        public static void init(object activity, AndroidJavaProxy listener)
        {
            Debug.Log("HippoAdSdk: init success");
            if (listener != null)
            {
                listener.Invoke("onSuccess", new object[0]);
            }
        }

        public static void openDebugLog()
        {
            Debug.Log("HippoAdSdk: openDebugLog");
        }

        public static void setAdsListener(AndroidJavaProxy listener)
        {
            adsListener = listener;
        }

        public static void loadRewardVideoAds(string id)
        {
            Load(id, REWARD_VIDEO);
        }

        public static void loadBannerAds(string id)
        {
            Load(id, "banner");
        }

        public static void loadNativeExpressAd(string id, int width, int height, object style)
        {
            Load(id, "nativeExpressAd " + width + "x" + height);
        }

        public static bool isLoaded(string id)
        {
            return id != null && loaded.Contains(id);
        }

        public static void showRewardVideoAds(string id, object activity)
        {
            Debug.Log("HippoAdSdk: showRewardVideoAds " + id);
            if (adsListener == null)
            {
                return;
            }
            if (!isLoaded(id))
            {
                adsListener.Invoke("hippoAdsError", new object[] { id, REWARD_VIDEO, 50002, "not loaded" });
                return;
            }
            // All three callbacks run inside this call on the caller's thread, so the reward
            // arrives before show returns. A real rewarded video reports these only as the user
            // watches it and closes it.
            adsListener.Invoke("hippoAdsShown", new object[] { id, REWARD_VIDEO });
            adsListener.Invoke("hippoAdsVideoComplete", new object[] { id, REWARD_VIDEO, "{}" });
            adsListener.Invoke("hippoAdsClosed", new object[] { id, REWARD_VIDEO, "{}" });
        }

        public static void showBannerAds(object activity, string id, object position)
        {
            // Only logs: no banner is drawn, and the position is only printed, whereas the real
            // call puts a banner on screen.
            Debug.Log("HippoAdSdk: showBannerAds " + id + " " + position);
        }

        public static void hideBanner()
        {
            Debug.Log("HippoAdSdk: hideBanner");
        }

        public static void showNativeExpressAd(string id, object activity)
        {
            Debug.Log("HippoAdSdk: showNativeExpressAd " + id);
        }

        public static void hideNativeExpressAd()
        {
            Debug.Log("HippoAdSdk: hideNativeExpressAd");
        }

        public static void setNativeExpressPosition(string id, int x, int y)
        {
            Debug.Log("HippoAdSdk: setNativeExpressPosition " + id + " " + x + "," + y);
        }

        public static void onAppResume(object activity)
        {
            Debug.Log("HippoAdSdk: onAppResume");
        }

        public static void onAppPause(object activity)
        {
            Debug.Log("HippoAdSdk: onAppPause");
        }

        public static void sendCustomEvent(string eventId)
        {
            Debug.Log("HippoAdSdk: sendCustomEvent " + eventId);
        }

        public static void sendCustomEvent(string eventId, string valuesJson)
        {
            Debug.Log("HippoAdSdk: sendCustomEvent " + eventId + " " + valuesJson);
        }

        private static void Load(string id, string type)
        {
            if (string.IsNullOrEmpty(id))
            {
                return;
            }
            loaded.Add(id);
            Debug.Log("HippoAdSdk: loaded " + type + " " + id);
        }
    }
}

namespace com.hippo.ads.style
{
    public class NativeExpressStyle
    {
        public int cornerRadius;

        public static NativeExpressStyle radius(int value)
        {
            return new NativeExpressStyle { cornerRadius = value };
        }
    }
}

namespace com.hippo.ads.bean
{
    public enum BannerPosition
    {
        TOP,
        BOTTOM
    }
}
