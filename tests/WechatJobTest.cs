/*
 * Presses the WeChat button on the login view, inside an isolated run, and follows the result
 * through the game. It checks that the login view is gone and that the user manager holds a
 * logged-in, non-visitor profile with a token, nickname and avatar URL. It also checks that the
 * SDK reports a binding. Finally, it checks that the withdraw view, opened from the personal view,
 * shows the bound text and the avatar.
 */
using NetEarnSDK;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class WechatJobTest
{
    [Fact]
    public void WechatButtonSignsInLogsInAndBinds()
    {
        Isolated.Run(Scenario);
    }

    private static void Scenario()
    {
        Play.Boot();
        Play.Click("Canvas/ui_loginview(Clone)/down/btn_wechat");
        Play.Wait(1f);
        Assert.False(Play.Active("Canvas/ui_loginview(Clone)"));
        Assert.True(UserInfoMgr.Instance.isLogin);
        Assert.False(string.IsNullOrEmpty(UserInfoMgr.Instance.token));
        Assert.Equal("微信玩家", UserInfoMgr.Instance.nickName);
        Assert.Equal("http://avatar.example/headimg/132", UserInfoMgr.Instance.headImgUrl);
        Assert.False(UserInfoMgr.Instance.isVisitor);
        Assert.True(SdkManager.Instance.IsBinding);
        // Play.Count must find this event id exactly once, so a report sent twice fails the check
        // just as a missing one does.
        Assert.Equal(1, Play.Count("eventId: 880003"));
        Play.Click("Canvas/PVPMenu/information/iconBtn");
        Play.Wait(1f);
        Play.Click("Canvas/ui_personalView(Clone)/mian_view/img_bg_2/btn_cash");
        Play.Wait(1f);
        Assert.StartsWith("已经绑定", Play.Text("Canvas/ui_personalView(Clone)/popup/ui_withdrawview(Clone)/info/btnBind/txtBind"));
        // The 132x132 avatar is shown whole.
        Assert.Equal(new Rect(0, 0, 132, 132), Play.Obj("Canvas/ui_personalView(Clone)/popup/ui_withdrawview(Clone)/info/icon").GetComponent<Image>().sprite.rect);
        Play.NoExceptions();
    }
}
