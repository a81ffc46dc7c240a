/*
 * Bridges the Unity game to an ad SDK, to ShareSDK for WeChat, and to the game's HTTPS server. One
 * persistent MonoBehaviour sets these up in Awake, in the order ads, sharing, then the NetEarn
 * hook. It also offers wrappers for showing ads and for gold, cash-out, identity and login
 * requests. WeChat login runs as a chain: AuthByWechat authorizes, a successful authorization
 * requests the user info, and that info is posted to the server, followed by a bind request on
 * each login until one bind succeeds. ShareSDK results arrive as JSON in _Callback, which routes
 * them by action code to handler delegates, while ad events reach static callbacks that callers
 * assign.
 */
using NetEarnSDK;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Concurrent;
using cn.sharesdk.unity3d;
using Common;
using UnityEngine.Events;

/// <summary>
/// Awake reads the ad placement ids, the ShareSDK key and secret, and devInfo, so all of them must
/// be set in the inspector before the object wakes.
/// </summary>
public class SdkManager : MonoBehaviour
{
    #region 字段

    /// <summary>
    /// Stays null until the first Awake runs, so reading Instance earlier yields null.
    /// </summary>
    private static SdkManager instance;
    public static SdkManager Instance => instance;

    /// <summary>
    /// Both are fetched in Awake; only currentActivity is used afterwards, as the argument for the
    /// Java ad launcher.
    /// </summary>
    AndroidJavaClass unityPlayer;
    AndroidJavaObject currentActivity;

    [Header("激励视频ID")]

    [Header("-----------------聚合SDK信息--------------")]
    public string AD_REWARD_REVIVE;
    [Header("BannerID")]
    public string AD_BANNER;
    [Header("信息流ID")]
    public string AD_NATIVEEXPRESS;
    /// <summary>
    /// True starts the ads through HippoSDKAndroid.init with LoadAdsAndRegisterCallback as the
    /// completion; false goes through the Java launcher class instead.
    /// </summary>
    [Header("是否初始化")]
    public bool IsEnterAdsInitialize = true;

    /// <summary>
    /// OnHippoAwake replaces all three lists, each with exactly one id taken from the inspector
    /// strings above, so these initial empty lists are never used.
    /// </summary>
    private List<string> hippoRewardVideoIds = new List<string>();
    private List<string> hippoBannerIds = new List<string>();
    private List<string> hippoNativeExpressIds = new List<string>();

    /// <summary>
    /// Stays false until LoadAdsAndRegisterCallback receives true; CheckAdLoaded reads it, so
    /// rewarded and banner calls do nothing before then.
    /// </summary>
    private bool isAdsInited ;
    private AndroidJavaClass hippoLauch;

    //激励视频的回调函数
    public delegate void HippoRewardedCallback();
    public delegate void HippoAdClosedCallback();
    public delegate void HippoAdClickCallback();
    /// <summary>
    /// Static, so the value survives scene loads and outlives the instance; AdRewarded invokes it
    /// only when it is non-null.
    /// </summary>
    public static HippoRewardedCallback rewardedCallback;
    private static HippoAdClosedCallback _closedCallback;
    private static HippoAdClickCallback _clickCallback;
    /// <summary>
    /// Logs on every assignment; AdClosed reads it for every closed ad regardless of type.
    /// </summary>
    public static HippoAdClosedCallback closedCallback
    {
        set
        {
            Debug.Log("dev: sdk dispatcher set close callback");
            _closedCallback = value;
        }
        get
        {
            return _closedCallback;
        }
    }
    /// <summary>
    /// Read by AdClicked only for native express ads.
    /// </summary>
    public static HippoAdClickCallback clickCallback
    {
        set
        {
            _clickCallback = value;
        }
        get
        {
            return _clickCallback;
        }
    }

    [Header("AppID")]
    [Header("-----------------ShareSDK信息--------------")]
    public string appKey;
    [Header("App秘钥")]
    public string appSecret;
    public DevInfoSet devInfo;
    public ShareSDKImpl shareSDKUtils;

    /// <summary>
    /// Each holds one delegate. AddAuthHandler and AddUserHandler overwrite what is there, and
    /// OnShareAwake installs the handlers that drive WeChat login, so replacing authHandler or
    /// showUserHandler cuts that chain.
    /// </summary>
    public EventHandler authHandler;
    public EventHandler shareHandler;
    public EventHandler showUserHandler;
    public EventHandler getFriendsHandler;
    public EventHandler followFriendHandler;

    /// <summary>
    /// Shared counter for all ShareSDK requests, incremented before each call, so the first request
    /// gets 1; the same id is handed to the handler with the result.
    /// </summary>
    private int reqID;

