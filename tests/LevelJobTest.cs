using UnityEngine;
using Xunit;

public class LevelJobTest
{
    [Fact]
    public void HitsClearEachPartAndTheLastRaisesLevelWithGoldAndWinPanel()
    {
        Isolated.Run(Scenario);
    }

    private static void Scenario()
    {
        // A saved game at level 3: two parts, and the level after it offers no lucky box.
        PlayerPrefs.SetInt("Level", 3);
        PlayerPrefs.SetInt("PartNo", 1);
        Play.EnterLevel();
        Assert.True(Play.Active("Canvas/MainMenu"));
        Assert.Equal("关卡 3", Play.Text("Canvas/LevelTab/panel/LEVELText"));

        Play.ClearPart();
        Assert.False(Play.Active("Canvas/MainMenu"));
        Assert.Equal(2, PlayerPrefs.GetInt("PartNo"));
        Assert.Equal(3, Play.Tagged("EnemyCup").Count);
        Assert.All(Play.Tagged("EnemyCup"), b => Assert.StartsWith("16A085", b.GetComponentInChildren<Renderer>().material.name));
        Assert.False(Play.Active("Canvas/Win"));

        Play.ClearPart();
        Assert.Equal(4, PlayerPrefs.GetInt("Level"));
        Assert.Equal(1, PlayerPrefs.GetInt("PartNo"));
        Assert.Equal(150, UserInfo.getInstance().PlayerCoin);
        Assert.True(Play.Active("Canvas/Win"));
        Assert.False(Play.Active("Canvas/LevelTab"));
        Play.NoExceptions();
    }
}
