/*
 * Checks the loaded single-player level table. Level 5 lists part maps 1 to 5. Level 2's first
 * part has three enemy blocks. Level 3 has a lucky box and level 2 does not. A lookup one past the
 * highest level returns level 1's very object.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class LevelRulesTest
{
    [Fact]
    public void LevelsKeepTheirSinglePlayerPartMapsAndTheLevelAfterTheLastFallsBackToOne()
    {
        Isolated.Run(Scenario);
    }

    private static void Scenario()
    {
        EngineHost.Log = Play.Log.Add;
        LevelManager.Init(GameManager.GameType.pve);
        Map.initByConf(GameManager.GameType.pvp);

        Level five = LevelManager.getLevelInfo(5);
        Assert.Equal(new[] { 1, 2, 3, 4, 5 }, five.partsMapInfo.Select(m => m.mapId));
        Assert.Equal(5, five.totalPartsNum);
        Assert.Equal(3, LevelManager.getLevelInfo(2).partsMapInfo[0].enemyBlocks.Count);
        Assert.False(LevelManager.getLevelInfo(2).luckybox);
        Assert.True(LevelManager.getLevelInfo(3).luckybox);

        // The warning count is read before and after the out-of-range lookup, which ties the
        // single warning to that call alone.
        Assert.Equal(0, Play.Count("WARN"));
        Assert.Same(LevelManager.getLevelInfo(1), LevelManager.getLevelInfo(Global.MAX_LEVEL + 1));
        Assert.Equal(1, Play.Count("WARN"));
    }
}