    /// <summary>
    /// False until a BindWechat response is non-null; LoginByWechat checks it to decide whether to
    /// bind.
    /// </summary>
    private bool isBinding = false;
    public bool IsBinding => isBinding;

    // AuthByWechat的回调，微信登录成功后调用
    private System.Action<Hashtable> wechatAction;

    /// <summary>
    /// data is null for Cancel results and holds the decoded "res" table for success and failure.
    /// </summary>
    public delegate void EventHandler(int reqID, ResponseState state, PlatformType type, Hashtable data);

    // 领取金币的来源，作为GetGold的relate上报
    public static class GetGoldFrom
    {
        /// <summary>
        /// Meant to be passed as the relate argument of GetGold.
        /// </summary>
        public const int VideoGetGold = 1;
    }

    #endregion

    #region 封装接口


    /// <summary>
    /// These three methods forward to UserInfoMgr's UnityEvents; nothing here removes a listener
    /// once it is added.
    /// </summary>
    public void AddGoldChangeListener(UnityAction<string> listener)
    {
        Singleton<UserInfoMgr>.Instance.onGoldChange.AddListener(listener);
    }

    public void AddVertifyChangeListener(UnityAction<bool> listener)
    {
        Singleton<UserInfoMgr>.Instance.onVertifyChange.AddListener(listener);
    }
    public void AddVisitorChangeListener(UnityAction<bool> listener)
    {
        Singleton<UserInfoMgr>.Instance.onVisitorChange.AddListener(listener);
    }

    public void AddServerErrorListener(UnityAction<int, string> listener)
    {
        // The wrapper turns the numeric error code into its message before calling the listener;
        // it is not stored, so it cannot be removed later through this class.
        UnityAction<int> call=(int errcode)=>
        {
            listener(errcode, HttpApiHelps.GetErrCodeMsg(errcode));
        };

        HttpsClientController.Instance.onServerError.AddListener(call);
    }

    public void GetGold(HttpApiHelps.GetGoldType type, string code, int relate = -1)
    {
        // The request carries the current GoldLevel as its code, e.g. level 3 is sent as "3".
        code = Singleton<UserInfoMgr>.Instance.GoldLevel.ToString();
        Debug.Log("GetGold============" + code);
        HttpsClientController.Instance.post(HttpApiHelps.GetGetGoldBody(type, code, relate), HttpApiHelps.SERVER_API_HTTPS_GET_GOLD, resp =>
        {
            Debug.Log(string.Format("GetGold, type: {0}, code: {1}, relate: {2}", type, code, relate) + "GetGold ===== " + resp.toJson());
            // A null response ends here, so UPDATE_GOLD is raised only after a response arrives.
            if (resp == null)
                return;
            EventDrivenSystem.notify(EventDrivenSystem.Type.UPDATE_GOLD);
        });
    }

    /// <summary>
    /// The coin amount is sent under the "code" key.
    /// </summary>
    public void GetRMB(int coin)
    {

        Hashtable reqData = new Hashtable();
        reqData.Add("code", coin);
        byte[] body = HttpApiHelps.GetNormalBody(reqData);
        Debug.Log("GetRMB Parmeter"+reqData.toJson());
        HttpsClientController.Instance.post(body, HttpApiHelps.SERVER_API_HTTPS_GET_RMB, resp =>
        {
            Debug.Log("GetRMB =====" + resp.toJson());
            Dictionary<string, string> param = new Dictionary<string, string>();
            // Stat event 880014 records "0" for a null response and "1" otherwise, and UPDATE_GOLD
            // is raised in both cases.
            if (resp == null)
                param.Add("success", "0");
            else
                param.Add("success", "1");
            StatUtil.onEvent("880014",param);
            EventDrivenSystem.notify(EventDrivenSystem.Type.UPDATE_GOLD);
        });
    }

    public void GetRMBHistory(System.Action<Hashtable> action)
    {
        // action runs only when a response is non-null.
        HttpsClientController.Instance.post(HttpApiHelps.GetNormalBody(), HttpApiHelps.SERVER_API_HTTPS_GET_GOLD_HISTORY, resp =>
         {
             if (resp == null)
                 return;
             action?.Invoke(resp);
         });
    }

    /// <summary>
    /// Posts a WeChat auth request built from fixed field values and ignores whatever comes back.
    /// </summary>
    public void Authorization()
    {
        Hashtable reqData = new Hashtable();
        reqData.Add("headimgurl", "http://avatar.example/headimg/132");
        reqData.Add("unionid", "UNIONID_PLACEHOLDER");
        reqData.Add("openid", "OPENID_PLACEHOLDER");
        reqData.Add("nickname", "测试用户");
        HttpsClientController.Instance.post(HttpApiHelps.GetAuthBody(reqData, HttpApiHelps.AuthType.Wechat), HttpApiHelps.SERVER_API_HTTPS_AUTH, resp =>
         {
             
         });
    }

