/*
 * Loads the bomb reward table from a CSV file into a static map keyed by id. Callers then use it
 * to ask how many bombs a given id awards. InitBombConf must run before GetBombInfo, because until
 * then the map is null.
 */
using System.Collections.Generic;
using UnityEngine;

public class BombData : MonoBehaviour
{
    public struct BombConf
    {
        private int _partID;      // 段位id

        public int PartID
        {
            get
            {
                return _partID;
            }

            set
            {
                _partID = value;
            }
        }
        public int BombNum
        {
            get
            {
                return _bombNum;
            }

            set
            {
                _bombNum = value;
            }
        }

        private int _bombNum;       // 每次奖励炸弹个数
    }

    static Dictionary<int, BombConf> bombDataDict;

    private BombData()
    {

    }

    /// <summary>
    /// 获取炸弹数量
    /// </summary>
    /// <returns>炸弹数量</returns>
    public static int GetBombInfo(int id)
    {
        // An id missing from the table gives 0 bombs, not an error.
        if (bombDataDict.ContainsKey(id))
        {
            return bombDataDict[id].BombNum;
        }

        return 0;
    }

    /// <summary>
    /// 初始化炸弹配置
    /// </summary>
    public static void InitBombConf()
    {
        List<string> title = new List<string>();
        title.Add("id");
        title.Add("level");
        title.Add("part");
        title.Add("bomb_num");

        bombDataDict = new Dictionary<int, BombConf>();
        // The title list gives the expected column names. Only "id" and "bomb_num" are read when
        // each row is parsed.
        List<Dictionary<string, string>> bombData = FileUtil.ParseCSVByFilePath("Data/bombData", title, ',');
        for(int i = 0; i < bombData.Count; i++)
        {
            BombConf bombConf = ParseBombConf(bombData[i]);
            // Rows are stored by PartID, so a later row with the same id replaces an earlier one.
            bombDataDict[bombConf.PartID] = bombConf;
        }
    }

    /// <summary>
    /// 解析配置数据
    /// </summary>
    /// <param name="bombData">数据</param>
    /// <returns></returns>
    private static BombConf ParseBombConf(Dictionary<string, string> bombData)
    {
        BombConf bombConf = new BombConf();
        // PartID is filled from the "id" column, not the "part" column. A value that is not an
        // integer makes int.Parse throw, which stops loading the rest of the rows.
        bombConf.PartID = int.Parse(bombData["id"]);
        bombConf.BombNum = int.Parse(bombData["bomb_num"]);

        return bombConf;
    }
}
