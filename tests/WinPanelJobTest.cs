/*
 * Plays through the opening levels and checks the win panel's reward buttons. On level 1, the
 * video button sets the coin total to 300, and the gold label shows the same amount. After a later
 * level, the continue button adds 100 coins and opens a common popup. Both buttons close the win
 * panel and return to the main menu.
 */
using NetEarnSDK;
using UnityEngine;
using Xunit;

public class WinPanelJobTest
{
    [Fact]
    public void VideoGivesPassAndDoubleGoldAndContinueFromLevelThreeShowsPopup()
    {
        Isolated.Run(Scenario);
    }

    private static int Coin()
    {
        return int.Parse(UserInfoMgr.Instance.coin);
    }

    private static void Scenario()
    {
        Play.EnterLevel();
        Play.ClearPart();
        Assert.True(Play.Active("Canvas/Win"));
        Play.Click("Canvas/Win/Video");
        Play.Wait(1f);
        Assert.Equal(300, Coin());
        Assert.Equal("300", Play.Text("Canvas/MainMenu/PVPObj/goldText"));
        Assert.False(Play.Active("Canvas/Win"));
        Assert.True(Play.Active("Canvas/MainMenu"));

        // Level 2 ends in the lucky box panel, not the win panel; its later button closes it.
        Play.ClearPart();
        Play.ClearPart();
        Play.Wait(3f);
        Play.Click("Canvas/LuckyBoxPanel/Footer/LaterButton");
        Play.Wait(1f);
        // The balance is read only after the lucky box is closed, so the later check counts only
        // the 100 coins from the continue button.
        int before = Coin();
        Play.ClearPart();
        Play.ClearPart();
        Play.Click("Canvas/Win/Continue");
        Play.Wait(1f);
        Assert.True(Play.Active("Canvas/ui_commonPopupView(Clone)"));
        Assert.Equal(before + 100, Coin());
        Assert.False(Play.Active("Canvas/Win"));
        Assert.True(Play.Active("Canvas/MainMenu"));
        Play.NoExceptions();
    }
}
