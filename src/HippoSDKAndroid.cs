#if UNITY_ANDROID
using System;
using System.Collections.Generic;
using System.Threading;
using MoPubInternal.ThirdParty.MiniJSON;
using UnityEngine;
using UnityEngine.UI;
using Button = UnityEngine.UI.Button;
using Image = UnityEngine.UI.Image;
using Text = UnityEngine.UI.Text;


public class HippoSDKAndroid : HippoSDKBase
{
      

    public class ShareListenerPoxy : AndroidJavaProxy
    {
        public ShareListenerPoxy() : base("com.hippo.ads.listener.IShareListener")
        {

        }

        public void hippoShareSuccess()
        {

            if (HippoSDKBase.HippoShareListener != null)
            {
                HippoSDKBase.HippoShareListener(true, 200, "success");
            }
        }

        public void hippoShareFailed(int errorCode, String errorMessage)
        {

            if (HippoSDKBase.HippoShareListener != null)
            {
                HippoSDKBase.HippoShareListener(false, errorCode, errorMessage);
            }
        }
    }

    public class HippoRecordSDKInitListenerProxy : AndroidJavaProxy
    {
        public HippoRecordStarted recordStarded;
        public HippoRecordStoped recordStoped;

        public HippoRecordSDKInitListenerProxy() : base("com.hippo.ads.listener.IRecordListener")
        {

        }

        /// <summary>
        /// Called after recorder is inited
        /// </summary>
        /// <param name="resultCode">0 means success.
        /// 401 Not authorised.
        /// 5xx Server side error.
        /// 403 No permission to perform the request.
        /// 400 Wrong or missing parameters the request.
        /// 415 either OpenGL ES 2.0 is not supported or the operating system on the device has no support for H.264 hardware accelerated video encoding
        /// </param>
        public void onEveryplayReadyForRecording(int resultCode)
        {
            if (resultCode == 0)
            {
                HippoSDKBase.HippoRecorderInitListener(true);
            }
            else
            {
                HippoSDKBase.HippoRecorderInitListener(false);
            }
        }

        public void onEveryplayRecordingStarted()
        {
            if (recordStarded != null)
            {
                recordStarded();
            }
        }

        public void onEveryplayRecordingStopped()
        {
            if (recordStoped != null)
            {
                recordStoped();
            }
        }


        public void onFileReady(string filePath)
        {
            if (HippoSDKBase.HippoRecordCallback != null)
            {
                HippoSDKBase.HippoRecordCallback(filePath);      
            }
        }



    }

    public class HippoSDKInitListenerProxy : AndroidJavaProxy
    {
        public HippoSDKInitSucess initSucess;
        public HippoSDKInitError initError;

        public HippoSDKInitListenerProxy() : base("com.hippo.ads.listener.IHippoSDKInitListener")
        {

        }

        public void onSuccess()
        {
            if (HippoSDKBase.HippoInitListener != null)
            {
                HippoSDKBase.HippoInitListener(true, null);
            }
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
        /// 50002: RewardVideoAd cacheVideo Error.
        /// 50003: adsProvider unknow.
        /// </summary>
        public void onFailure(int errCode, string message)
        {
            if (HippoSDKBase.HippoInitListener != null)
            {
                HippoSDKBase.HippoInitListener(false, message);
            }
        }
    }

    public class HippoSDKListenerProxy : AndroidJavaProxy
    {
        public HippoAdLoaded adLoaded;
        public HippoRewarded rewarded;
        public HippoAdError adError;
        public HippoAdClosed adClosed;
        public HippoAdClicked adClicked;

        public HippoSDKListenerProxy() : base("com.hippo.ads.listener.IAdsListener")
        {

        }

        public void hippoAdsLoaded(string hippoAdsId, string adsType)
        {
            if (adLoaded != null)
            {
                adLoaded(adsType, hippoAdsId);
            }
        }

        public void hippoAdsShown(string hippoAdsId, string adsType)
        {
            
        }

        public void hippoAdsClicked(string hippoAdsId, string adsType)
        {
            if (adClicked != null)
            {
                adClicked(adsType, hippoAdsId);
            }
        }

        public void hippoAdsVideoComplete(string hippoAdsId, string adsType, string extraJson)
        {
            if (rewarded != null)
            {
                rewarded(hippoAdsId, extraJson);
            }
        }

