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

    [Fact]
    public void BlocksTurnByTheirSetAngleAndMoveAgainAfterLoweringsCloseTogether()
    {
        Isolated.Run(BlocksScenario);
    }

    private static void BlocksScenario()
    {
        // Level 6 opens with a block that rises and falls and one that turns at 45 degrees a second.
        PlayerPrefs.SetInt("Level", 6);
        PlayerPrefs.SetInt("PartNo", 1);
        Play.EnterLevel();
        Transform rising = Play.Tagged("EnemyCup").Find(b => b.name == "EnemyBlock0").transform;
        Transform turning = Play.Tagged("EnemyCup").Find(b => b.name == "EnemyBlock1").transform;
        Play.Wait(1.5f);
        float angle = turning.eulerAngles.y;
        Play.Wait(1f);
        Assert.InRange(turning.eulerAngles.y - angle, 44f, 46f);

        // Two lowerings within a second pause the rising block for a second; then it rises again.
        Assert.Equal(BlockRunType.UpDownState, rising.GetComponent<BlockController>().RunType);
        SceneController.Instance.OnBlockCollider(rising.position);
        SceneController.Instance.OnBlockCollider(turning.position);
        Play.Wait(1f);
        float highest = 0f;
        for (int i = 0; i < 40; i++)
        {
            Play.Wait(0.1f);
            highest = System.Math.Max(highest, rising.localPosition.y);
        }
        Assert.True(highest > 0.05f, "the rising block stayed down");
        Play.NoExceptions();
    }
}
