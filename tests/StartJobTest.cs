/*
 * Runs two isolated starts that share one PlayerPrefs file. The first start shows the login view
 * and sends the first-open event once, then logs in as a visitor and quits. The second start reads
 * the same file, so it sends no first-open event and shows no login view. In the withdraw view,
 * the bind button changes its label from unbound to bound.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class StartJobTest
{
    // PlayerPrefs kept across the two starts, as the device keeps them.
    private static readonly string Prefs = Path.Combine(AppContext.BaseDirectory, "start-job-prefs.json");
    private const string Bind = "Canvas/ui_personalView(Clone)/popup/ui_withdrawview(Clone)/info/btnBind";

    [Fact]
    public void InitSceneLoadsGameSceneAndSendsFirstOpenOnce()
    {
        // Deleting the file first makes the first start see empty prefs whatever earlier runs
        // left.
        File.Delete(Prefs);
        Isolated.Run(FirstStart);
        Isolated.Run(SecondStart);
    }

    private static void FirstStart()
    {
        EngineHost.PrefsFile = Prefs;
        Play.Boot();
        // No InitController object remains once the one-second boot has run.
        Assert.Null(EngineHost.Find("InitController"));
        Assert.True(Play.Active("Canvas/ui_loginview(Clone)"));
        Assert.Equal(1, Play.Count("sendCustomEvent " + EventType.FIRST_OPEN));
        Play.Click("Canvas/ui_loginview(Clone)/btn_login");
        Play.Wait(1f);
        EngineHost.Quit();
        Play.NoExceptions();
    }

    // A returning visitor: no first-open stat, no login view, still shown unbound until a WeChat bind.
    private static void SecondStart()
    {
        EngineHost.PrefsFile = Prefs;
        Play.Boot();
        Assert.Equal(0, Play.Count("sendCustomEvent " + EventType.FIRST_OPEN));
        Assert.Null(EngineHost.Find("Canvas/ui_loginview(Clone)"));
        Play.Click("Canvas/PVPMenu/information/iconBtn");
        Play.Wait(1f);
        Play.Click("Canvas/ui_personalView(Clone)/mian_view/img_bg_2/btn_cash");
        Play.Wait(1f);
        Assert.StartsWith("尚未绑定", Play.Text(Bind + "/txtBind"));
        Play.Click(Bind);
        Play.Wait(1f);
        Assert.StartsWith("已经绑定", Play.Text(Bind + "/txtBind"));
        Play.NoExceptions();
    }
}
