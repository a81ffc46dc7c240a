/*
 * Plays a saved level 2 and loses the part to the enemy's two hits, then takes both ways out of
 * the fail panel. Revive replays with PartNo saved as 2, both player blocks back and the enemy
 * blocks on one material. NoThanks goes back to the main menu with PartNo reset to 1 and the enemy
 * blocks on another material.
 */
using UnityEngine;
using Xunit;

public class LostPartJobTest
{
    [Fact]
    public void FailPanelRevivesTheSamePartOrGoesBackToPartOne()
    {
        Isolated.Run(Scenario);
    }

    private static void Scenario()
    {
        // A saved game at level 2, whose second part has an enemy.
        PlayerPrefs.SetInt("Level", 2);
        PlayerPrefs.SetInt("PartNo", 1);
        Play.EnterLevel();
        Play.ClearPart();
        Play.Throw();
        Play.EnemyHits("PlayerBlock0", "PlayerBlock1");
        Assert.True(Play.Active("Canvas/lose"));
        // NoThanks starts hidden, so the second loss waits three seconds before it is clicked.
        Assert.False(Play.Active("Canvas/lose/Revive/NoThanks"));

        Play.Click("Canvas/lose/Revive");
        Play.Wait(1f);
        Assert.False(Play.Active("Canvas/lose"));
        Assert.Equal(2, PlayerPrefs.GetInt("PartNo"));
        Assert.Equal(2, Play.Tagged("PlayerCup").Count);
        Assert.All(Play.Tagged("EnemyCup"), b => Assert.StartsWith("8E44AD", b.GetComponentInChildren<Renderer>().material.name));

        Play.Throw();
        Play.EnemyHits("PlayerBlock0", "PlayerBlock1");
        Play.Wait(3f);
        Play.Click("Canvas/lose/Revive/NoThanks");
        Play.Wait(1f);
        Assert.False(Play.Active("Canvas/lose"));
        Assert.True(Play.Active("Canvas/MainMenu"));
        Assert.Equal(1, PlayerPrefs.GetInt("PartNo"));
        Assert.All(Play.Tagged("EnemyCup"), b => Assert.StartsWith("F39C12", b.GetComponentInChildren<Renderer>().material.name));
        Play.NoExceptions();
    }
}
