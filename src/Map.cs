/*
 * Builds the game's map catalogue from two data sources per mode. A CSV table ("Data/map" for PVE,
 * "Data/PvpMap" otherwise) supplies each map's id, AI count and colors. A JSON file
 * ("Data/MapData" or "Data/PvpMapData") supplies layouts of blocks, enemy positions, scene objects
 * and bomb positions. initByConf(gameType) must run first: it records the mode and rebuilds only
 * that mode's dictionary, pairing each CSV row with the layout of the same id or a random one. get
 * then reads from the dictionary of the last initialized mode, while getPvpMap always reads the
 * PVP one.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Maps are created only by parseMapData through the private constructor and cached in a static
/// dictionary. get returns that cached instance and the properties return its live lists, so a
/// caller that modifies a list changes the map for every later caller.
/// </summary>
public class Map {
    //地图的Id
    private int _mapId;
    public int mapId { get { return _mapId; } }
    /// <summary>
    /// Read from the CSV aiNum column.
    /// </summary>
    private int _aiNum;
    public int aiNum { get { return _aiNum; } }
    //对方的颜色
    private string _enemyColor;
    public string enemyColor { get { return _enemyColor; } set { _enemyColor = value; } }
    //玩家的颜色
    private string _playerColor;
    public string playerColor { get { return _playerColor; } }
    private BlockRunningData _enemyRunningData;
    //对方含有炸药桶的位置
    private List<EnemyPos> _enemyPos = new List<EnemyPos>();
    public List<EnemyPos> enemyPos { get { return _enemyPos; } }
    //对方的各个木块
    private List<Block> _enemyBlocks = new List<Block>();
    public List<Block> enemyBlocks { get { return _enemyBlocks; } }
    //玩家的各个木块
    private List<Block> _playerBlocks = new List<Block>();
    public List<Block> playerBlocks { get { return _playerBlocks; } }
    //场景的各个物体
    private List<Block> _sceneObjs = new List<Block>();
    public List<Block> SceneObjs { get { return _sceneObjs; } }
    /// <summary>
    /// These bomb lists are replaced in parseMapData by the layout's own lists, so the initial
    /// empty lists are discarded for every loaded map.
    /// </summary>
    private List<Vector3> _enemyBoomsPos = new List<Vector3>();
    public List<Vector3> EnemyBoomsPos { get { return _enemyBoomsPos; } }
    private List<Vector3> _playerBoomsPos = new List<Vector3>();
    public List<Vector3> PlayerBoomsPos { get { return _playerBoomsPos; } }

    private Map() { }

    /// <summary>
    /// Picks a key by its position among the keys, since ints passed to Random.Range exclude the
    /// upper bound: with 3 PVP maps the index is 0 to 2. This throws if pvpMapsInfo is still null
    /// because initByConf never ran for PVP. With an empty table, Range(0, 0) returns 0 and
    /// indexing the empty key list throws.
    /// </summary>
    public static Map getPvpMap()
    {
        int keyIndex = Random.Range(0, pvpMapsInfo.Keys.Count);
        int mapId = pvpMapsInfo.Keys.ToList()[keyIndex];
        return pvpMapsInfo[mapId];
    } 

    /// <summary>
    /// The dictionary is chosen by _gameType, meaning the mode of the most recent initByConf call.
    /// An unknown id logs an error and falls back to map 1; if id 1 is missing too, the indexer
    /// throws KeyNotFoundException.
    /// </summary>
    public static Map get(int mapId) {
        if (_gameType == GameManager.GameType.pve) {
            if (mapsInfo.ContainsKey(mapId)) {
                return mapsInfo[mapId];
            } else {
                Debug.LogError("mapId(" + mapId + ")不存在");
                return mapsInfo[1];
            }

        }
        else
        {
            if (pvpMapsInfo.ContainsKey(mapId))
            {
                return pvpMapsInfo[mapId];
            }
            Debug.LogError("mapId(" + mapId + ")不存在");
            return pvpMapsInfo[1];
        }        
    }

    // 用来保存地图数据的字典
    private static Dictionary<int, Map> mapsInfo;
    private static Dictionary<int, Map> pvpMapsInfo;

    // 解析Data/MapData中的json文件
    private static Dictionary<int, MapData> mapsDataById = new Dictionary<int, MapData>();
    private static Dictionary<int, MapData> pvpMapsDataById = new Dictionary<int, MapData>();
    private static void initMapsDataByConf() {
        MapsData mapsData = FileUtil.LoadJsonFile<MapsData>("Data/MapData");
        mapsDataById = new Dictionary<int, MapData>();
        foreach (var item in mapsData.mapData) {
            mapsDataById[item.mapId] = item;
        }
    }

    private static void initPVPMapsDataByConf()
    {
        MapsData mapsData = FileUtil.LoadJsonFile<MapsData>("Data/PvpMapData");
        pvpMapsDataById = new Dictionary<int, MapData>();
        foreach (var item in mapsData.mapData)
        {
            pvpMapsDataById[item.mapId] = item;
        }
    }

    private static List<string> mapConfHeader = new List<string>();
    private static GameManager.GameType _gameType = GameManager.GameType.pve;

    public static void initByConf(GameManager.GameType gameType) {
        _gameType = gameType;

        // Names under which parseMapData looks up each row's cells; the columns named _1 to _4 are
        // never read.
        mapConfHeader = new List<string>();
        mapConfHeader.Add("mapId");
        mapConfHeader.Add("aiNum");
        mapConfHeader.Add("_1");
        mapConfHeader.Add("_2");
        mapConfHeader.Add("enemyColor");
        mapConfHeader.Add("_3");
        mapConfHeader.Add("_4");
        mapConfHeader.Add("playerColor");
        List<Dictionary<string, string>> dics;
        // Only the chosen mode's data is reloaded; the other mode's dictionary keeps its earlier
        // content, or stays null.
        if (gameType == GameManager.GameType.pve)
        {
            initMapsDataByConf();
            dics = FileUtil.ParseCSVByFilePath("Data/map", mapConfHeader, ',');
            mapsInfo = new Dictionary<int, Map>();
            SetMapsInfo(mapsInfo, dics, mapsDataById);
        }
        else
        {
            initPVPMapsDataByConf();
            dics = FileUtil.ParseCSVByFilePath("Data/PvpMap", mapConfHeader, ',');
            pvpMapsInfo = new Dictionary<int, Map>();
            SetMapsInfo(pvpMapsInfo, dics, pvpMapsDataById);
        }
    }

    /// <summary>
    /// Builds one Map per CSV row. A repeated mapId makes the later row replace the earlier one,
    /// because dict is keyed by id.
    /// </summary>
    private static void SetMapsInfo(Dictionary<int, Map> dict,List<Dictionary<string, string>> data,Dictionary<int, MapData> mapDataByID)
    {
        
        for (int i = 0; i < data.Count; ++i)
        {
            Dictionary<string, string> mapData = data[i];
            Map map = new Map();
            parseMapData(map, mapData, mapDataByID);
            dict[map._mapId] = map;
        }
    }

    private static void parseMapData(Map m, Dictionary<string, string> mapData, Dictionary<int, MapData> mapDataByID) {
        // int.Parse throws FormatException on an empty or non-numeric cell, which aborts the whole
        // initByConf call.
        m._mapId = int.Parse(mapData["mapId"]);
        m._aiNum = int.Parse(mapData["aiNum"]);
        m._enemyColor = mapData["enemyColor"];
        m._playerColor = mapData["playerColor"];

        var id = m._mapId;
        // A CSV id without a JSON layout borrows a random one. Random.Range with ints excludes the
        // upper bound, hence the + 1: with 5 layouts it picks 1 to 5; this assumes layout ids run
        // from 1 upward with no gaps.
        if (!mapDataByID.ContainsKey(m._mapId)) {
            id = Random.Range(1, mapDataByID.Keys.Count + 1);
        }
        // With no layouts at all, Range(1, 1) returns 1 and this lookup throws
        // KeyNotFoundException.
        var layout = mapDataByID[id];

        // Enemy and player blocks all get the same fixed color string and DoorType.None; only
        // scene objects take their door color and door type from the layout.
        foreach (var item in layout.EnemyBlocks) {
            Block newBlock = new Block(Block.nameToType(item.type), item.pos, item.rotation, "#00B3FF", item.scale, item.blockRunningData, DoorType.None);
            m._enemyBlocks.Add(newBlock);
        }

        foreach (var item in layout.PlayerBlocks) {
            Block newBlock = new Block(Block.nameToType(item.type), item.pos, item.rotation, "#00B3FF", item.scale, item.blockRunningData, DoorType.None);
            m._playerBlocks.Add(newBlock);
        }

        // The EnemyPos entries are added as the same objects held by the layout.
        foreach (var item in layout.EnemyPos) {
            m._enemyPos.Add(item);
        }

        foreach (var item in layout.SceneObjects) {
            Block newBlock = new Block(Block.nameToType(item.type), item.pos, item.rotation, item.doorColor, item.scale, item.blockRunningData,item.doorType);
            m._sceneObjs.Add(newBlock);
        }

        // The lists are assigned, not copied. The map therefore shares them with its layout entry,
        // and with any other map that fell back to the same layout. Blocks, by contrast, are built
        // new for each map.
        m._enemyBoomsPos = layout.EnemyBooms;
        m._playerBoomsPos = layout.PlayerBooms;
    }
}

/// <summary>
/// One layout entry of the JSON files, matched to a CSV row by mapId; every list starts out empty.
/// </summary>
[System.Serializable]
public class MapData {
    public int mapId;
    public List<EnemyPos> EnemyPos = new List<EnemyPos>();
    public List<BlocksInfo> EnemyBlocks = new List<BlocksInfo>();
    public List<BlocksInfo> PlayerBlocks = new List<BlocksInfo>();
    public List<BlocksInfo> SceneObjects = new List<BlocksInfo>();
    public List<Vector3> EnemyBooms = new List<Vector3>();
    public List<Vector3> PlayerBooms = new List<Vector3>();
}

[System.Serializable]
public class MapsData {
    public List<MapData> mapData = new List<MapData>();
}