        public void hippoAdsError(string hippoAdsId, string adsType, int code, string message)
        {           
            if (adError != null)
            {
                adError(adsType, message);
            }
        }


        public void hippoAdsClosed(string hippoAdsId, string adsType, string extraJson)
        {
            
            if (adClosed != null)
            {
                adClosed(adsType, hippoAdsId, extraJson);
            }
        }   
    }

    static AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
    private static AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
    private static AndroidJavaClass hippoSDK = new AndroidJavaClass("com.hippo.ads.api.HippoAdSdk");
    private static HippoRecordSDKInitListenerProxy listenerProxy = new HippoRecordSDKInitListenerProxy();

    /// <summary>
    /// Please Init before other sdk method.
    /// </summary>
    [Obsolete("This function is obsolete")]
    public static void init()
    {
        Debug.Log("hippo ad HippoSDKAndroid init with no callback");
        hippoSDK.CallStatic("setJsonConfigFromLocal");
        init(null);
    }

    /// <summary>
    /// must be  called before initialization if necessary！ 
    /// setUserId
    /// </summary>
    public static void setUserId(string userId)
    {
        Debug.Log("hippo ad HippoSDKAndroid setUserId :" + userId + ". Must be called before initialization if necessary！");
        hippoSDK.CallStatic("setUserId", userId); 
    }   


    /// <summary>
    /// must be  called before initialization if necessary！ 
    /// 地区合规标识
    /// </summary>
    public static void setShouldVerifyRewarded()
    {
        Debug.Log("hippo ad HippoSDKAndroid setShouldVerifyRewarded . Must be called before initialization if necessary！");
        hippoSDK.CallStatic("setShouldVerifyRewarded");
    }

    /// <summary>
    /// Please Init before other sdk method.
    /// </summary>
    /// <param name="isSuccess"> [is Init success]</param>
    /// <param name="message"> [fail message]</param>
    public static void init(Action<bool, string> initListener)
    {
        printSDKVersion();
        
        HippoSDKBase.HippoInitListener = initListener;

        Debug.Log("hippo ad HippoSDKAndroid init with callback");
        HippoSDKInitListenerProxy listenerProxy = new HippoSDKInitListenerProxy();
        hippoSDK.CallStatic("init", currentActivity, listenerProxy);
    }

    public static void checkSDKInited(Action<bool, string> initListener)
    {
        HippoSDKBase.HippoInitListener = initListener;

        HippoSDKInitListenerProxy listenerProxy = new HippoSDKInitListenerProxy();
        hippoSDK.CallStatic("checkSDKInited", listenerProxy);
    }

    /// <summary>
    /// regist sdk callback
    /// </summary>
    public static void registCallBack()
    {
        Debug.Log("hippos ad HippoSDKAndroid registCallBack");

        HippoSDKListenerProxy listenerProxy = new HippoSDKListenerProxy();
        listenerProxy.adLoaded = onAdload;
        listenerProxy.rewarded = onReward;
        listenerProxy.adError = onError;
        listenerProxy.adClosed = onClosed;
        listenerProxy.adClicked = onClicked;

        hippoSDK.CallStatic("setAdsListener", listenerProxy);
    }

    /// <summary>
    /// set log
    /// </summary>
    public static void logMode()
    {
        hippoSDK.CallStatic("openDebugLog");
    }

    /// <summary>
    /// channelSDK must be initialized before calling.
    /// </summary>
    public static void initBannerAd(string[] ids)
    {
        if (ids != null)
        {
            for(int i=0; i< ids.Length; i++)
            {
                Debug.Log("hippo ad HippoSDKAndroid initBannerAd ids" + ids[i]);
                hippoSDK.CallStatic("loadBannerAds", ids[i]);
            }
        }

       
    }

    /// <summary>
    /// channelSDK must be initialized before calling.
    /// </summary> 
    public static void initAndShowSplashAd(string ids)
    {
        Debug.Log("hippo ad HippoSDKAndroid initSplashAd ids " + ids);
        RunOnUIThread(new AndroidJavaRunnable(() => {
            hippoSDK.CallStatic("loadAndShowSplashAd",ids);
        }));


    }

