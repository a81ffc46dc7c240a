using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the shared callbacks and empty default methods. Derived classes declare static methods
/// with the same names, which hide these. The body that runs depends on the class named at the call
/// site.
/// </summary>
public class HippoSDKBase
{

    /// <summary>
    /// initSDK result callback
    /// [status] and [message]:
    ///     true, null ->Initialized successfully
    ///     false, "Network request failed"
    ///     false, "No channel SDK is successfully initialized"
    /// </summary>
    public static Action<bool, string> HippoInitListener = null;

    /// <summary>
    /// Receives true only when the recorder reports result code 0.
    /// </summary>
    public static Action<bool> HippoRecorderInitListener = null;

    /// <summary>
    /// Receives a success flag, a code and a message. It stays null until something assigns it.
    /// </summary>
    public static Action<bool, int, String> HippoShareListener = null;

    /// <summary>
    /// Receives the recorded file path. It is reassigned on each stopRecorder call, so only the
    /// latest caller is notified.
    /// </summary>
    public static Action<string> HippoRecordCallback = null;


    /// <summary>
    /// Printed by printSDKVersion.
    /// </summary>
    public readonly static String SDK_VERSION = "1.5.3";

    /// <summary>
    /// These are the adType strings passed to the ad callbacks. Compare incoming types against
    /// these values.
    /// </summary>
    public readonly static String ADS_TYPE_BANNER = "banner";
    public readonly static String ADS_TYPE_INTERSTITIAL = "interstitial";
    public readonly static String ADS_TYPE_REWARDED = "rewardVideo";
    public readonly static String ADS_TYPE_FULLSCREEN = "fullScreenVideo";
    public readonly static String ADS_TYPE_NATIVEEXPRESS = "nativeExpressAd";

    public readonly static string ADS_TYPE_SPLASH = "splash";

    /// <summary>
    /// The argument order differs between delegates. Loaded, clicked and closed take the type
    /// first, while rewarded takes the placement id first.
    /// </summary>
    public delegate void HippoAdLoaded(string adType, String hippoPlacementId);
    public delegate void HippoRecordStarted();
    public delegate void HippoRecordStoped();
    public delegate void HippoRecordFileRead( string videoPath);
    public delegate void HippoRewarded(String hippoPlacementId, String extraJson);
    public delegate void HippoAdError(string adType, String errorMessage);
    public delegate void HippoAdClosed(string adType, String hippoPlacementId, String extraJson);
    public delegate void HippoAdClicked(string adType, String hippoPlacementId);
    public delegate void HippoSDKInitSucess();
    public delegate void HippoSDKInitError(string errorMessage);
    public delegate void HippoFeedback(bool isSuccess, string errorMessage);


    /// <summary>
    /// These stay null until assigned. registCallBack copies their current values into its proxy,
    /// so assign them before calling it. Later reassignment does not reach an already registered
    /// proxy.
    /// </summary>
    public static HippoAdLoaded onAdload;
    public static HippoRewarded onReward;
    public static HippoAdError onError;
    public static HippoAdClosed onClosed;
    public static HippoAdClicked onClicked;

    /// <summary>
    /// Copied into the recorder proxy by registRecorderCallback, so assign these first.
    /// </summary>
    public static HippoRecordStarted recordStarted;
    public static HippoRecordStoped recordStoped;

    public static HippoFeedback onFeedback;

    /// <summary>
    /// Please Init before other sdk method.
    /// </summary>
    [Obsolete("This function is obsolete")]
    public static void init()
    { }

    /// <summary>
    /// must be called before initialization if necessary！ 
    /// setUserId
    /// </summary>
    public static void setUserId(string userId)
    { }

    /// <summary>
    /// must be  called before initialization if necessary！ 
    /// 地区合规标识
    /// </summary>
    public static void setShouldVerifyRewarded()
    {  }


    /// <summary>
    /// Please Init before other sdk method.
    /// </summary>
    public static void init(Action<bool, string> initListener)
    { }

    public static void checkSDKInited(Action<bool, string> initListener)
    { }

    /// <summary>
    /// regist sdk callback
    /// </summary>
    public static void registCallBack()
    { }

    /// <summary>
    /// set log
    /// </summary>
    public static void logMode()
    { }

    /// <summary>
    /// print sdk version,just called by others.
    /// </summary>    
    protected static void printSDKVersion()
    {
        Debug.Log("Hippo SDK Unity Version:" + SDK_VERSION);
    }


    /// <summary>
    /// channelSDK must be initialized before calling.
    /// </summary>
    public static void initBannerAd(string[] ids)
    { }

    /// <summary>
    /// channelSDK must be initialized before calling.
    /// </summary>
    public static void initInterstitialAd(string[] ids)
    { }

    /// <summary>
    /// channelSDK must be initialized before calling.
    /// </summary>
    public static void initRewardedVideoAd(string[] ids)
    { }

    /// <summary>
    /// channelSDK must be initialized before calling.
    /// </summary>
    public static void initNativeExpressAd(string[] ids, int width, int height, HippoNativeExpressStyle style)
    {}

    /// <summary>
    /// channelSDK must be initialized before calling.
    /// </summary>
    public static void initAndShowSplashAd(string ids)
    { }

    /// <summary>
    /// Show BannerAD.
    /// </summary>
    /// <param name="position">0 top, 1 bottom. other no effect</param>
    public static void showBannerAd(string hippoPlacementId, BannerPosition position)
    {        
    }

    /// <summary>
    /// Hide BannerAD.
    /// </summary>
    public static void hideBannerAd(string hippoPlacementId)
    { }

    /// <summary>
    /// Show InterstitialAd.
    /// </summary>
    public static void showInterstitialAd(string hippoPlacementId)
    {      
    }

