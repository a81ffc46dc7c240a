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
        const string footer = "Canvas/LuckyBoxPanel/Footer/";
        // A saved game at level 4's last part; reaching level 5, and then level 6, each gives a lucky box.
        PlayerPrefs.SetInt("Level", 4);
        PlayerPrefs.SetInt("PartNo", 3);
        Play.EnterLevel();
        Play.ClearPart();
        Assert.True(Play.Active(footer + "AdButton"));
        Assert.False(Play.Active("Canvas/Win"));
        Assert.Equal(1, UserInfo.getInstance().unOpenLuckyBoxNum());

        // The box's content opens it, as the ad button does; one opening asks for the gold once.
        int gold = Play.Count("GetGold, type: Pass");
        Play.Click(footer + "ItemButton");
        // The end of the box's open clip.
        EngineHost.AnimationEvent(Play.Obj("Canvas/LuckyBoxPanel/Body/BoxNode/LuckyBox(Clone)"), "onOpenAnimationStop");
        Play.Wait(0.5f);
        Assert.Equal(0, UserInfo.getInstance().unOpenLuckyBoxNum());
        Assert.Equal(2, UserInfo.getInstance().getAllMyBallIds().Count);
        string ball = new Ball(UserInfo.getInstance().getCurrBallId()).ballName;
        Assert.NotEqual("Zuqiu", ball);
        Assert.True(Play.Active("Canvas/LuckyBoxPanel/Body/GiftNode/" + ball + "(Clone)"));

        Play.Click(footer + "ReceiveButton");
        Play.Wait(1f);
        Assert.False(Play.Active("Canvas/LuckyBoxPanel"));
        Assert.Equal(ball + "(Clone)", Play.Obj("Frizby").transform.GetChild(0).name);
        Assert.Equal(gold + 1, Play.Count("GetGold, type: Pass"));

        // The box at the end of level 5, the panel's second showing: the content opens it again, then receives.
        for (int part = 0; part < 5; part++)
        {
            Play.ClearPart();
        }
        Play.Click(footer + "ItemButton");
        Assert.True(Play.Active("Canvas/LuckyBoxPanel/Body/BoxNode"));
        EngineHost.AnimationEvent(Play.Obj("Canvas/LuckyBoxPanel/Body/BoxNode/LuckyBox(Clone)"), "onOpenAnimationStop");
        Play.Wait(0.5f);
        Play.Click(footer + "ItemButton");
        Play.Wait(1f);
        Assert.Equal(3, UserInfo.getInstance().getAllMyBallIds().Count);
        Assert.False(Play.Active("Canvas/LuckyBoxPanel"));
        Play.NoExceptions();
    }
}
