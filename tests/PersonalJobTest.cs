/*
 * Fills the account with 221 new-player gifts, then walks the personal view, its wallet and the
 * cash-out flow. The view shows the coin total and that total divided by 10000. The wallet has one
 * row per gift. The default withdrawal succeeds at once. Picking the third tier first needs the
 * identity form; after it is sent the second withdrawal succeeds.
 */
using NetEarnSDK;
using UnityEngine;
using Xunit;

public class PersonalJobTest
{
    [Fact]
    public void PersonalViewShowsCoinsWalletAndCashesOut()
    {
        Isolated.Run(Scenario);
    }

    private static void Scenario()
    {
        const string view = "Canvas/ui_personalView(Clone)/";
        Play.BootAndLogin();
        // 221 gifts of 500 give 110500 coins. The view shows this as 110500 and as 11.0500 (110500
        // / 10000), and the wallet as 110.50K.
        for (int i = 0; i < 221; i++)
        {
            SdkManager.Instance.GetGold(HttpApiHelps.GetGoldType.miniGift, "");
        }
        Play.Wait(1f);
        Play.Click("Canvas/PVPMenu/information/iconBtn");
        Play.Wait(1f);
        Assert.StartsWith("游客", Play.Text(view + "mian_view/img_bg_di/txt_name"));
        Assert.Equal("110500", Play.Text(view + "mian_view/img_bg_2/txt_zb/txt_name"));
        Assert.Equal("11.0500", Play.Text(view + "mian_view/img_bg_2/txt_hbq/txt_name"));

        Play.Click(view + "mian_view/img_bg_2/btn_wallet");
        Play.Wait(1f);
        string wallet = view + "popup/ui_walletview(Clone)/";
        Assert.Equal("110.50K", Play.Text(wallet + "today/txtTodayDiamond"));
        Assert.Equal("110.50K", Play.Text(wallet + "total/txtHistoryDiamond"));
        Assert.Equal(221, Play.Obj(wallet + "list/content").transform.childCount);
        Assert.Equal("+500", Play.Text(wallet + "list/content/item(Clone)/txtItemDiamond"));
        Assert.Equal("新手礼包", Play.Text(wallet + "list/content/item(Clone)/txtItemName"));
        Play.Click(wallet + "btnBack");

        Play.Click(view + "mian_view/img_bg_2/btn_cash");
        Play.Wait(1f);
        string cash = view + "popup/ui_withdrawview(Clone)/";
        Assert.Equal("当前110500(约11.05红包券)", Play.Text(cash + "coin/txtDiamondTitle"));
        Play.Click(cash + "btn_getrmb");
        Play.Wait(1f);
        // The default tier took 10000 coins: 110500 − 10000 = 100500.
        Assert.Equal("100500", Play.Text(cash + "coin/txtDiamond"));
        Assert.Equal(1, Play.Count("eventId: 880014; params={\"success\":\"1\"}"));

        GameObject tenYuan = Play.Obj(cash + "list/content").transform.GetChild(2).Find("btnSelect").gameObject;
        Assert.True(EngineHost.Click(tenYuan));
        Play.Click(cash + "btn_getrmb");
        Play.Wait(1f);
        // The third tier's request stops at the identity form, so the success event count stays at
        // 1 until the form is sent.
        Assert.Equal(1, Play.Count("eventId: 880014"));
        Assert.True(EngineHost.Type(Play.Obj("Canvas/ui_IDsview(Clone)/IDField"), "110101199001011234"));
        Assert.True(EngineHost.Type(Play.Obj("Canvas/ui_IDsview(Clone)/NameField"), "张三"));
        Play.Click("Canvas/ui_IDsview(Clone)/EnterBtn");
        Play.Wait(1f);
        Assert.Null(EngineHost.Find("Canvas/ui_IDsview(Clone)"));
        Assert.True(UserInfoMgr.Instance.isVertify);
        Assert.Equal(2, Play.Count("eventId: 880014; params={\"success\":\"1\"}"));
        // 100500 − 100000 = 500, so the third tier costs 100000 coins.
        Assert.Equal("500", Play.Text(cash + "coin/txtDiamond"));
        Play.NoExceptions();
    }
}
