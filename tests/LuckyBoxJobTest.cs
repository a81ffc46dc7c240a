using UnityEngine;
using Xunit;

public class LuckyBoxJobTest
{
    [Fact]
    public void BoxEarnedAtLevelEndOpensByVideoIntoANewBallInUse()
    {
        Isolated.Run(Scenario);
    }

    private static void Scenario()
    {
        // A saved game at level 5; it and the level after it both allow a lucky box.
        PlayerPrefs.SetInt("Level", 5);
        PlayerPrefs.SetInt("PartNo", 1);
        Play.EnterLevel();
        for (int part = 0; part < 5; part++)
        {
            Play.ClearPart();
        }
        Assert.True(Play.Active("Canvas/LuckyBoxPanel/Footer/AdButton"));
        Assert.False(Play.Active("Canvas/Win"));
        Assert.Equal(1, UserInfo.getInstance().unOpenLuckyBoxNum());

        Play.Click("Canvas/LuckyBoxPanel/Footer/AdButton");
        // The end of the box's open clip.
        EngineHost.AnimationEvent(Play.Obj("Canvas/LuckyBoxPanel/Body/BoxNode/LuckyBox(Clone)"), "onOpenAnimationStop");
        Play.Wait(0.5f);
        Assert.Equal(0, UserInfo.getInstance().unOpenLuckyBoxNum());
        Assert.Equal(2, UserInfo.getInstance().getAllMyBallIds().Count);
        string ball = new Ball(UserInfo.getInstance().getCurrBallId()).ballName;
        Assert.NotEqual("Zuqiu", ball);
        Assert.True(Play.Active("Canvas/LuckyBoxPanel/Body/GiftNode/" + ball + "(Clone)"));

        Play.Click("Canvas/LuckyBoxPanel/Footer/ReceiveButton");
        Play.Wait(1f);
        Assert.False(Play.Active("Canvas/LuckyBoxPanel"));
        Assert.Equal(ball + "(Clone)", Play.Obj("Frizby").transform.GetChild(0).name);
        Play.NoExceptions();
    }
}
