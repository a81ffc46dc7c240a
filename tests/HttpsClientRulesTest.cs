/*
 * Drives the HTTP client against two servers. The shared game server handles SDK calls, which
 * report errors through the server error listener. A local HttpListener answers post calls from a
 * queue of three responses in order and records each hit. The test checks that an update notice
 * with a link opens the link and withholds the data, and that a 500 gives the callback null. It
 * also checks that an expired token clears the saved login and stops later posts from being sent.
 */
using System.Collections;
using System.Collections.Generic;
using System.Net;
using NetEarnSDK;
using UnityEngine;
using Xunit;

public class HttpsClientRulesTest
{
    [Fact]
    public void ErrorCodesUpdatesAndExpiredTokens()
    {
        Isolated.Run(Scenario);
    }

    private static void Scenario()
    {
        Play.BootAndLogin();
        List<string> errors = new List<string>();
        SdkManager.Instance.AddServerErrorListener((code, message) => errors.Add(code + " " + message));
        SdkManager.Instance.GetRMB(1);
        Play.Wait(0.5f);
        // GetRMB(1) is refused with code 1002. The failure is also logged once as event 880014
        // with success 0, and the token survives.
        Assert.Equal(new[] { "1002 金币不足" }, errors);
        Assert.Equal(1, Play.Count("eventId: 880014; params={\"success\":\"0\"}"));
        Assert.True(UserInfoMgr.Instance.hasToken());

        List<string> hits = new List<string>();
        HttpListener server = Play.Serve(out string address, hits,
            (200, "{\"code\":0,\"is_update\":true,\"update_info\":{\"url\":\"http://store.example/app\"},\"data\":{\"coin\":77}}"),
            (200, "{\"code\":0,\"is_update\":true,\"data\":{\"coin\":88}}"),
            (500, "{}"));
        try
        {
            string url = "http://" + address + "/api/v1/user/info/sync";
            List<Hashtable> answers = new List<Hashtable>();
            HttpsClientController.Instance.post(HttpApiHelps.GetNormalBody(), url, answers.Add);
            Play.Wait(0.5f);
            Assert.Empty(answers);
            Assert.Equal(1, Play.Count("OpenURL http://store.example/app"));
            Assert.Equal("0", UserInfoMgr.Instance.coin);
            HttpsClientController.Instance.post(HttpApiHelps.GetNormalBody(), url, answers.Add);
            Play.Wait(0.5f);
            // The second answer has is_update but no update_info, so its data is applied and the
            // callback runs.
            Assert.Equal("88", UserInfoMgr.Instance.coin);
            HttpsClientController.Instance.post(HttpApiHelps.GetNormalBody(), url, answers.Add);
            Play.Wait(0.5f);
            Assert.Equal(2, answers.Count);
            Assert.Null(answers[1]);

            bool expired = false;
            UserInfoMgr.Instance.onTokenExpired.AddListener(() => expired = true);
            UserInfoMgr.Instance.token = "stale";
            SdkManager.Instance.GetGold(HttpApiHelps.GetGoldType.Sign, "");
            Play.Wait(0.5f);
            Assert.Equal("401 登录已失效，请重新登录", errors[errors.Count - 1]);
            Assert.True(expired);
            Assert.False(UserInfoMgr.Instance.hasToken());
            Assert.False(PlayerPrefs.HasKey("SYS.token"));
            // Without a token this post never reaches the listener, and the hit count stays at 3.
            // The callback still gets null, and no further error is reported.
            HttpsClientController.Instance.post(HttpApiHelps.GetNormalBody(), url, answers.Add);
            Play.Wait(0.5f);
            Assert.Equal(3, hits.Count);
            Assert.Equal(3, answers.Count);
            Assert.Null(answers[2]);
            Assert.Equal(2, errors.Count);
            Play.NoExceptions();
        }
        finally
        {
            server.Stop();
        }
    }
}