    /// <summary>
    /// channelSDK must be initialized before calling.
    /// </summary>
    public static void initInterstitialAd(string[] ids)
    {
        if (ids != null)
        {
            for (int i = 0; i < ids.Length; i++)
            {
                Debug.Log("hippo ad HippoSDKAndroid initInterstitialAd ids" + ids[i]);
                hippoSDK.CallStatic("loadInterstitialAds", ids[i]);
            }
        }

    }

    /// <summary>
    /// channelSDK must be initialized before calling.
    /// </summary>
    public static void initRewardedVideoAd(string[] ids)
    {
        if (ids != null)
        {
            for (int i = 0; i < ids.Length; i++)
            {
                Debug.Log("hippo ad HippoSDKAndroid initRewardedVideoAd ids" + ids[i]);
                hippoSDK.CallStatic("loadRewardVideoAds", ids[i]);
            }
        }

    }

    /// <summary>
    /// channelSDK must be initialized before calling.
    /// </summary>
    public static void initFullScreenVideoAd(string[] ids)
    {
        if (ids != null)
        {
            for (int i = 0; i < ids.Length; i++)
            {
                Debug.Log("hippo ad HippoSDKAndroid initRewardedVideoAd ids:" + ids[i]);

                hippoSDK.CallStatic("loadFullScreenVideoAds", ids[i]);
            }
        }

    }


    /// <summary>
    /// channelSDK must be initialized before calling.
    /// </summary>
    public static void initNativeExpressAd(string[] ids, int width, int height, HippoNativeExpressStyle style)
    {
        if (ids != null)
        {
            for (int i = 0; i < ids.Length; i++)
            {
                Debug.Log("hippo ad HippoSDKAndroid initBannerAd ids" + ids[i]);
                AndroidJavaClass styleClass = new AndroidJavaClass("com.hippo.ads.style.NativeExpressStyle");
                hippoSDK.CallStatic("loadNativeExpressAd", ids[i], width, height, styleClass.CallStatic<AndroidJavaObject>("radius",style.radius) );
            }
        }

    }

    /// <summary>
    /// Show BannerAD.
    /// </summary>
    public static void showBannerAd(string hippoPlacementId, BannerPosition position)
    {
        Debug.Log("hippo ad HippoSDKAndroid showBannerAd ids" + hippoPlacementId);
        RunOnUIThread(new AndroidJavaRunnable(() => {
            hippoSDK.CallStatic("showBannerAds", currentActivity, hippoPlacementId,
           (BannerPosition.BOTTOM.Equals(position) ?
                       new AndroidJavaClass("com.hippo.ads.bean.BannerPosition").GetStatic<AndroidJavaObject>("BOTTOM")
                       : new AndroidJavaClass("com.hippo.ads.bean.BannerPosition").GetStatic<AndroidJavaObject>("TOP")));
        }));
    }

    /// <summary>
    /// Hide BannerAD.
    /// </summary>
    public static void hideBannerAd(string hippoPlacementId)
    {

        Debug.Log("hippo ad HippoSDKAndroid hideBannerAd ids" + hippoPlacementId);
        RunOnUIThread(new AndroidJavaRunnable(() => {
            hippoSDK.CallStatic("hideBanner");
        }));
    }

    /// <summary>
    /// Show InterstitialAd.
    /// </summary>
    public static void showInterstitialAd(string hippoPlacementId)
    {
        Debug.Log("hippo ad HippoSDKAndroid showInterstitialAd ids" + hippoPlacementId);
        RunOnUIThread(new AndroidJavaRunnable(() => {
            hippoSDK.CallStatic("showInterstitialAds", hippoPlacementId, currentActivity);
        }));
    }

    /// <summary>
    /// Show Video.
    /// </summary>
    public static void showVideoAd(string hippoPlacementId)
    {
        Debug.Log("hippo ad HippoSDKAndroid showVideoAd ids" + hippoPlacementId);
        RunOnUIThread(new AndroidJavaRunnable(() => {
            hippoSDK.CallStatic("showRewardVideoAds", hippoPlacementId, currentActivity);
        }));
    }