    /// <summary>
    /// Sends the ID number and real name held in UserInfoMgr; a null response leaves the verified
    /// flag and the callback untouched.
    /// </summary>
    public void Validate(System.Action callback)
    {
        Hashtable reqData = new Hashtable();
        reqData.Add("id_card", Singleton<UserInfoMgr>.Instance.PlayerIDs);
        reqData.Add("real_name", Singleton<UserInfoMgr>.Instance.PlayerRealName);
        Debug.Log("Validata req ===");
        HttpsClientController.Instance.post(HttpApiHelps.GetNormalBody(reqData), HttpApiHelps.SERVER_API_HTTPS_VERTIFY, resp =>
         {
             Debug.Log("Validate res ==="+resp.toJson());
             if (resp == null) return;
             // isVertify is set before the callback runs, so the callback sees the verified state.
             Singleton<UserInfoMgr>.Instance.isVertify = true;
             callback?.Invoke();
             Debug.Log("Validate Success !!!");
         });
    }

    #endregion


    #region 生命周期
    /// <summary>
    /// The first awoken instance stays Instance; a later copy (the scene loaded again) destroys
    /// itself. The activity is fetched first because the non-auto ad init path passes it to Java.
    /// </summary>
    private void Awake()
    {
        if (instance != null)
        {
            Destroy(gameObject);
            return;
        }
        instance = this;

        unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");


        // Keeps the object, and the ShareSDK implementation bound to it, alive across scene loads.
        DontDestroyOnLoad(gameObject);

        // Ads are set up before ShareSDK; OnShareAwake throws if devInfo is not assigned, and in
        // that case the NetEarn hook does not run.
        OnHippoAwake();
        OnShareAwake();
        OnNetEarnAwake();
    }

    void Start()
    {
        // Tells the ad SDK once that the app has resumed.
        OnHippoStart();
    }
    /// <summary>
    /// Destroying this object reports an app pause to the ad SDK, pairing with the resume sent in
    /// Start; a destroyed copy reports nothing.
    /// </summary>
    void OnDestroy()
    {
        if (instance == this)
            OnHippoDetroy();
    }
    #endregion


    #region Hippo接口
    private void OnHippoAwake()
    {

        // Each list holds the single inspector id; an empty inspector field still yields a
        // one-element list.
        hippoRewardVideoIds = new List<string>() {
            AD_REWARD_REVIVE
        };
        hippoBannerIds = new List<string>() {
            AD_BANNER
        };
        hippoNativeExpressIds = new List<string>() {
            AD_NATIVEEXPRESS
        };


        Debug.Log("欢迎使用HippoAdSDK");

        // Log mode is switched on before either init path starts.
        HippoSDKAndroid.logMode();
        if (IsEnterAdsInitialize)
            HippoSDKAndroid.init(LoadAdsAndRegisterCallback);
        else
        {
            // This path passes the activity and an empty string to a static Java method.
            hippoLauch = new AndroidJavaClass("com.chaosmanager.hippo.Lauch");
            hippoLauch.CallStatic("InitHippoAds", currentActivity, "");
        }
    }

    public void InitHippoAdsCallback(string result)
    {
        // A result of exactly four characters counts as success; null, empty or any other length
        // is treated as failure, and msg is empty either way.
        if (string.IsNullOrEmpty(result) || result.Length != 4)
        {
            LoadAdsAndRegisterCallback(false, "");
        }
        else
        {
            LoadAdsAndRegisterCallback(true, "");
           
        }
    }

