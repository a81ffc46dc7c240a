/// <summary>
/// Game-wide constants.
/// </summary>
public static class Global
{
    //包名、版本，获取远程配置时上报 (same values as NetEarnSDK.ConfigMgr)
    public const string PKG_NAME = "com.example.app";
    public const int VER_CODE = 1;
    public const string VER_NAME = "1.0.0.0";

    /// <summary>
    /// Number of levels in Data/level; level ids run from 1 to MAX_LEVEL.
    /// </summary>
    public const int MAX_LEVEL = 6;

    //飞盘连续碰撞多少次后转向
    public const int MAX_COLLISION_COUT = 6;
    //转向的角度(绕Y轴)
    public const float COLLISION_ANGLE = 30f;

    /// <summary>
    /// Reward video placements. Both must equal SdkManager.AD_REWARD_REVIVE, the only reward
    /// placement the SDK loads.
    /// </summary>
    public const string AD_REWARD_REVIVE = "reward_revive";
    public const string AD_REWARD_GET_COIN = "reward_revive";
}
