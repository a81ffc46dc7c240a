/*
 * Drives the front menu after login, with one lucky box carried over in PlayerPrefs. The locked
 * match button refuses clicks and shows the levels left. The vibration button flips SHAKE between
 * 2 and 1 and vibrates only on the click that sets 1. The coin video pays coins that the wallet
 * later reports as 200. The box slot opens the box, changes the current ball, zeroes the saved box
 * count, hides itself and logs its ad event once.
 */
using NetEarnSDK;
using UnityEngine;
using Xunit;

public class MenuJobTest
{
    [Fact]
    public void MenuStoresVibrationPaysVideoCoinsAndRoutesAdCallbacks()
    {
        Isolated.Run(Scenario);
    }

    private static void Scenario()
    {
        // A lucky box left unopened by an earlier session.
        PlayerPrefs.SetInt("un_open_lucky_box_num", 1);
        Play.BootAndLogin();
        // EngineHost.Click returns false for a refused click, so the locked button is tested
        // without Play.Click's assertion.
        Assert.False(EngineHost.Click(Play.Obj("Canvas/PVPMenu/matchBtn")));
        Assert.Equal("还有<color=#ffea00>4</color>关解锁", Play.Text("Canvas/PVPMenu/matchBtn/Image/lockTxt"));
        Play.Click("Canvas/PVPMenu/shake");
        Assert.Equal(2, PlayerPrefs.GetInt("SHAKE"));
        Assert.Equal(0, Play.Count("VibrateService: shortVibrate"));
        Play.Click("Canvas/PVPMenu/shake");
        Assert.Equal(1, PlayerPrefs.GetInt("SHAKE"));
        Assert.Equal(1, Play.Count("VibrateService: shortVibrate"));

        Play.Click("Canvas/PVPMenu/di03/Image");
        Assert.Equal(100, UserInfo.getInstance().PlayerCoin);
        Play.Wait(1f);
        Assert.Equal("200", UserInfoMgr.Instance.coin);
        Assert.Equal("200", Play.Text("Canvas/PVPMenu/goldText"));
        Assert.Equal("200", Play.Text("Canvas/PVPMenu/information/txt_gold"));

        int ball = PlayerPrefs.GetInt("curr_ball_id");
        Play.Click("Canvas/PVPMenu/di00/Image_0");
        Assert.True(Play.Active("Canvas/LuckyBoxPanel/Body/GiftNode"));
        Assert.True(Play.Active("Canvas/LuckyBoxPanel/Footer/ReceiveButton"));
        Assert.NotEqual(ball, PlayerPrefs.GetInt("curr_ball_id"));
        Assert.Equal(0, PlayerPrefs.GetInt("un_open_lucky_box_num"));
        Assert.False(Play.Active("Canvas/PVPMenu/di00/Image_0"));
        Assert.Equal(200, UserInfo.getInstance().PlayerCoin);
        Assert.Equal(1, Play.Count("eventId: " + EventType.MAIN_LUCKYBOX_AD));
        Play.NoExceptions();
    }
}