    private void LoadAdsAndRegisterCallback(bool result, string msg)
    {

        // The flag is written even on failure, so a later failed call turns ads off again.
        isAdsInited = result;
        Debug.Log(isAdsInited+"+++++++++LoadAdsAndRegisterCallback++++++++" + msg);
        if (!result) return;

        //init激励视频
        HippoSDKAndroid.initRewardedVideoAd(hippoRewardVideoIds.ToArray());
        //init banner
        HippoSDKAndroid.initBannerAd(hippoBannerIds.ToArray());



        // Corner radius 20 applies to the native express ads set up below.
        HippoNativeExpressStyle nativeExpressStyle = new HippoNativeExpressStyle();
        nativeExpressStyle.radius = 20;

        //◆设置回调函数
        HippoSDKBase.onAdload = new HippoSDKBase.HippoAdLoaded(AdLoaded);
        HippoSDKBase.onReward = new HippoSDKBase.HippoRewarded(AdRewarded);
        HippoSDKBase.onError = new HippoSDKBase.HippoAdError(AdError);
        HippoSDKBase.onClosed = new HippoSDKBase.HippoAdClosed(AdClosed);
        HippoSDKBase.onClicked = new HippoSDKBase.HippoAdClicked(AdClicked);



        HippoSDKAndroid.registCallBack();

        // The native ad spans the screen width with height 69.5 percent of it, e.g. width 1080
        // gives CeilToInt(750.6) = 751.
        HippoSDKAndroid.initNativeExpressAd(hippoNativeExpressIds.ToArray(), Screen.width, Mathf.CeilToInt(Screen.width * 0.695f), nativeExpressStyle);
        // Screen.height / 2 is integer division: height 1920 with a safe-area y of 0 places the
        // top at x 0, y 960.
        HippoSDKAndroid.setNativeExpressPosition(AD_NATIVEEXPRESS, 0, Mathf.CeilToInt(Screen.height / 2 + Screen.safeArea.position.y));
    }

    void OnHippoStart()
    {
        HippoSDKAndroid.onAppResume();
    }
    void OnHippoDetroy()
    {
        HippoSDKAndroid.onAppPause();
    }


    /// <summary>
    /// Returns false until init succeeded; after that the SDK decides per placement id.
    /// </summary>
    public bool CheckAdLoaded(string id)
    {
        if (!isAdsInited) return false;
        return HippoSDKAndroid.IsLoadedAd(id);
    }

    /// <summary>
    /// 打开视频复活
    /// </summary>
    /// <param name="value"></param>
    public void ShowRewardVideoAds(bool value)
    {
        // Nothing is shown unless the rewarded ad is loaded; value false returns without any
        // action.
        if (!CheckAdLoaded(AD_REWARD_REVIVE)) return;
        if (value)
        {
            HippoSDKAndroid.showVideoAd(AD_REWARD_REVIVE);
        }
    }

    public void ShowBannerAds(bool value)
    {
        // Hiding is gated by the same loaded check as showing, so before init neither call reaches
        // the SDK.
        if (!CheckAdLoaded(AD_BANNER)) 
            return;
        if (value)
        {
            HippoSDKAndroid.showBannerAd(AD_BANNER, BannerPosition.BOTTOM);
        }
        else
        {
            HippoSDKAndroid.hideBannerAd(AD_BANNER);
        }
    }

    public void ShowNativeExpressAds(bool value)
    {
        // CheckAdLoaded only feeds the log here; show and hide go to the SDK whether or not ads
        // are initialized.
        Debug.Log(value+"----------ShowNativeExpressAds------------"+CheckAdLoaded(AD_NATIVEEXPRESS));
        if (value)
        {
            HippoSDKAndroid.showNativeExpressAd(AD_NATIVEEXPRESS);
        }
        else
        {
            HippoSDKAndroid.hideNativeExpressAd(AD_NATIVEEXPRESS);
        }
    }

    /// <summary>
    /// Sends an event named "testEvent" with four fixed key/value pairs.
    /// </summary>
    private void sendCustomEvent()
    {
        Debug.Log("hippo_sdk HippoSDKDispatcher sendCustomEvent");
        Dictionary<string, string> param = new Dictionary<string, string>();
        param.Add("test", "test");
        param.Add("test1", "test1");
        param.Add("test2", "test2");
        param.Add("test3", "test3");
        HippoSDKAndroid.sendEvent("testEvent", param);
    }

    /// <summary>
    /// Reads two config values and a third with a default for when the key is absent, then logs all
    /// three.
    /// </summary>
    private void testCustomConfig()
    {
        Debug.Log("hippo_sdk HippoSDKDispatcher testCustomConfig");
        string variable1 = HippoSDKBase.getCustomConfigValue("variable1");
        string variable2 = HippoSDKBase.getCustomConfigValue("variable2");
        string unknowValue = HippoSDKBase.getCustomConfigValue("unknowValue", "this_is_default_value");

        Debug.Log("hippo_sdk : testCustomConfig, variable1:" + variable1 + ", variable2:" + variable2 + ", unknowValue:" + unknowValue);
    }

