/*
 * Defines a fixed catalogue of six ball kinds, each with an integer id and a display name. The
 * static constructor fills an id-to-name map and the public id list once, before first use.
 * Instances look up their name from that map, and getBallIdByName searches it the other way.
 */
using System.Collections.Generic;

public class Ball {
    private int _ballId;
    private string _ballName;

    public static int Zuqiu = 1;
    public static int Curling = 2;
    public static int Goldcoin = 3;
    public static int Beerbottlecap = 4;
    public static int Darts = 5;
    public static int Tyre = 6;


    private static Dictionary<int, string> ballsInfo = new Dictionary<int, string>();
    public static List<int> allBallIds = new List<int>();

    public int ballId {
        get {
            return _ballId;
        }
    }

    public string ballName {
        get {
            return _ballName;
        }
    }

    public Ball(int ballId) {
        _ballId = ballId;
        // The name comes straight from the map, so an id outside 1 to 6 throws
        // KeyNotFoundException here.
        _ballName = ballsInfo[ballId];
    }

    /// <summary>
    /// Static field initializers run before this body, so the id constants already hold their
    /// values when they are used as keys.
    /// </summary>
    static Ball() {
        ballsInfo.Add(Zuqiu, "Zuqiu");
        ballsInfo.Add(Curling, "Curling");
        ballsInfo.Add(Goldcoin, "Goldcoin");
        ballsInfo.Add(Beerbottlecap, "Beerbottlecap");
        ballsInfo.Add(Darts, "Darts");
        ballsInfo.Add(Tyre, "Tyre");

        allBallIds.Add(Zuqiu);
        allBallIds.Add(Curling);
        allBallIds.Add(Goldcoin);
        allBallIds.Add(Beerbottlecap);
        allBallIds.Add(Darts);
        allBallIds.Add(Tyre);
    }

    /// <summary>
    /// This is a linear, case-sensitive match on the name. An unknown or null name falls back to
    /// Zuqiu (1) instead of failing.
    /// </summary>
    public static int getBallIdByName(string name) {
        foreach (KeyValuePair<int, string> kv in ballsInfo) {
            if(kv.Value.Equals(name)) {
                return kv.Key;
            }
        }
        return Zuqiu;
    }
}
