using UnityEngine;
using LitJson;

/// <summary>
/// 关卡管理器
/// </summary>
public class LevelManager
{
    /// <summary>
    /// Loads map, level, bomb, pvp and pvp AI configuration in this order. gameType affects only
    /// the map load. The two getters below pass straight through to Level and BombData.
    /// </summary>
    public static void Init(GameManager.GameType gameType = GameManager.GameType.pve)
    {
        Map.initByConf(gameType);
        Level.initByConf();
        BombData.InitBombConf();

        Pvp.initByConf();
        PvpAI.initByConf();
    }


    public static Level getLevelInfo(int levelId)
    {
        return Level.getLevelInfo(levelId);
    }

    public static int GetBombNum(int partId)
    {
        return BombData.GetBombInfo(partId);
    }
}
