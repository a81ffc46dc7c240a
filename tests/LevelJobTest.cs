/*
 * Plays levels through Play and EngineHost from saved PlayerPrefs. Clearing parts raises PartNo
 * and then Level, pays coins and shows the win panel. A sideways drag must turn the arrow and the
 * thrown disc to the same heading. Clearing the last level must return to the PVP menu without
 * building cups for a level past Global.MAX_LEVEL.
 */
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
        // The second part brings three cups whose material names start with 16A085, and the win
        // panel waits for the last part.
        Assert.Equal(2, PlayerPrefs.GetInt("PartNo"));
        Assert.Equal(3, Play.Tagged("EnemyCup").Count);
        Assert.All(Play.Tagged("EnemyCup"), b => Assert.StartsWith("16A085", b.GetComponentInChildren<Renderer>().material.name));
        Assert.False(Play.Active("Canvas/Win"));

        Play.ClearPart();
        Assert.Equal(4, PlayerPrefs.GetInt("Level"));
        Assert.Equal(1, PlayerPrefs.GetInt("PartNo"));
        // Level 3 has two parts, so this second clear ends it: Level moves to 4, PartNo resets to
        // 1 and a fresh install's coins reach 150.
        Assert.Equal(150, UserInfo.getInstance().PlayerCoin);
        Assert.True(Play.Active("Canvas/Win"));
        Assert.False(Play.Active("Canvas/LevelTab"));
        Play.NoExceptions();
    }

    [Fact]
    public void ASidewaysDragAimsTheArrowAndTheThrownDiscKeepsThatHeading()
    {
        Isolated.Run(AimScenario);
    }

    private static void AimScenario()
    {
        Play.EnterLevel();
        PlayerController player = Play.Tagged("Player")[0].GetComponent<PlayerController>();
        Transform arrow = player.transform.Find("Stickman/Arrow");
        Transform disc = Play.Obj("Frizby").transform;
        // Dragging right moves the player off the disc, so the aim turns right of straight ahead.
        EngineHost.MousePress(540, 900);
        Play.Wait(0.1f);
        EngineHost.MouseDrag(640, 900);
        EngineHost.Frame();
        Vector3 aim = (player.GetArrowDir() - arrow.position).normalized;
        Assert.True(aim.x > 0.3f);
        // Arrow and disc headings are compared through Transform.forward, the rotation applied to
        // the unit z axis, within 0.01.
        Assert.True(Vector3.Distance(arrow.forward, aim) < 0.01f, "arrow points " + arrow.forward + ", aim " + aim);

        EngineHost.MouseRelease();
        Play.Wait(0.5f);
        Vector3 flight = disc.GetComponent<Rigidbody>().velocity.normalized;
        Assert.True(flight.x > 0.3f);
        Assert.True(Vector3.Distance(disc.forward, flight) < 0.01f, "disc faces " + disc.forward + ", flies " + flight);
        Play.NoExceptions();
    }

    [Fact]
    public void FinishingTheLastLevelGoesBackToTheMenuWithoutBuildingALevelAfterIt()
    {
        Isolated.Run(LastLevelScenario);
    }

    private static void LastLevelScenario()
    {
        PlayerPrefs.SetInt("Level", Global.MAX_LEVEL);
        PlayerPrefs.SetInt("PartNo", 2);
        Play.EnterLevel();
        Play.ClearPart();
        Assert.Equal(Global.MAX_LEVEL + 1, PlayerPrefs.GetInt("Level"));
        // Warnings are counted before the click, so any raised while leaving the finished last
        // level would show up.
        int warnings = Play.Count("WARN");
        Play.Click("Canvas/Win/Video");
        Play.Wait(1f);
        Assert.True(Play.Active("Canvas/PVPMenu"));
        Assert.Empty(Play.Tagged("EnemyCup"));
        Assert.Equal(warnings, Play.Count("WARN"));

        // The level button refuses from here on; the single-player set-up it would start still runs clean.
        GameManager.instance.StartInitPVEScene();
        Play.Wait(1f);
        Play.NoExceptions();
    }
}
