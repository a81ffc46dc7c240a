/*
 * Maps the config host to a local server. The server fails twice with 500, then answers adCd 45,
 * then returns 404 from then on. The first ad shown starts the fetch. The second request lands
 * between 0.15 and 0.25 s and the third between 0.55 and 0.7 s, so the wait between tries grows.
 * adCd changes only with the successful reply. A later init gets the 404 once, makes no further
 * request in five seconds and keeps adCd at 45.
 */
using System;
using System.Collections.Generic;
using System.Net;
using Config;
using Xunit;

public class RemoteConfigJobTest
{
    [Fact]
    public void ConfigFetchRetriesWithBackoffStopsOn404AndSetsAdCd()
    {
        Isolated.Run(Scenario);
    }

    private static void Scenario()
    {
        string hostMap = Environment.GetEnvironmentVariable("UNITY_HOST_MAP");
        List<string> hits = new List<string>();
        HttpListener server = Play.Serve(out string address, hits, (500, "down"), (500, "down"), (200, "{\"adCd\":45}"), (404, "gone"));
        try
        {
            Environment.SetEnvironmentVariable("UNITY_HOST_MAP", "config-server.example=" + address + "," + hostMap);
            Play.BootAndLogin();
            Assert.Empty(hits);
            // The video for coins is the first ad shown, which starts the config fetch.
            Play.Click("Canvas/PVPMenu/di03/Image");
            Assert.Single(hits);
            Play.Wait(0.15f);
            Assert.Single(hits);
            Play.Wait(0.1f);
            Assert.Equal(2, hits.Count);
            Play.Wait(0.3f);
            Assert.Equal(2, hits.Count);
            Assert.Equal(0, WaterConfig.getInstance().config.adCd);
            Play.Wait(0.15f);
            Assert.Equal(3, hits.Count);
            Assert.Equal(45, WaterConfig.getInstance().config.adCd);
            Assert.All(hits, path => Assert.Equal("/api/v1/getConfig", path));

            WaterConfig.getInstance().init();
            Play.Wait(5f);
            Assert.Equal(4, hits.Count);
            Assert.Equal(45, WaterConfig.getInstance().config.adCd);
            Play.NoExceptions();
        }
        finally
        {
            // The host mapping is restored and the listener stopped in finally, so both happen
            // even when an assertion throws.
            Environment.SetEnvironmentVariable("UNITY_HOST_MAP", hostMap);
            server.Stop();
        }
    }
}
