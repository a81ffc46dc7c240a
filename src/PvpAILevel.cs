/*
 * Holds per-level tuning for the PVP AI, read from the CSV "Data/PvpAILevel": a run speed plus
 * defend, adjust and shoot think times, each paired with a range delta. initByConf builds a fresh
 * static dictionary keyed by id and records the row count. getAILevelConf then returns the
 * matching level, or a random one for an unknown id. The field initializers only apply until
 * parseLevelData runs, because it overwrites all eight values for every loaded level.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class PvpAILevel {
    private int _Id;

    /// <summary>
    /// Null until initByConf; each call replaces it rather than merging into it.
    /// </summary>
    private static Dictionary<int, PvpAILevel> levelsInfo;

    public int Id
    {
        get
        {
            return _Id;
        }
        set
        {
            _Id = value;
        }
    }

    /// <summary>
    /// The public field and its property read and write the same value, so either can be used to
    /// change a loaded level.
    /// </summary>
    public float _RunSpeed = 0.04f;

    public float RunSpeed
    {
        get
        {
            return _RunSpeed;
        }
        set
        {
            _RunSpeed = value;
        }
    }

    public float _RunSpeedRangeDelta = 0.01f;
    public float RunSpeedRangeDelta
    {
        get
        {
            return _RunSpeedRangeDelta;
        }
        set
        {
            _RunSpeedRangeDelta = value;
        }
    }

    public float _DefendThinkTime = 0.01f;
    /// <summary>事件间隔</summary>
    public float DefendThinkTime
    {
        get
        {
            return _DefendThinkTime;
        }
        set
        {
            _DefendThinkTime = value;
        }
    }

    public float _DefendThinkRangeDelta = 0.01f;
    public float DefendThinkRangeDelta
    {
        get
        {
            return _DefendThinkRangeDelta;
        }
        set
        {
            _DefendThinkRangeDelta = value;
        }
    }

    public float _AdjustThinkTime = 0.01f;
    /// <summary>事件间隔</summary>
    public float AdjustThinkTime
    {
        get
        {
            return _AdjustThinkTime;
        }
        set
        {
            _AdjustThinkTime = value;
        }
    }

    public float _AdjustThinkRangeDelta = 0.01f;
    public float AdjustThinkRangeDelta
    {
        get
        {
            return _AdjustThinkRangeDelta;
        }
        set
        {
            _AdjustThinkRangeDelta = value;
        }
    }

    public float _ShootThinkTime = 0.01f;
    /// <summary>事件间隔</summary>
    public float ShootThinkTime
    {
        get
        {
            return _ShootThinkTime;
        }
        set
        {
            _ShootThinkTime = value;
        }
    }

    public float _ShootThinkRangeDelta = 0.01f;
    public float ShootThinkRangeDelta
    {
        get
        {
            return _ShootThinkRangeDelta;
        }
        set
        {
            _ShootThinkRangeDelta = value;
        }
    }

    /// <summary>
    /// Counts CSV rows, not distinct ids: rows with ids 1, 2, 2 give 3 here but only 2 stored
    /// levels.
    /// </summary>
    private static int _AiCount = 0;
    public static int AICount
    {
        get { return _AiCount; }
    }

    /// <summary>
    /// Levels come only from initByConf.
    /// </summary>
    private PvpAILevel() { }

    /// <summary>
    /// An unknown id falls back to a random configured level, picked by position among the ids.
    /// Throws NullReferenceException before initByConf.
    /// </summary>
    public static PvpAILevel getAILevelConf(int aiLevelId)
    {
        if (levelsInfo.ContainsKey(aiLevelId))
        {
            return levelsInfo[aiLevelId];
        }
        // With no levels loaded, Range(0, 0) returns 0 and indexing the empty key list throws
        // ArgumentOutOfRangeException.
        int randomIndex = Random.Range(0, levelsInfo.Count);
        // The keys are copied into a list so they can be indexed by position.
        return levelsInfo[new List<int>(levelsInfo.Keys)[randomIndex]];
    }

    private static List<string> levelConfHeader = new List<string>();

    public static void initByConf()
    {
        levelConfHeader = new List<string>();
        // Each name must match the key read for it in parseLevelData.
        levelConfHeader.Add("id");
        levelConfHeader.Add("runSpeed");
        levelConfHeader.Add("runSpeedRangeDelta");
        levelConfHeader.Add("defendThinkTime");
        levelConfHeader.Add("defendThinkRangeDelta");
        levelConfHeader.Add("adjustThinkTime");
        levelConfHeader.Add("adjustThinkRangeDelta");
        levelConfHeader.Add("shootThinkTime");
        levelConfHeader.Add("shootThinkRangeDelta");

        List<Dictionary<string, string>> dics = FileUtil.ParseCSVByFilePath("Data/PvpAILevel", levelConfHeader, ',');
        // Assigned before the loop, so a parse failure partway through leaves the dictionary
        // partly filled.
        levelsInfo = new Dictionary<int, PvpAILevel>();
        _AiCount = dics.Count;
        for (int i = 0; i < dics.Count; ++i)
        {
            Dictionary<string, string> levelData = dics[i];
            PvpAILevel level = new PvpAILevel();
            parseLevelData(level, levelData);
            levelsInfo[level._Id] = level;
        }
    }

    /// <summary>
    /// The table writes decimals with a point, so they are read the same in every locale.
    /// </summary>
    private static void parseLevelData(PvpAILevel level, Dictionary<string, string> levelData)
    {
        // An empty or malformed cell makes int.Parse or float.Parse throw FormatException, ending
        // initByConf at that row.
        level.Id = int.Parse(levelData["id"]);
        level.RunSpeed = float.Parse(levelData["runSpeed"], CultureInfo.InvariantCulture);
        level.RunSpeedRangeDelta = float.Parse(levelData["runSpeedRangeDelta"], CultureInfo.InvariantCulture);
        level.DefendThinkTime = float.Parse(levelData["defendThinkTime"], CultureInfo.InvariantCulture);
        level.DefendThinkRangeDelta = float.Parse(levelData["defendThinkRangeDelta"], CultureInfo.InvariantCulture);
        level.AdjustThinkTime = float.Parse(levelData["adjustThinkTime"], CultureInfo.InvariantCulture);
        level.AdjustThinkRangeDelta = float.Parse(levelData["adjustThinkRangeDelta"], CultureInfo.InvariantCulture);
        level.ShootThinkTime = float.Parse(levelData["shootThinkTime"], CultureInfo.InvariantCulture);
        level.ShootThinkRangeDelta = float.Parse(levelData["shootThinkRangeDelta"], CultureInfo.InvariantCulture);
    }
}