    /// <summary>
    /// Show FullScreen Video.
    /// </summary>
    public static void showFullScreenVideoAd(string hippoPlacementId)
    {
        Debug.Log("hippo ad HippoSDKAndroid showVideoAd ids" + hippoPlacementId);
        RunOnUIThread(new AndroidJavaRunnable(() => {
            hippoSDK.CallStatic("showFullScreenVideoAds", hippoPlacementId, currentActivity);
        }));
    }

    /// <summary>
    /// Show NativeExpressAd.
    /// </summary>
    public static void setNativeExpressPosition(string hippoPlacementId, int x, int y)
    {
        Debug.Log("hippo ad HippoSDKAndroid setNativeExpressPosition ids" + hippoPlacementId);
        hippoSDK.CallStatic("setNativeExpressPosition", hippoPlacementId, x, y);
    }

    /// <summary>
    /// Show NativeExpressAd.
    /// </summary>
    public static void showNativeExpressAd(string hippoPlacementId)
    {
        Debug.Log("hippo ad HippoSDKAndroid showNativeExpressAd ids" + hippoPlacementId);
        RunOnUIThread(new AndroidJavaRunnable(() => {
            hippoSDK.CallStatic("showNativeExpressAd", hippoPlacementId, currentActivity);
        }));
    }

    /// <summary>
    /// Hide NativeExpressAd.
    /// </summary>
    public static void hideNativeExpressAd(string hippoPlacementId)
    {
        Debug.Log("hippo ad HippoSDKAndroid hideNativeExpressAd ids" + hippoPlacementId);
        RunOnUIThread(new AndroidJavaRunnable(() => {
            hippoSDK.CallStatic("hideNativeExpressAd");
        }));
    }

    public static void onAppResume()
    {
        hippoSDK.CallStatic("onAppResume", currentActivity);
    }

    public static void onAppPause()
    {
        hippoSDK.CallStatic("onAppPause", currentActivity);
    }    



    private static void RunOnUIThread(AndroidJavaRunnable r)
    {
        currentActivity.Call("runOnUiThread", r);
    }

    /// <summary>
    /// 检查广告类型是否已经加载广告
    /// </summary>
    /// <param name="hippoPlacementId"></param>
    /// <returns></returns>
    public static bool IsLoadedAd(string hippoPlacementId)
    {
        bool cachedAlready = hippoSDK.CallStatic<bool>("isLoaded", hippoPlacementId);
        return cachedAlready;
    }

    public static void sendEvent(string customEvent)
    {
        Debug.Log("hippo_sdk customEvent:" + customEvent);
        hippoSDK.CallStatic("sendCustomEvent", customEvent);
    }

    public static void sendEvent(string customEvent, Dictionary<string, string> dic)
    {


        string valuesJsonString = Json.Serialize(dic);
        Debug.Log("hippo_sdk customEvent:" + customEvent + ", unity-jsonString:" + valuesJsonString);
        hippoSDK.CallStatic("sendCustomEvent",customEvent,
                        valuesJsonString
                        );
    }

    /// <summary>
    /// init recorder
    /// </summary>
    public static void initRecorder(Action<bool> listener )
    {
        HippoSDKBase.HippoRecorderInitListener = listener;

        if (listenerProxy != null)
        {
            hippoSDK.CallStatic("initRecorder",currentActivity, listenerProxy);
        }
    }

    public static void registRecorderCallback()
    {
        Debug.Log("hippo_sdk hippos ad HippoSDKAndroid registRecorderCallback");

        if (listenerProxy != null)
        {
            listenerProxy.recordStarded = HippoSDKBase.recordStarted;
            listenerProxy.recordStoped = HippoSDKBase.recordStoped;
        }
    }


    /// <summary>
    ///  start record
    /// </summary>
    public static void startRecorder()
    {
        hippoSDK.CallStatic("startRecorder");
    }

    /// <summary>
    ///  stop record
    /// </summary>
    public static void stopRecorder(Action<string> callback)
    {
        HippoSDKBase.HippoRecordCallback = callback;
        hippoSDK.CallStatic("stopRecorder");
    }


    /// <summary>
    /// this platform should be add in AndroidMentifest
    /// 判断平台是否支持分享
    /// </summary>
    /// <param name="platform"></param>
    /// <returns></returns>
    public static bool isSupported2Share(SharePlatform platform)
    {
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

    public static string CurrentThread()
    {
        return Thread.CurrentThread.ManagedThreadId.ToString();
    }
}

#endif
