// Stand-in for the Hippo ad plugin's C# types HippoSDKBase names (a stand-in, written from the game's calls).
public enum BannerPosition
{
    TOP = 0,
    BOTTOM = 1
}

public enum SharePlatform
{
    WeChat,
    WeChatMoments,
    QQ
}

public enum ShareType
{
    Text,
    Image,
    Video
}

public class ShareContentInfo
{
}
