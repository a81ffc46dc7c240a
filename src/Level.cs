using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Single-player level row from Data/level: the maps of its parts in play order, and whether
/// reaching it may award a lucky box (PveGameController reads the flag once the level before it
/// is passed). Part 1's map also supplies the player's side in every part.
/// </summary>
public class Level
{
    private static List<string> levelConfHeader = new List<string>();

    private static Dictionary<int, Level> levelsInfo = new Dictionary<int, Level>();

    private int _id;
    public int id
    {
        get
        {
            return this._id;
        }
    }

    //每个小关的地图，按顺序
    private List<Map> _partsMapInfo = new List<Map>();
    public List<Map> partsMapInfo
    {
        get
        {
            return this._partsMapInfo;
        }
    }

    //小关数量
    public int totalPartsNum
    {
        get
        {
            return this._partsMapInfo.Count;
        }
    }

    //通过上一关、到达本关时是否可以获得幸运宝箱
    private bool _luckybox;
    public bool luckybox
    {
        get
        {
            return this._luckybox;
        }
    }

    /// <summary>
    /// An unknown id logs a warning and falls back to level 1, as Map.get does with map 1. The
    /// level after the last one is asked for once every level is passed.
    /// </summary>
    public static Level getLevelInfo(int levelId)
    {
        if (levelsInfo.ContainsKey(levelId))
        {
            return levelsInfo[levelId];
        }
        Debug.LogWarning("levelId(" + levelId + ")不存在");
        return levelsInfo[1];
    }

    /// <summary>
    /// Must run right after Map.initByConf(pve): the part maps are resolved here with Map.get,
    /// because GameManager switches Map to the versus table straight afterwards. The Map objects
    /// are kept, not their ids. Columns: id, parts (map ids joined by ';'), luckybox (0 or 1).
    /// </summary>
    public static void initByConf()
    {
        levelConfHeader = new List<string>();
        levelConfHeader.Add("id");
        levelConfHeader.Add("parts");
        levelConfHeader.Add("luckybox");

        List<Dictionary<string, string>> dics = FileUtil.ParseCSVByFilePath("Data/level", levelConfHeader, ',');

        levelsInfo = new Dictionary<int, Level>();
        for (int i = 0; i < dics.Count; ++i)
        {
            Dictionary<string, string> levelData = dics[i];
            Level level = new Level();
            parseLevelData(level, levelData);
            // A repeated id replaces the earlier row.
            levelsInfo[level._id] = level;
        }
    }

    private static void parseLevelData(Level level, Dictionary<string, string> levelData)
    {
        level._id = int.Parse(levelData["id"]);
        string[] mapIds = levelData["parts"].Split(';');
        for (int i = 0; i < mapIds.Length; ++i)
        {
            if (mapIds[i].Trim().Length == 0)
            {
                continue;
            }
            level._partsMapInfo.Add(Map.get(int.Parse(mapIds[i])));
        }
        level._luckybox = int.Parse(levelData["luckybox"]) != 0;
    }
}
