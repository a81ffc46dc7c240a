/*
 * Enters a level with a saved ball list [1,4] and one unopened lucky box, then checks the skin
 * panel. Zuqiu is current at first. Using Beerbottlecap makes it current and swaps the disc's
 * child model. The Zuqiu row regains its use button. A box received from the front menu's slot
 * makes its ball current, and the reopened panel marks that ball in use.
 */
using UnityEngine;
using Xunit;

public class SkinJobTest
{
    [Fact]
    public void UsingAnOwnedBallChangesTheCurrentBallAndTheDiscsBall()
    {
        Isolated.Run(Scenario);
    }

    private static void Scenario()
    {
        const string content = "Canvas/SkinPanel/ScrollView/Viewport/Content/";
        // A saved game owning the football and the bottle cap, with a lucky box left unopened.
        PlayerPrefs.SetString("my_balls", "[1,4]");
        PlayerPrefs.SetInt("un_open_lucky_box_num", 1);
        Play.EnterLevel();
        // The disc's first child is the current ball's model, named after the ball with "(Clone)".
        Assert.Equal("Zuqiu(Clone)", Play.Obj("Frizby").transform.GetChild(0).name);
        Play.Click("Canvas/MainMenu/SkinBtn");
        Assert.True(Play.Active("Canvas/SkinPanel"));
        Assert.Equal("<color=#7DE05F>使用中</color>", Play.Text(content + "Zuqiu/UnUseBg/Text"));
        // Curling is not in the saved list, so its row shows the not-owned text and no use button.
        Assert.Equal("未拥有", Play.Text(content + "Curling/UnUseBg/Text"));
        Assert.False(Play.Active(content + "Curling/UseImg"));

        Play.Click(content + "Beerbottlecap/UseImg/UseBtn");
        Play.Wait(0.1f);
        Assert.Equal(Ball.Beerbottlecap, UserInfo.getInstance().getCurrBallId());
        Assert.Equal("Beerbottlecap(Clone)", Play.Obj("Frizby").transform.GetChild(0).name);
        Assert.Equal("<color=#7DE05F>使用中</color>", Play.Text(content + "Beerbottlecap/UnUseBg/Text"));
        Assert.True(Play.Active(content + "Zuqiu/UseImg/UseBtn"));

        // The box from the front menu's slot: the disc takes the new ball, the reopened panel shows it in use.
        Play.Click("Canvas/SkinPanel/CloseBtn");
        Assert.False(Play.Active("Canvas/SkinPanel"));
        // back2 leads to the front menu, where the lucky box slot is clicked.
        Play.Click("Canvas/MainMenu/PVPObj/back2");
        Play.Click("Canvas/PVPMenu/di00/Image_0");
        Play.Click("Canvas/LuckyBoxPanel/Footer/ReceiveButton");
        string ball = new Ball(UserInfo.getInstance().getCurrBallId()).ballName;
        Assert.Equal(ball + "(Clone)", Play.Obj("Frizby").transform.GetChild(0).name);
        Play.Click("Canvas/MainMenu/SkinBtn");
        Assert.Equal("<color=#7DE05F>使用中</color>", Play.Text(content + ball + "/UnUseBg/Text"));
        Play.NoExceptions();
    }
}
