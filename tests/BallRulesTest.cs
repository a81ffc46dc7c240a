/*
 * Checks ball and lucky-box rules on a fresh install. UserInfo must keep each ball once and keep
 * the unopened-box count floored at zero. LuckyBoxManager.isGainNewLuckyBox must answer by level,
 * unopened count and locked balls. Isolated.Run gives each scenario its own game, so boxes gained
 * in one never reach the other.
 */
using Xunit;

public class BallRulesTest
{
    [Fact]
    public void EachBallIsOwnedOnceAndUnopenedBoxesNeverGoBelowZero()
    {
        Isolated.Run(UserInfoScenario);
    }

    private static void UserInfoScenario()
    {
        UserInfo user = UserInfo.getInstance();
        Assert.Equal(new[] { Ball.Zuqiu }, user.getAllMyBallIds());
        Assert.Equal(Ball.Zuqiu, user.getCurrBallId());
        // gainNewBall returns true only for a ball not yet owned. Repeats, including the starting
        // Zuqiu, return false and leave the gain order intact.
        Assert.True(user.gainNewBall(Ball.Darts));
        Assert.False(user.gainNewBall(Ball.Darts));
        Assert.False(user.gainNewBall(Ball.Zuqiu));
        Assert.Equal(new[] { Ball.Zuqiu, Ball.Darts }, user.getAllMyBallIds());

        user.gainNewLuckyBox();
        user.gainNewLuckyBox();
        user.markOpenLuckyBox();
        Assert.Equal(1, user.unOpenLuckyBoxNum());
        user.markOpenLuckyBox();
        user.markOpenLuckyBox();
        Assert.Equal(0, user.unOpenLuckyBoxNum());
    }

    [Fact]
    public void NewLuckyBoxNeedsTheLevelFlagFewerThanThreeUnopenedAndALockedBallForEach()
    {
        Isolated.Run(LuckyBoxScenario);
    }

    private static void LuckyBoxScenario()
    {
        LevelManager.Init(GameManager.GameType.pve);
        UserInfo user = UserInfo.getInstance();
        Assert.True(LuckyBoxManager.isGainNewLuckyBox(3));
        Assert.False(LuckyBoxManager.isGainNewLuckyBox(2));

        user.gainNewLuckyBox();
        user.gainNewLuckyBox();
        user.gainNewLuckyBox();
        Assert.False(LuckyBoxManager.isGainNewLuckyBox(3));

        user.markOpenLuckyBox();
        user.gainNewBall(Ball.Curling);
        user.gainNewBall(Ball.Goldcoin);
        user.gainNewBall(Ball.Beerbottlecap);
        // Two unopened boxes and three more balls owned still fail; once only one box is unopened,
        // it passes.
        Assert.False(LuckyBoxManager.isGainNewLuckyBox(3));
        user.markOpenLuckyBox();
        Assert.True(LuckyBoxManager.isGainNewLuckyBox(3));
    }
}
