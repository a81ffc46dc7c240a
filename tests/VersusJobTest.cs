/*
 * Plays versus from a saved level 5. After three coin videos the picker opens on the 500 tier with
 * 600 coins. The dearer tier is refused through a coin tip panel that offers a video. Back on 500,
 * matching starts. WinMatch waits out matching, then wins three rounds by catching the disc and
 * breaking enemy blocks. Return starts a rematch, and Back ends at the match panel.
 */
using UnityEngine;
using Xunit;

public class VersusJobTest
{
    private const string Pick = "Canvas/SelectedGoldPanel/";
    private const string Round = "Canvas/PvpGameCtrl(Clone)/";
    private const string Finish = "Canvas/PvpFinishPanel/UIObj/";

    [Fact]
    public void StakeByCoinsMatchWonSettledRematchAndBack()
    {
        Isolated.Run(Scenario);
    }

    private static void Scenario()
    {
        // A saved game at level 5, where the front menu's match button unlocks.
        PlayerPrefs.SetInt("Level", 5);
        Play.BootAndLogin();
        // The three coin videos bring the balance to the 600 the picker shows.
        for (int i = 0; i < 3; i++)
        {
            Play.Click("Canvas/PVPMenu/di03/Image");
            Play.Wait(1f);
        }
        Play.Click("Canvas/PVPMenu/matchBtn");
        Assert.True(EngineHost.Type(Play.Obj("Canvas/MainMenu/PVPObj/MatchPanel/Image/InputField"), "Ace"));
        Play.Click("Canvas/MainMenu/PVPObj/MatchPanel/StartBtn");
        Assert.Equal("600", Play.Text(Pick + "goldText"));
        Assert.Equal("500", Play.Text(Pick + "com_gold_di/costValue"));
        Assert.Equal("1000", Play.Text(Pick + "com_gold_di/rewardValue"));

        // RightBtn moves to the dearer tier, which 600 coins cannot cover, so enterBtn opens the
        // tip panel instead of matching.
        Play.Click(Pick + "RightBtn");
        Play.Click(Pick + "enterBtn");
        Assert.True(Play.Active("Canvas/GoldTipsPanel"));
        Assert.False(Play.Active("Canvas/MatchingPvpPanel"));
        Play.Click("Canvas/GoldTipsPanel/CloseBtn");
        Play.Click(Pick + "enterBtn");
        int videos = Play.Count("showRewardVideoAds");
        Play.Click("Canvas/GoldTipsPanel/lookBtn");
        // The tip panel's look button shows exactly one more reward video and closes the panel.
        Assert.Equal(videos + 1, Play.Count("showRewardVideoAds"));
        Assert.False(Play.Active("Canvas/GoldTipsPanel"));
        Play.Click(Pick + "LeftBtn");
        Play.Click(Pick + "enterBtn");
        Assert.True(Play.Active("Canvas/MatchingPvpPanel"));

        WinMatch();
        Assert.Equal("Ace", Play.Text(Finish + "Win/NameLbl"));
        Assert.Equal(Play.Text("Canvas/MatchingPvpPanel/blue/name/Text"), Play.Text(Finish + "Lose/NameLbl"));
        Assert.Equal("+1000", Play.Text(Finish + "Win/GoldLbl"));
        Assert.Equal("+20", Play.Text(Finish + "Win/CupLbl"));
        // 600 + 100 − 500 stake + 1000 paid out gives 1200 coins after the first win.
        Assert.Equal(600 + 100 - 500 + 2 * 500, UserInfo.getInstance().PlayerCoin);
        // PlayerPrefs PlayerCup is expected to read 41 (1 + 2 × 20) after this win labelled +20.
        Assert.Equal(1 + 2 * 20, PlayerPrefs.GetInt("PlayerCup"));
        Play.Click(Finish + "GetCashBtn");
        // GetCashBtn shows one more reward video and logs its settle event once.
        Assert.Equal(videos + 2, Play.Count("showRewardVideoAds"));
        Assert.Equal(1, Play.Count("eventId: " + EventType.SETTLEUI_GETCOIN_BTN));

        Play.Click(Finish + "ReturnBtn");
        Assert.True(Play.Active("Canvas/MatchingPvpPanel"));
        Assert.False(Play.Active("Canvas/PvpFinishPanel"));
        Assert.Null(EngineHost.Find(Round));
        WinMatch();

        Play.Click(Finish + "BackBtn");
        Assert.False(Play.Active("Canvas/PvpFinishPanel"));
        Assert.Null(EngineHost.Find(Round));
        Assert.True(Play.Active("Canvas/MainMenu/PVPObj/MatchPanel"));
        Assert.Equal("1800", Play.Text("Canvas/MainMenu/PVPObj/goldText"));
        Play.NoExceptions();
    }

    private static void WinMatch()
    {
        int balance = UserInfo.getInstance().PlayerCoin;
        // The eight seconds cover matching, after which the 500 stake has been taken before round
        // 1.
        Play.Wait(8f);
        Assert.Equal(balance - 500, UserInfo.getInstance().PlayerCoin);
        Assert.Equal("Ace", Play.Text(Round + "Self/NameLbl"));
        for (int round = 1; round <= 3; round++)
        {
            Assert.Equal("Round " + round, Play.Text(Round + "Round/RoundLbl"));
            Play.HoldDisc();
            Play.Throw();
            // Break returns how many active enemy blocks it hit, at most nine, and the round's
            // score label must show that count.
            Assert.Equal(Play.Break("EnemyCup", 9).ToString(), Play.Text(Round + "SelfScoreLbl"));
            Play.Wait(4f);
            // Four seconds later the round has ended, and the player's won-round count equals the
            // round number.
            Assert.Equal(round.ToString(), Play.Text(Round + "Self/ScoreLbl"));
        }
        // Five more seconds after the third round bring up the finish panel's Return button.
        Play.Wait(5f);
        Assert.True(Play.Active(Finish + "ReturnBtn"));
    }
}
