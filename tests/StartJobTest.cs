using UnityEngine;
using Xunit;

public class StartJobTest
{
    [Fact]
    public void InitSceneLoadsGameSceneAndSendsFirstOpenOnce()
    {
        Isolated.Run(Scenario);
    }

    private static void Scenario()
    {
        Play.Boot();
        Assert.Null(EngineHost.Find("InitController"));
        Assert.True(Play.Active("Canvas/ui_loginview(Clone)"));
        Assert.Equal(1, Play.Count("sendCustomEvent " + EventType.FIRST_OPEN));

        EngineHost.LoadScene("Init");
        Assert.Equal(1, Play.Count("sendCustomEvent " + EventType.FIRST_OPEN));
        Play.NoExceptions();
    }
}
