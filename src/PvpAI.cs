/*
 * Loads AI opponents from the CSV "Data/PvpAI" into a static dictionary keyed by ID, each with a
 * name and a cup count. getPvpAIInfoById returns null for an unknown id, or before initByConf, and
 * repeated initByConf calls add to the same dictionary.
 */
using System.Collections.Generic;

public class PvpAI
{
    private static List<string> PvpConfHeader = new List<string>();

    private static Dictionary<int, PvpAI> pvpAIInfo = new Dictionary<int, PvpAI>();

    private int _id;
    public int id
    {
        get
        {
            return this._id;
        }
    }

    private int _AICupNum;
    public int AICupNum
    {
        get
        {
            return this._AICupNum;
        }
    }

    private string _AIName;
    public string AIName
    {
        get
        {
            return this._AIName;
        }
    }

    /// <summary>
    /// Number of distinct ids loaded, not the highest id.
    /// </summary>
    public static int MaxIndex
    {
        get
        {
            return pvpAIInfo.Count;
        }
    }

    public static PvpAI getPvpAIInfoById(int id)
    {
        if (pvpAIInfo.ContainsKey(id))
        {
            return pvpAIInfo[id];
        }
        return null;
    }

    public static void initByConf()
    {
        PvpConfHeader = new List<string>();
        // The uppercase "ID" must match the key read in parsePvpData.
        PvpConfHeader.Add("ID");
        PvpConfHeader.Add("AIName");
        PvpConfHeader.Add("AICupNum");

        List<Dictionary<string, string>> dics = FileUtil.ParseCSVByFilePath("Data/PvpAI", PvpConfHeader, ',');

        for (int i = 0; i < dics.Count; ++i)
        {
            Dictionary<string, string> pvpData = dics[i];
            PvpAI pvp = new PvpAI();
            parsePvpData(pvp, pvpData);
            // A repeated id makes the later row replace the earlier one.
            pvpAIInfo[pvp._id] = pvp;
        }
    }

    private static void parsePvpData(PvpAI pvp, Dictionary<string, string> pvpData)
    {
        pvp._id = int.Parse(pvpData["ID"]);
        pvp._AICupNum = int.Parse(pvpData["AICupNum"]);
        pvp._AIName = pvpData["AIName"];
    }
}