    /// <summary>
    /// Logs the type and placement of each loaded ad; none of the type branches changes any state.
    /// </summary>
    private void AdLoaded(string adType, string hippoPlacementId)
    {
        Debug.Log("hippo_sdk : adloaded|" +adType+"|"+ hippoPlacementId);

        if ( adType == HippoSDKBase.ADS_TYPE_REWARDED)
        {

        }
        else if (adType == HippoSDKBase.ADS_TYPE_INTERSTITIAL)
        {

        }
        else if (adType == HippoSDKBase.ADS_TYPE_FULLSCREEN)
        {

        }
        else if (adType == HippoSDKBase.ADS_TYPE_BANNER)
        {

        }
        else if (adType == HippoSDKBase.ADS_TYPE_NATIVEEXPRESS)
        {

        }
    }
    /// <summary>
    /// extraJson is only logged; the caller's reward handler runs with no arguments.
    /// </summary>
    private void AdRewarded(string hippoPlacementId, string extraJson)
    {
        Debug.Log("hippo_sdk : adRewarded|" + hippoPlacementId + ", extraJson:" + extraJson);
        if (rewardedCallback != null)
        {
            rewardedCallback();
        }

    }

    private void AdError(string adType, string errorMessage)
    {
        Debug.Log("hippo_sdk : AdError|" + errorMessage);
        if ( adType == HippoSDKBase.ADS_TYPE_REWARDED)
        {

        }
        else if (adType == HippoSDKBase.ADS_TYPE_INTERSTITIAL)
        {

        }
        else if (adType == HippoSDKBase.ADS_TYPE_FULLSCREEN)
        {

        }
        else if (adType == HippoSDKBase.ADS_TYPE_BANNER)
        {

        }
        else if (adType == HippoSDKBase.ADS_TYPE_NATIVEEXPRESS)
        {

        }
    }

    /// <summary>
    /// closedCallback fires for every ad type, before any type check.
    /// </summary>
    private void AdClosed(string adType, string hippoPlacementId, string extraJson)
    {
        Debug.Log("hippo_sdk : AdClosed|" + hippoPlacementId + ", extraJson:" + extraJson);
        if (closedCallback != null)
            closedCallback();

        if (adType == HippoSDKBase.ADS_TYPE_REWARDED)
        {

        }
        else if (adType == HippoSDKBase.ADS_TYPE_INTERSTITIAL)
        {

        }
        else if (adType == HippoSDKBase.ADS_TYPE_FULLSCREEN)
        {

        }
    }

    /// <summary>
    /// Reads the backing field directly, which is the same value the clickCallback getter returns.
    /// </summary>
    private void AdClicked(string adType, string hippoPlacementId)
    {
        Debug.Log("hippo_sdk : AdClicked|" + adType + "|" + hippoPlacementId);
        if(adType== HippoSDKBase.ADS_TYPE_NATIVEEXPRESS)
        {
            if (_clickCallback != null)
                _clickCallback();
        }
    }
    #endregion



    #region NetEarnSDK



    void OnNetEarnAwake()
    {
    }
    #endregion


    #region 微信
    public void OnShareAwake()
    {
        // Throws if devInfo is unassigned; every public field of devInfo becomes one platform
        // entry.
        System.Type devInfoType = devInfo.GetType();
        Hashtable dictPlat = new Hashtable();
        foreach (System.Reflection.FieldInfo f in devInfoType.GetFields())
        {
            // Each public field must hold a DevInfo, or the cast throws.
            DevInfo val = (DevInfo)f.GetValue(devInfo);
            // Each DevInfo needs a public "type" field convertible to int; it becomes the platform
            // key, and Hashtable.Add throws if two entries share one.
            int platformId = (int)val.GetType().GetField("type").GetValue(val);
            System.Reflection.FieldInfo[] fs = val.GetType().GetFields();
            Hashtable dev = new Hashtable();
            foreach (System.Reflection.FieldInfo fi in fs)
            {
                // A field is skipped when its name is a suffix of "type", which leaves the type
                // field itself out of the config.
                if (!"type".EndsWith(fi.Name))
                {
                    // Flag-like fields are lowercased, e.g. a bool true becomes "True" and then
                    // "true"; the match is on a field name being a suffix of one of these four
                    // words.
                    if ("Enable".EndsWith(fi.Name) || "ShareByAppClient".EndsWith(fi.Name) ||
                        "BypassApproval".EndsWith(fi.Name) || "WithShareTicket".EndsWith(fi.Name))
                    {
                        dev.Add(fi.Name, Convert.ToString(fi.GetValue(val)).ToLower());
                    }
                    else
                    {
                        dev.Add(fi.Name, Convert.ToString(fi.GetValue(val)));
                    }
                }
            }
            dictPlat.Add(platformId, dev);
        }

        // The implementation is bound to this gameObject, then initialized with key and secret
        // before the platform config is applied.
        shareSDKUtils = new AndroidImpl(gameObject);
        shareSDKUtils.InitSDK(appKey, appSecret);
        shareSDKUtils.PrepareLoopShare();
        shareSDKUtils.setChannelId();
        shareSDKUtils.SetPlatformConfig(dictPlat);
        // Installs the two handlers that make up the WeChat login chain.
        AddAuthHandler(OnAddAuthHandler);
        AddUserHandler(OnAddUserHandler);
    }


