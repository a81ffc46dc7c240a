// Stand-in for ShareSDK's ShareSDKImpl and AndroidImpl (a stand-in, written from the game's calls): a WeChat sign-in that always succeeds and answers through SendMessage("_Callback", json).
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace cn.sharesdk.unity3d
{
    public abstract class ShareSDKImpl
    {
        public abstract void InitSDK(string appKey);
        public abstract void InitSDK(string appKey, string appSecret);
        public abstract void PrepareLoopShare();
        public abstract void setChannelId();
        public abstract void SetPlatformConfig(Hashtable configs);
        public abstract void Authorize(int reqID, PlatformType platform);
        public abstract void CancelAuthorize(PlatformType platform);
        public abstract bool IsAuthorized(PlatformType platform);
        public abstract bool IsClientValid(PlatformType platform);
        public abstract void GetUserInfo(int reqID, PlatformType platform);
        public abstract void ShowPlatformList(int reqID, PlatformType[] platforms, ShareContent content, int x, int y);
        public abstract Hashtable GetAuthInfo(PlatformType platform);
        public abstract void DisableSSO(bool open);
    }

    public class AndroidImpl : ShareSDKImpl
    {
        private const int ACTION_AUTHORIZING = 1;
        private const int ACTION_USER_INFOR = 8;
        private const int ACTION_SHARE = 9;

        private readonly GameObject receiver;
        private readonly HashSet<PlatformType> authorized = new HashSet<PlatformType>();

        public AndroidImpl(GameObject go)
        {
            receiver = go;
        }

        public override void InitSDK(string appKey)
        {
            InitSDK(appKey, null);
        }

        public override void InitSDK(string appKey, string appSecret)
        {
            Debug.Log("ShareSDK init appKey=" + appKey);
        }

        public override void PrepareLoopShare()
        {
        }

        public override void setChannelId()
        {
        }

        public override void SetPlatformConfig(Hashtable configs)
        {
        }

        public override void Authorize(int reqID, PlatformType platform)
        {
            authorized.Add(platform);
            Answer(reqID, platform, ACTION_AUTHORIZING, User(platform));
        }

        public override void CancelAuthorize(PlatformType platform)
        {
            authorized.Remove(platform);
        }

        public override bool IsAuthorized(PlatformType platform)
        {
            return authorized.Contains(platform);
        }

        public override bool IsClientValid(PlatformType platform)
        {
            return true;
        }

        public override void GetUserInfo(int reqID, PlatformType platform)
        {
            authorized.Add(platform);
            Answer(reqID, platform, ACTION_USER_INFOR, User(platform));
        }

        public override void ShowPlatformList(int reqID, PlatformType[] platforms, ShareContent content, int x, int y)
        {
            PlatformType platform = platforms != null && platforms.Length > 0 ? platforms[0] : PlatformType.WeChat;
            Answer(reqID, platform, ACTION_SHARE, new Dictionary<string, object>());
        }

        public override Hashtable GetAuthInfo(PlatformType platform)
        {
            Hashtable info = new Hashtable();
            if (IsAuthorized(platform))
            {
                foreach (KeyValuePair<string, object> pair in User(platform))
                {
                    info[pair.Key] = pair.Value;
                }
            }
            return info;
        }

        public override void DisableSSO(bool open)
        {
        }

        private static Dictionary<string, object> User(PlatformType platform)
        {
            return new Dictionary<string, object>
            {
                { "openid", "openid_" + (int)platform + "_0001" },
                { "unionid", "unionid_0001" },
                { "nickname", "微信玩家" },
                { "headimgurl", "http://avatar.example/headimg/132" }
            };
        }

        private void Answer(int reqID, PlatformType platform, int action, Dictionary<string, object> res)
        {
            Dictionary<string, object> result = new Dictionary<string, object>
            {
                { "status", (int)ResponseState.Success },
                { "reqID", reqID },
                { "platform", (int)platform },
                { "action", action },
                { "res", res }
            };
            receiver.SendMessage("_Callback", JsonConvert.SerializeObject(result));
        }
    }
}
