/*
 * Covers the versus rules. When a round's clock runs out, the side with more broken blocks takes
 * it, and a round with no breaks scores for nobody. A 2–1 lead after round 4 still waits for round
 * 5's clock before the win is paid. A 0–0 match refunds the stake without moving cups, and so does
 * a 1–1 match. AI levels parse the same under a German culture, and unconfigured level 0 falls
 * back to levels 1 to 3. The stake picker opens on the dearest tier the coins cover. Cups floor at
 * 1, and coin counts switch to K and M from 100000.
 */
using System.Globalization;
using NetEarnSDK;
using UnityEngine;
using Xunit;

public class VersusRulesTest
{
    private const string Round = "Canvas/PvpGameCtrl(Clone)/";
    private const string Finish = "Canvas/PvpFinishPanel/UIObj/";
    private const string Pick = "Canvas/SelectedGoldPanel/";

    [Fact]
    public void TimeOutScoresRoundsByBlocksWinsOnAnUncatchableLeadAndRefundsADraw()
    {
        Isolated.Run(TimeOuts);
    }

    private static void TimeOuts()
    {
        Play.BootAndLogin();
        Play.Click("Canvas/PVPMenu/di03/Image");
        Play.Wait(1f);
        Play.Click("Canvas/MainMenu/PVPObj/matchBtn");
        Play.Click("Canvas/MainMenu/PVPObj/MatchPanel/StartBtn");
        Play.Click(Pick + "enterBtn");
        Play.Wait(8f);
        // The balance is read after matching, when the stake fee has already been taken; a win is
        // expected to add 2 × fee to it.
        int balance = UserInfo.getInstance().PlayerCoin, fee = UserInfo.getInstance().CostCoinNum;

        Play.HoldDisc();
        Play.Throw();
        Assert.Equal(1, Play.Break("EnemyCup", 1));
        // The player broke one block in round 1, so its time-out gives the player the round and
        // round 2 begins.
        TimeOut("1", "0", 2);
        AiBreaksOne();
        TimeOut("1", "1", 3);
        Play.HoldDisc();
        Play.Throw();
        Assert.Equal(1, Play.Break("EnemyCup", 1));
        TimeOut("2", "1", 4);
        // Round 4 times out with nothing broken, so the score stays 2–1 and round 5 begins.
        TimeOut("2", "1", 5);
        Assert.False(Play.Active("Canvas/PvpFinishPanel"));
        // The match only ends after round 5's clock runs out, with the player named as winner.
        Play.Wait(GameManager.instance.Second + 3f);
        Assert.True(Play.Active("Canvas/PvpFinishPanel"));
        Assert.Equal(UserInfo.getInstance().PlayerName, Play.Text(Finish + "Win/NameLbl"));
        Assert.Equal(balance + 2 * fee, UserInfo.getInstance().PlayerCoin);

        int cups = UserInfo.getInstance().PlayerCup;
        Play.Wait(3f);
        Play.Click(Finish + "ReturnBtn");
        Play.Wait(8f);
        // The rematch takes the stake again: balance + 2 × fee − fee.
        Assert.Equal(balance + fee, UserInfo.getInstance().PlayerCoin);
        for (int round = 2; round <= 5; round++)
        {
            // The first call ends round 1 of the rematch, so all five rounds time out with no
            // block broken.
            TimeOut("0", "0", round);
        }
        Play.Wait(GameManager.instance.Second + 3f);
        Assert.True(Play.Active("Canvas/PvpFinishPanel"));
        // The 0–0 match pays fee back to each side, returning the balance to balance + 2 × fee,
        // and leaves cups unchanged.
        Assert.Equal(balance + 2 * fee, UserInfo.getInstance().PlayerCoin);
        Assert.Equal(cups, UserInfo.getInstance().PlayerCup);
        Assert.Equal("+" + fee, Play.Text(Finish + "Win/GoldLbl"));
        Assert.Equal("+" + fee, Play.Text(Finish + "Lose/GoldLbl"));

        // Third match: a one-round lead into the last round, which the AI takes on blocks left,
        // is a draw.
        int coins = UserInfo.getInstance().PlayerCoin;
        Play.Wait(3f);
        Play.Click(Finish + "ReturnBtn");
        Play.Wait(8f);
        Play.HoldDisc();
        Play.Throw();
        // Round 1: the last block falls half a second before the clock runs out; it counts once.
        while (GameManager.instance.Second > 1)
        {
            Play.Wait(0.1f);
        }
        Play.Wait(0.5f);
        Play.Break("EnemyCup", 99);
        Play.Wait(3f);
        // The cleared board and the expiring clock both fall in round 1, yet the player's round
        // score is 1 and only round 2 follows.
        Assert.Equal("1", Play.Text(Round + "Self/ScoreLbl"));
        Assert.Equal(2, GameManager.instance.Round);
        for (int round = 3; round <= 5; round++)
        {
            TimeOut("1", "0", round);
        }
        // Rounds 2 to 4 time out unbroken; in round 5 the AI breaks one player block, takes the
        // round and ties the match 1–1.
        AiBreaksOne();
        Play.Wait(GameManager.instance.Second + 3f);
        Assert.True(Play.Active("Canvas/PvpFinishPanel"));
        // The draw leaves coins and cups as they stood before this match.
        Assert.Equal(coins, UserInfo.getInstance().PlayerCoin);
        Assert.Equal(cups, UserInfo.getInstance().PlayerCup);
        Play.NoExceptions();
    }

