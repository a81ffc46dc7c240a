using UnityEngine;
using Xunit;

public class PveRulesTest
{
    [Fact]
    public void BrokenBlocksLowerTheThresholdsAfterReviveAndInTheNextPart()
    {
        Isolated.Run(Scenario);
    }

    private static void Scenario()
    {
        PlayerPrefs.SetInt("Level", 2);
        PlayerPrefs.SetInt("PartNo", 1);
        Play.EnterLevel();
        // The player breaks one of three enemy blocks and the enemy both player blocks; revive keeps the first.
        Play.Throw();
        EngineHost.Collide(Play.Obj("Frizby"), Play.Tagged("EnemyCup").Find(b => b.name == "EnemyBlock0"));
        Play.EnemyHits("PlayerBlock0", "PlayerBlock1");
        Play.Click("Canvas/lose/Revive");
        Play.Wait(1f);
        Assert.Equal(2, Play.Tagged("EnemyCup").Count);

        // After the revive two hits clear the part; the enemy's one hit carries into part 2.
        Play.Throw();
        Play.EnemyHits("PlayerBlock0");
        Assert.False(Play.Active("Canvas/lose"));
        EngineHost.Trigger(Play.Obj("Frizby"), Play.Tagged("Player")[0]);
        Play.ClearPart();
        Assert.Equal(2, PlayerPrefs.GetInt("Level"));
        Assert.Equal(2, PlayerPrefs.GetInt("PartNo"));
        Assert.Equal(0, UserInfo.getInstance().PlayerCoin);
        Assert.Equal("PlayerBlock1", Assert.Single(Play.Tagged("PlayerCup")).name);

        Play.Throw();
        Play.EnemyHits("PlayerBlock1");
        Assert.True(Play.Active("Canvas/lose"));
        Assert.Equal(1, Play.Count(EventType.FAILED_PASS + "2_2 {\"throwCount\":\"1\"}"));
        Play.NoExceptions();
    }
}