    /// <summary>
    /// These wrappers use the shareSDKUtils created in OnShareAwake, so they must not run before
    /// Awake.
    /// </summary>
    public void InitSDK(string appKey)
    {
        shareSDKUtils.InitSDK(appKey);
    }

    public void InitSDK(string appKey, string appSecret)
    {
        shareSDKUtils.InitSDK(appKey, appSecret);
    }

    public void SetPlatformConfig(Hashtable configInfo)
    {
        shareSDKUtils.SetPlatformConfig(configInfo);
    }

    /// <summary>
    /// Returns the id this request will carry in its result, e.g. 1 for the first request of the
    /// session.
    /// </summary>
    public int Authorize(PlatformType platform)
    {
        reqID++;
        shareSDKUtils.Authorize(reqID, platform);
        return reqID;
    }

    /// <summary>
    /// Replaces any earlier auth handler rather than adding to it.
    /// </summary>
    public void AddAuthHandler(EventHandler handler)
    {
        authHandler = handler;
    }

    private void OnAddAuthHandler(int reqID, ResponseState state, PlatformType type, Hashtable result)
    {
        Debug.Log("+++++++++OnAddAuthHandler++++++++++++");
        if (state == ResponseState.Success)
        {
            // Success always requests WeChat user info, whatever platform the result names; its
            // answer goes to OnAddUserHandler.
            SdkManager.Instance.GetUserInfo(PlatformType.WeChat);
        }
        else if (state == ResponseState.Fail)
        {
            print("fail! error code = " + result["error_code"] + "; error msg = " + result["error_msg"]);
        }
        else if (state == ResponseState.Cancel)
        {
            print("cancel !");
        }
    }
    public void AddUserHandler(EventHandler handler)
    {
        showUserHandler = handler;
    }

    /// <summary>
    /// On success the profile is stored locally first, then posted to the server with the action
    /// saved by AuthByWechat.
    /// </summary>
    private void OnAddUserHandler(int reqID, ResponseState state, PlatformType type, Hashtable data)
    {
        Debug.Log("+++++++++OnAddUserHandler++++++++++++");
        if (state == ResponseState.Success)
        {
            UpdateUserInfo(data);
            LoginByWechat(data, wechatAction);

        }
        else if (state == ResponseState.Fail)
        {
            print("fail! throwable stack = " + data["stack"] + "; error msg = " + data["msg"]);
        }
        else if (state == ResponseState.Cancel)
        {
            print("cancel !");
        }
    }

    /// <summary>
    /// 更新用户信息
    /// </summary>
    /// <param name="data"></param>
    private void UpdateUserInfo(Hashtable data)
    {
        // Only keys present in data are copied; is_verified and is_visitor must be bools and
        // token, headimgurl and nickname strings, or the casts throw.
        if (data.Contains("coin"))
        {
            Singleton<UserInfoMgr>.Instance.coin = data["coin"].ToString();
        }

        if (data.Contains("is_verified"))
        {
            Singleton<UserInfoMgr>.Instance.isVertify = (bool)data["is_verified"];
        }

        if (data.Contains("is_visitor"))
        {
            Singleton<UserInfoMgr>.Instance.isVisitor = (bool)data["is_visitor"];
        }

        if (data.Contains("token"))
        {
            Singleton<UserInfoMgr>.Instance.token = (string)data["token"];
        }
        if (data.Contains("headimgurl"))
        {
            Singleton<UserInfoMgr>.Instance.headImgUrl = (string)data["headimgurl"];
        }
        if (data.Contains("nickname"))
        {
            Singleton<UserInfoMgr>.Instance.nickName = (string)data["nickname"];
        }
    }


    /// <summary>
    /// Returns as soon as the authorization request is sent; the action runs later, from
    /// LoginByWechat, once the server accepts the login.
    /// </summary>
    public void AuthByWechat(System.Action<Hashtable> action = null)
    {
        wechatAction = action;
        Authorize(PlatformType.WeChat);

    }