    /// <summary>
    /// Waits out the round's remaining seconds plus three, then checks both round scores and that
    /// round next has begun.
    /// </summary>
    private static void TimeOut(string self, string ai, int next)
    {
        Play.Wait(GameManager.instance.Second + 3f);
        Assert.Equal(self, Play.Text(Round + "Self/ScoreLbl"));
        Assert.Equal(ai, Play.Text(Round + "Ai/ScoreLbl"));
        Assert.Equal(next, GameManager.instance.Round);
    }

    private static void AiBreaksOne()
    {
        // If the player holds the disc, a throw the AI catches hands it over. The loop then waits
        // up to thirty seconds for the AI to attack, and one player block is broken.
        GameManager gm = GameManager.instance;
        if (gm.isPlayerCatchFrizbi)
        {
            Play.Throw();
            Play.Wait(1.1f);
            EngineHost.Trigger(gm.Ball, gm.pvpEnemy.gameObject);
        }
        for (int i = 0; i < 300 && !gm.isEnemyAttacking; i++)
        {
            Play.Wait(0.1f);
        }
        Assert.Equal(1, Play.Break("PlayerCup", 1));
    }

    [Fact]
    public void AiLevelsReadInAnyLocaleAndAnUnknownLevelFallsBackToAConfiguredOne()
    {
        Isolated.Run(AiLevels);
    }

    private static void AiLevels()
    {
        CultureInfo culture = CultureInfo.CurrentCulture;
        // A German culture reads a comma as the decimal mark, so numbers parsed with the current
        // culture would change. The culture is restored in finally so it cannot leak.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        try
        {
            PvpAILevel.initByConf();
        }
        finally
        {
            CultureInfo.CurrentCulture = culture;
        }
        Assert.Equal(0.02f, PvpAILevel.getAILevelConf(1).RunSpeed);
        Assert.Equal(0.3f, PvpAILevel.getAILevelConf(3).ShootThinkTime);
        // Level 0 is not configured; thirty lookups all landing in 1 to 3 check the fallback on
        // repeated picks.
        for (int i = 0; i < 30; i++)
        {
            Assert.InRange(PvpAILevel.getAILevelConf(0).Id, 1, 3);
        }
    }

    [Fact]
    public void StakePickerOpensOnTheDearestTierTheCoinsCover()
    {
        Isolated.Run(DefaultTier);
    }

    private static void DefaultTier()
    {
        Play.BootAndLogin();
        Play.Click("Canvas/MainMenu/PVPObj/matchBtn");
        // Each pair is a coin balance and the tier the picker should open on: the dearest of 100,
        // 500 and 2000 the balance covers, or 100 when none does.
        foreach ((string coins, string fee) in new[] { ("0", "100"), ("499", "100"), ("500", "500"), ("1999", "500"), ("2000", "2000"), ("99", "100") })
        {
            UserInfoMgr.Instance.coin = coins;
            // The scene's picker has no close button; hiding it lets StartBtn show it anew.
            Play.Obj(Pick).SetActive(false);
            Play.Click("Canvas/MainMenu/PVPObj/MatchPanel/StartBtn");
            Assert.Equal(fee, Play.Text(Pick + "com_gold_di/costValue"));
            // The left arrow hides on the cheapest tier and the right arrow on the dearest.
            Assert.Equal(fee != "100", Play.Active(Pick + "LeftBtn"));
            Assert.Equal(fee != "2000", Play.Active(Pick + "RightBtn"));
        }
    }

    [Fact]
    public void TrophiesNeverFallBelowOne()
    {
        Isolated.Run(TrophyFloor);
    }

    private static void TrophyFloor()
    {
        // SetPlayerCup adds a delta with a floor of 1: 1 − 20 gives 1, 1 + 40 gives 41, 41 − 30
        // gives 11, and 11 − 11 = 0 gives 1.
        UserInfo user = UserInfo.getInstance();
        Assert.Equal(1, user.PlayerCup);
        user.SetPlayerCup(-20);
        Assert.Equal(1, user.PlayerCup);
        user.SetPlayerCup(40);
        Assert.Equal(41, user.PlayerCup);
        user.SetPlayerCup(-30);
        Assert.Equal(11, user.PlayerCup);
        user.SetPlayerCup(-11);
        Assert.Equal(1, user.PlayerCup);
    }

    [Fact]
    public void CoinCountsShowInFullUnderOneHundredThousandThenInKAndM()
    {
        // Below 100000 the count is printed in full. Above that it is scaled to thousands or
        // millions with one decimal, e.g. 123456 gives 123.456, shown as 123.5K.
        Assert.Equal("99999", PvpTool.CoinNumConvertedToString(99999));
        Assert.Equal("100.0K", PvpTool.CoinNumConvertedToString(100000));
        Assert.Equal("123.5K", PvpTool.CoinNumConvertedToString(123456));
        Assert.Equal("1.0M", PvpTool.CoinNumConvertedToString(1000000));
        Assert.Equal("2.5M", PvpTool.CoinNumConvertedToString(2500000));
    }
}
