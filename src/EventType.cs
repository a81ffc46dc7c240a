/// <summary>
/// Statistics event ids passed to StatUtil.onEvent. They are strings: FAILED_PASS and SUCCEED_PASS
/// are prefixes that callers join with the level and part numbers. Global on purpose, so it wins
/// over UnityEngine.EventType in files that import UnityEngine. The ids written as literals
/// elsewhere (880003, 880008, 880010-880017) are not reused here.
/// </summary>
public static class EventType
{
    //首次打开、登录
    public const string FIRST_OPEN = "880101";
    public const string FIRST_LOGIN = "880102";
    public const string FIRST_START_GAME_SHOW = "880103";

    //主界面
    public const string MAINUI_SHOW = "880104";
    public const string MAINUI_LEVEL_BTN = "880105";
    public const string MAINUI_PVP_BTN = "880106";
    public const string MAINUI_BOX_BTN = "880107";
    public const string MAINUI_GETCOIN_BTN = "880108";
    public const string MAIN_LUCKYBOX_AD = "880109";
    public const string BTN_SKINPANEL = "880110";
    public const string SKINPANEL_BTN_USE = "880111";

    //关卡
    public const string ENTER_LEVEL = "880112";
    public const string PASS_LEVEL = "880113";
    public const string FAILED_LEVEL = "880114";
    public const string PASS_LEVEL_ADREWARD = "880115";
    public const string BTN_FAILED_AD = "880116";
    public const string BTN_FAILED_CONTINUE = "880117";
    public const string LEVELGAMEUI_MAIN_BTN = "880118";
    // 前缀: 后面接关卡号、"_"和小关号
    public const string FAILED_PASS = "880119_";
    public const string SUCCEED_PASS = "880120_";

    //幸运宝箱
    public const string LUCKYBOX_SHOW = "880121";
    public const string LUCKYBOX_OPEN_AD_BTN = "880122";
    public const string LUCKYBOX_NOTHANKS_BTN = "880123";
    public const string LUCKYBOX_NEWSKIN_BTN = "880124";
    public const string LUCKYBOX_GETNEWSKIN = "880125";

    //金币不足
    public const string LACKCOINUI_SHOW = "880126";
    public const string LACKCOINUI_AD_BTN = "880127";
    public const string LACKCOINUI_NO_BTN = "880128";
    public const string LACKCOINUI_CLOSE_BTN = "880129";

    //对战
    public const string PVPUI_MATCH_BTN = "880130";
    public const string SELECTOUGE_SHOW = "880131";
    public const string SELECTOUGE_ENTER_BTN = "880132";
    public const string MATCHUI_SHOW = "880133";
    public const string PVPGAMEUI_SHOW = "880134";
    public const string PVPGAME_SETTLE_WIN = "880135";
    public const string PVPGAME_SETTLE_LOSE = "880136";
    public const string SETTLEMENT_WIN = "880137";
    public const string SETTLEMENT_LOSE = "880138";
    public const string SETTLEUI_SHOW = "880139";
    public const string SETTLEUI_GETCOIN_BTN = "880140";
}