    /// <summary>
    /// Show InterstitialAd.
    /// </summary>
    public static void showInterstitialAd(string hippoPlacementId, string scence)
    {      
    }

    /// <summary>
    /// Show Video.
    /// </summary>
    public static void showVideoAd(string hippoPlacementId)
    {
      
    }

    /// <summary>
    /// Show Video.
    /// </summary>
    public static void showVideoAd(string hippoPlacementId, string scence)
    {
        
    }

    /// <summary>
    /// channelSDK must be initialized before calling.
    /// </summary>
    public static void initFullScreenVideoAd(string[] ids)
    { }


    /// <summary>
    /// Show Video.
    /// </summary>
    public static void showFullScreenVideoAd(string hippoPlacementId)
    {
    }

    /// <summary>
    /// Show NativeExpress AD
    /// </summary>
    /// <param name="hippoPlacementId"></param>
    public static void setNativeExpressPosition(string hippoPlacementId, int x, int y)
    {
    }

    /// <summary>
    /// Show NativeExpress AD
    /// </summary>
    /// <param name="hippoPlacementId"></param>
    public static void showNativeExpressAd(string hippoPlacementId)
    {
    }


    /// <summary>
    /// Hide NativeExpress AD
    /// </summary>
    /// <param name="hippoPlacementId"></param>
    public static void hideNativeExpressAd(string hippoPlacementId)
    {
    }


    /// <summary>
    /// Does nothing here.
    /// </summary>
    private static void RunOnUIThread(AndroidJavaRunnable r)
    {

    }

    /// <summary>
    /// 检查广告类型是否已经加载广告
    /// </summary>
    /// <param name="hippoPlacementId"></param>
    /// <returns></returns>
    public static bool IsLoadedAd( string hippoPlacementId)
    {
        // The default reports every placement as not loaded.
        return false;
    }

    public static void sendEvent(string customEvent)
    { }

    public static void sendEvent(string customEvent, Dictionary<string, string> dic)
    { }

    public static string getCustomConfigValue(string key)
    {
        // Returns null for every key.
        return null;
    }

    public static string getCustomConfigValue(string key, string defaultValue)
    {
        // Returns null even when a defaultValue is supplied.
        return null;
    }



    /// <summary>
    /// init recorder
    /// </summary>
    public static void initRecorder(Action<bool> recorderInitListener)
    { }


    public static void registRecorderCallback()
    { }



    /// <summary>
    ///  start record
    /// </summary>
    public static void startRecorder()
    {
    }
    /// <summary>
    ///  stop record
    /// </summary>
    public static void stopRecorder(Action<string> callback)
    {

    }

    /// <summary>
    /// this platform should be add in AndroidMentifest
    /// 判断平台是否支持分享
    /// </summary>
    /// <param name="platform"></param>
    /// <returns></returns>
    public static bool isSupported2Share(SharePlatform platform)
    {
        // The default never reports a platform as supported.
        return false;
    }



    /// <summary>
    /// share by platform and type an callback?
    /// </summary>
    /// <param name="platform"></param>
    /// <param name="type"></param>
    /// <param name="callback"></param>
    public static void share(SharePlatform platform, ShareType type, ShareContentInfo shareInfo, Action<bool, int, String> callback)
    {

    }

    public static void showRatingsOrFeedbackView()
    {
    }

    public static void showRatingsView()
    {
    }

    public static void sendFeedback(String content, String contact, String score)
    {
    }

    public static string CurrentThread()
    {
        // The default returns an empty string rather than a thread id.
        return "";
    }

    public static void onAppResume()
    {
    }

    public static void onAppPause()
    {
    }


    /// <summary>
    /// A plain class with empty methods. It is not a Java proxy, and nothing here forwards its
    /// calls to HippoInitListener.
    /// </summary>
    public class HippoSDKInitListenerProxy
    {
        public HippoSDKInitSucess initSucess;
        public HippoSDKInitError initError;

        

        /// <summary>
        /// SDK初始化成功
        /// </summary>
        public void onSuccess()
        {
         
        }

        /// <summary>
        /// 501:网络请求失败
        /// 502:账户被禁用
        /// 503:域名授权未通过
        /// 504:json文件解析失败
        /// 505:config数据异常或者null
        /// 506:初始化渠道SDK失败
        /// 
        ///  
        /// 50001: FullScreenVideo cacheVideo Error.
        /// 50002: RewardedVideoAd cacheVideo Error.
        /// 50003: adsProvider unknow.
        /// </summary>
        public void onFailure(int errCode, string message)
        {
           
        }
    }

    /// <summary>
    /// A plain class with empty methods. Its delegate fields are never invoked.
    /// </summary>
    public class HippoSDKListenerProxy
    {
        public HippoAdLoaded adLoaded;
        public HippoRewarded rewarded;
        public HippoAdError adError;
        public HippoAdClosed adClosed;
        public HippoAdClicked adClicked;
        
        public void hippoAdsLoaded(string hippoAdsId, string adsType)
        {
            
        }

        public void hippoAdsShown(string hippoAdsId, string adsType)
        {
            
        }

        public void hippoAdsClicked(string hippoAdsId, string adsType)
        {
          
        }

        /// <summary>
        /// This takes no extraJson parameter, unlike the rewarded delegate.
        /// </summary>
        public void hippoAdsVideoComplete(string hippoAdsId, string adsType)
        {
            
        }

        public void hippoAdsError(string hippoAdsId, string adsType, int code, string message)
        {
            
        }

        /// <summary>
        /// Interstitial/RewardedVideo
        /// </summary>         
        public void hippoAdsClosed(string hippoAdsId, string adsType, String extraJson)
        {
            
        }
       
    }
}
