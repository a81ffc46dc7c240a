/*
 * Loads the PVP entry table from the CSV "Data/PvpEnterFee" into a static dictionary keyed by id.
 * Each row holds coin and cup costs, two display strings, and total and winning round counts.
 * initByConf must run before getPvpInfoById, which returns null for an unknown id. A repeated
 * initByConf call adds to the existing dictionary rather than replacing it, since only the header
 * list is recreated.
 */
using System.Collections.Generic;

public class Pvp
{
    private static List<string> PvpConfHeader = new List<string>();
    
    private static Dictionary<int, Pvp> pvpInfo = new Dictionary<int, Pvp>();

    private int _id;
    public int id
    {
        get
        {
            return this._id;
        }
    }

    private int _CoinFee;
    public int CoinFee
    {
        get
        {
            return this._CoinFee;
        }
    }

    private int _CupFee;
    public int CupFee
    {
        get
        {
            return this._CupFee;
        }
    }

    private string _CoinFee_Show;

    public string CoinFee_Show
    {
        get
        {
            return this._CoinFee_Show;
        }
    }
    private string _CoinFee2_show;
    public string CoinFee2_Show{
        get
        {
            return this._CoinFee2_show;
        }
    }

    private int _Total_round;

    public int Total_round
    {
        get
        {
            return this._Total_round;
        }
    }

    private int _Win_round;

    public int Win_round
    {
        get
        {
            return this._Win_round;
        }
    }

    /// <summary>
    /// Counts the distinct ids loaded, not the highest id: ids 1, 2 and 5 give 3.
    /// </summary>
    public static int MaxIndex
    {
        get
        {
           return pvpInfo.Count;
        }
    }



    public static Pvp getPvpInfoById(int id)
    {
        
        if (pvpInfo.ContainsKey(id))
        {
            return pvpInfo[id];
        } 
        return null;
    }

    public static void initByConf()
    {
        PvpConfHeader = new List<string>();
        // Each name here must match a key read in parsePvpData, including the lowercase
        // "CoinFee2_show" and "win_round".
        PvpConfHeader.Add("id");
        PvpConfHeader.Add("CoinFee");
        PvpConfHeader.Add("CupFee");
        PvpConfHeader.Add("CoinFee_Show");
        PvpConfHeader.Add("CoinFee2_show");
        PvpConfHeader.Add("Total_round");
        PvpConfHeader.Add("win_round");

        List<Dictionary<string, string>> dics = FileUtil.ParseCSVByFilePath("Data/PvpEnterFee", PvpConfHeader, ',');

        for (int i = 0; i < dics.Count; ++i)
        {
            Dictionary<string, string> pvpData = dics[i];
            Pvp pvp = new Pvp();
            parsePvpData(pvp, pvpData);
            // A repeated id makes the later row replace the earlier one.
            pvpInfo[pvp._id] = pvp;
        }
    }

    private static void parsePvpData(Pvp pvp, Dictionary<string, string> pvpData)
    {
        // int.Parse throws FormatException on an empty or non-numeric cell; the two display
        // strings are stored as read.
        pvp._id = int.Parse(pvpData["id"]);
        pvp._CoinFee = int.Parse(pvpData["CoinFee"]);
        pvp._CupFee = int.Parse(pvpData["CupFee"]);
        pvp._CoinFee_Show = pvpData["CoinFee_Show"];
        pvp._CoinFee2_show = pvpData["CoinFee2_show"];
        pvp._Total_round = int.Parse(pvpData["Total_round"]);
        pvp._Win_round = int.Parse(pvpData["win_round"]);
    }
}