    /// <summary>
    /// A null response stops here. Otherwise login state, the caller's action, the bind request,
    /// the two events and stat event 880003 follow in that order.
    /// </summary>
    public void LoginByWechat(Hashtable data, System.Action<Hashtable> action = null)
    {
        byte[] body = HttpApiHelps.GetAuthBody(data, HttpApiHelps.AuthType.Wechat);
        HttpsClientController.Instance.post(body, HttpApiHelps.SERVER_API_HTTPS_AUTH, resp =>
        {
            if (resp == null)
                return;
            Debug.Log("微信登陆成功") ;
            Debug.Log(resp.toJson());
            // isLogin is set before the caller's action runs, as on the guest path.
            Singleton<UserInfoMgr>.Instance.isLogin = true;
            action?.Invoke(resp);
            // Binds only until one bind succeeds, so later logins in the same session skip it.
            if (!isBinding)
                BindWechat(data);
            EventDrivenSystem.notify(EventDrivenSystem.Type.LOGIN_WECHAT_SUCCESS);
            EventDrivenSystem.notify(EventDrivenSystem.Type.UPDATE_GOLD);
            Common.StatUtil.onEvent("880003");
        });
    }


    /// <summary>
    /// Logs in as a guest with the device id, posting to the same auth endpoint as WeChat; unlike
    /// the WeChat path it neither binds nor sends a stat event.
    /// </summary>
    public void AuthByVisitor(System.Action<Hashtable> action = null)
    {
        Hashtable reqData = new Hashtable();
        reqData.Add("deviceid", NativeHelper.GetPhoneIMEI());
        reqData.Add("headimgurl", "http://assets.example/headimg.jpg");
        byte[] body = HttpApiHelps.GetAuthBody(reqData, HttpApiHelps.AuthType.Visitor);
        HttpsClientController.Instance.post(body, HttpApiHelps.SERVER_API_HTTPS_AUTH, resp =>
        {
            if (resp == null)
                return;
            Debug.Log("游客登陆成功");
            Debug.Log(resp.toJson());
            Singleton<UserInfoMgr>.Instance.isLogin = true;
            action?.Invoke(resp);
            EventDrivenSystem.notify(EventDrivenSystem.Type.UPDATE_GOLD);
        });
    }

    /// <summary>
    /// isBinding becomes true only after a non-null response, so a failed bind is tried again on
    /// the next WeChat login.
    /// </summary>
    public void BindWechat(Hashtable result)
    {
        byte[] body = HttpApiHelps.GetBindWechatBody(result);
        HttpsClientController.Instance.post(body, HttpApiHelps.SERVER_API_HTTPS_BIND_WECHAT, resp =>
        {
            Debug.Log("BindWechat =========" + resp.toJson());
            if (resp == null)
                return;
            Debug.Log("Success Bind !!!");
            isBinding = true;
            EventDrivenSystem.notify(EventDrivenSystem.Type.BIND_WECHAT_SUCCESS);
        });
    }

    public void CancelAuthorize(PlatformType platform) { shareSDKUtils.CancelAuthorize(platform); }

    public bool IsAuthorized(PlatformType platform)
    {
        return shareSDKUtils.IsAuthorized(platform);
    }

    public bool IsClientValid(PlatformType platform)
    {
        return shareSDKUtils.IsClientValid(platform);
    }

    /// <summary>
    /// Shares the request counter with Authorize and ShowPlatformList; the result arrives with
    /// action code 8.
    /// </summary>
    public int GetUserInfo(PlatformType platform)
    {
        reqID++;
        shareSDKUtils.GetUserInfo(reqID, platform);
        return reqID;
    }

    /// <summary>
    /// x and y are passed straight through to the ShareSDK implementation along with the new
    /// request id.
    /// </summary>
    public int ShowPlatformList(PlatformType[] platforms, ShareContent content, int x, int y)
    {
        reqID++;
        shareSDKUtils.ShowPlatformList(reqID, platforms, content, x, y);
        return reqID;
    }

    public Hashtable GetAuthInfo(PlatformType platform)
    {
        return shareSDKUtils.GetAuthInfo(platform);
    }

    public void DisableSSO(bool open)
    {
        shareSDKUtils.DisableSSO(open);
    }

    /// <summary>
    /// These values are matched against the "action" field of each result; any other code reaches
    /// no handler.
    /// </summary>
    private const int ACTION_AUTHORIZING = 1;
    private const int ACTION_GETTING_FRIEND_LIST = 2;
    private const int ACTION_FOLLOWING_USER = 6;
    private const int ACTION_USER_INFOR = 8;
    private const int ACTION_SHARE = 9;

