// Stand-in for ShareSDK's cn.sharesdk.unity3d enums, settings and JSON helper (a stand-in, written from the game's calls).
using System;

namespace cn.sharesdk.unity3d
{
    public enum PlatformType
    {
        Unknown = 0,
        WeChat = 22,
        WeChatMoments = 23,
        QQ = 24
    }

    public enum ResponseState
    {
        Begin = 0,
        Success = 1,
        Fail = 2,
        Cancel = 3
    }

    public class ShareContent
    {
    }

    [Serializable]
    public class DevInfo
    {
        public bool Enable = true;
    }

    [Serializable]
    public class WeChat : DevInfo
    {
        public int type = (int)PlatformType.WeChat;
        public string AppId = "wx_app_id";
        public string AppSecret = "wx_app_secret";
        public bool BypassApproval = false;
    }

    [Serializable]
    public class DevInfoSet
    {
        public WeChat wechat = new WeChat();
    }

    public static class MiniJSON_SHARESDK
    {
        public static object jsonDecode(string json)
        {
            return NetEarnSDK.MiniJSON.jsonDecode(json);
        }
    }
}