    /// <summary>
    /// Receives a ShareSDK result as JSON; null input, an undecodable string or an empty table is
    /// ignored.
    /// </summary>
    private void _Callback(string data)
    {
        if (data == null)
        {
            return;
        }
        Debug.Log("_Callback +++++++++++++" + data);
        Hashtable resultData = (Hashtable)MiniJSON_SHARESDK.jsonDecode(data);
        if (resultData == null || resultData.Count <= 0)
        {
            return;
        }
        // Convert.ToInt32 turns a missing key into 0, so absent fields read as 0.
        int status = Convert.ToInt32(resultData["status"]);
        int reqID = Convert.ToInt32(resultData["reqID"]);
        PlatformType type = (PlatformType)Convert.ToInt32(resultData["platform"]);
        int action = Convert.ToInt32(resultData["action"]);

        // A status that is not Success, Fail or Cancel is dropped without reaching any handler.
        switch (status)
        {
            case (int)ResponseState.Success:
                {
                    Console.WriteLine(data);
                    // On success and failure "res" must decode to a table, or the cast throws.
                    Hashtable res = (Hashtable)resultData["res"];
                    // 成功
                    OnComplete(reqID, type, action, res);
                    break;
                }
            case (int)ResponseState.Fail:
                {
                    Console.WriteLine(data);
                    Hashtable throwable = (Hashtable)resultData["res"];
                    OnError(reqID, type, action, throwable);
                    break;
                }
            case (int)ResponseState.Cancel:
                {
                    OnCancel(reqID, type, action);
                    break;
                }
        }
    }
    /// <summary>
    /// Routes a failure to the handler for its action; an unknown action or an unset handler drops
    /// it.
    /// </summary>
    public void OnError(int reqID, PlatformType platform, int action, Hashtable throwable)
    {
        switch (action)
        {
            case ACTION_AUTHORIZING:
                if (authHandler != null)
                {
                    authHandler.Invoke(reqID, ResponseState.Fail, platform, throwable);
                }
                break;
            case ACTION_GETTING_FRIEND_LIST:
                if (getFriendsHandler != null)
                {
                    getFriendsHandler.Invoke(reqID, ResponseState.Fail, platform, throwable);
                }
                break;
            case ACTION_FOLLOWING_USER:
                if (followFriendHandler != null)
                {
                    followFriendHandler.Invoke(reqID, ResponseState.Fail, platform, throwable);
                }
                break;
            case ACTION_USER_INFOR:
                if (showUserHandler != null)
                {
                    showUserHandler.Invoke(reqID, ResponseState.Fail, platform, throwable);
                }
                break;
            case ACTION_SHARE:
                if (shareHandler != null)
                {
                    shareHandler.Invoke(reqID, ResponseState.Fail, platform, throwable);
                }
                break;
        }
    }

    /// <summary>
    /// Uses the same routing table as OnError, passing the decoded result table.
    /// </summary>
    public void OnComplete(int reqID, PlatformType platform, int action, Hashtable res)
    {
        switch (action)
        {
            case ACTION_AUTHORIZING:
                if (authHandler != null)
                {
                    authHandler.Invoke(reqID, ResponseState.Success, platform, res);
                }
                break;
            case ACTION_GETTING_FRIEND_LIST:
                if (getFriendsHandler != null)
                {
                    getFriendsHandler.Invoke(reqID, ResponseState.Success, platform, res);
                }
                break;
            case ACTION_FOLLOWING_USER:
                if (followFriendHandler != null)
                {
                    followFriendHandler.Invoke(reqID, ResponseState.Success, platform, res);
                }
                break;
            case ACTION_USER_INFOR:
                if (showUserHandler != null)
                {
                    showUserHandler.Invoke(reqID, ResponseState.Success, platform, res);
                }
                break;
            case ACTION_SHARE:
                if (shareHandler != null)
                {
                    shareHandler.Invoke(reqID, ResponseState.Success, platform, res);
                }
                break;
        }
    }

    /// <summary>
    /// Cancel results carry no data, so each handler receives null.
    /// </summary>
    public void OnCancel(int reqID, PlatformType platform, int action)
    {
        switch (action)
        {
            case ACTION_AUTHORIZING:
                if (authHandler != null)
                {
                    authHandler.Invoke(reqID, ResponseState.Cancel, platform, null);
                }
                break;
            case ACTION_GETTING_FRIEND_LIST:
                if (getFriendsHandler != null)
                {
                    getFriendsHandler.Invoke(reqID, ResponseState.Cancel, platform, null);
                }
                break;
            case ACTION_FOLLOWING_USER:
                if (followFriendHandler != null)
                {
                    followFriendHandler.Invoke(reqID, ResponseState.Cancel, platform, null);
                }
                break;
            case ACTION_USER_INFOR:
                if (showUserHandler != null)
                {
                    showUserHandler.Invoke(reqID, ResponseState.Cancel, platform, null);
                }
                break;
            case ACTION_SHARE:
                if (shareHandler != null)
                {
                    shareHandler.Invoke(reqID, ResponseState.Cancel, platform, null);
                }
                break;
        }
    }
    #endregion
}
