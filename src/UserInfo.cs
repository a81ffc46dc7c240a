using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;
using UnityEngine.SceneManagement;
using LitJson;
using NetEarnSDK;

/// <summary>
/// Profile store shared through one eager instance; most values live in PlayerPrefs, but AI name,
/// round counts and winner/loser names are memory only and reset on restart.
/// </summary>
public class UserInfo
{
    private static UserInfo instance = new UserInfo();
    private UserInfo()
    {

    }

    /// <summary>
    /// Default AI name until SetAiName replaces it; not persisted.
    /// </summary>
    private string _aiName = "破坏之王";
    /// <summary>
    /// Defaults of 5 total rounds and 3 wins; callers may override per match, and values return to
    /// these on restart.
    /// </summary>
    private int totalRound = 5;
    private int winRound = 3;

    //获取玩家信息
    public static UserInfo getInstance()
    {
        return instance;
    }

    #region 存储信息

    //是否第一次打开游戏
    private static readonly string IS_FIRST_OPEN = "is_first_open";
    //是否第一次点击拉霸机
    private static readonly string IS_FIRST_CITY_SHOW = "first_city_show";
    //是否第一次点击拉霸机按钮
    private static readonly string IS_FIRST_CITY_CLICK = "first_city_click";
    //是否第一次显示开始游戏按钮
    private static readonly string IS_FIRST_START_GAME_SHOW = "first_start_game_show";
    //是否第一次进入游戏
    private static readonly string IS_FIRST_ENTER_LEVEL = "first_enter_level";
    //未打开的拉霸机宝箱个数
    private static readonly string UN_OPEN_LUCKY_BOX_NUM = "un_open_lucky_box_num";
    //我的球列表
    private static readonly string MY_BALLS = "my_balls";
    //当前使用球的ID
    private static readonly string CURR_BALL_ID = "curr_ball_id";

    //获取我的球列表
    public List<int> getAllMyBallIds()
    {
        //默认拥有足球
        if (!PlayerPrefs.HasKey(MY_BALLS))
        {
            // First read seeds the list with only the football, stored as a JSON array so the
            // later deserialize always has valid input.
            PlayerPrefs.SetString(MY_BALLS, "[" + Ball.Zuqiu + "]");
        }
        // Returns a fresh list on each call, so edits to it are lost unless written back through
        // setMyBalls.
        return JsonConvert.DeserializeObject<List<int>>(PlayerPrefs.GetString(MY_BALLS));
    }

    //获取当前球的ID
    public int getCurrBallId()
    {
        //默认拥有足球
        if (!PlayerPrefs.HasKey(CURR_BALL_ID))
        {
            // The default is written, not just returned, so the key exists afterwards and later
            // reads agree.
            PlayerPrefs.SetInt(CURR_BALL_ID, Ball.Zuqiu);
        }
        return PlayerPrefs.GetInt(CURR_BALL_ID);
    }

    //改变当前球的ID
    public void changeCurrBallId(int ballId)
    {
        // No check that the player owns this ball; callers must pass an id from getAllMyBallIds.
        PlayerPrefs.SetInt(CURR_BALL_ID, ballId);
    }

    //获取新球
    public bool gainNewBall(int ballType)
    {
        // Duplicates are rejected, so the stored list holds each ball type at most once.
        List<int> myBallIds = getAllMyBallIds();
        foreach (int id in myBallIds)
        {
            if (ballType == id)
            {
                // False means already owned and nothing was written.
                return false;
            }
        }
        myBallIds.Add(ballType);
        setMyBalls(myBallIds);
        return true;
    }

    //设置我的球
    private void setMyBalls(List<int> balls)
    {
        // Null is ignored and leaves the stored list unchanged.
        if (balls != null)
        {
            string ballIds = JsonConvert.SerializeObject(balls);
            PlayerPrefs.SetString(MY_BALLS, ballIds);
        }
    }

    //获取未打开的拉霸机宝箱个数
    public int unOpenLuckyBoxNum()
    {
        if (!PlayerPrefs.HasKey(UN_OPEN_LUCKY_BOX_NUM))
        {
            return 0;
        }
        return PlayerPrefs.GetInt(UN_OPEN_LUCKY_BOX_NUM);
    }

    //获得一个新的未开启的拉霸机宝箱
    public void gainNewLuckyBox()
    {
        // A missing key counts as zero, so the first box stores 1.
        if (!PlayerPrefs.HasKey(UN_OPEN_LUCKY_BOX_NUM))
        {
            PlayerPrefs.SetInt(UN_OPEN_LUCKY_BOX_NUM, 1);
        }
        else
        {
            PlayerPrefs.SetInt(UN_OPEN_LUCKY_BOX_NUM, PlayerPrefs.GetInt(UN_OPEN_LUCKY_BOX_NUM) + 1);
        }
    }

    //开启一个拉霸机宝箱
    public void markOpenLuckyBox()
    {
        // Opening never drives the count below zero; with none left this does nothing.
        if (PlayerPrefs.HasKey(UN_OPEN_LUCKY_BOX_NUM) && PlayerPrefs.GetInt(UN_OPEN_LUCKY_BOX_NUM) > 0)
        {
            PlayerPrefs.SetInt(UN_OPEN_LUCKY_BOX_NUM, PlayerPrefs.GetInt(UN_OPEN_LUCKY_BOX_NUM) - 1);
        }
    }

    //是否第一次打开游戏
    public bool isFirstOpen()
    {
        // The flag's value is never read; only whether the key exists matters, so a stored 0 still
        // counts as not first.
        return !PlayerPrefs.HasKey(IS_FIRST_OPEN);
    }

    //标记已经第一次打开游戏
    public void markFirstOpen()
    {
        PlayerPrefs.SetInt(IS_FIRST_OPEN, 1);
    }

    //是否第一次打开拉霸机
    public bool isFirstCityShow()
    {
        return !PlayerPrefs.HasKey(IS_FIRST_CITY_SHOW);
    }

    //标记已经第一次打开拉霸机
    public void markFirstCityShow()
    {
        PlayerPrefs.SetInt(IS_FIRST_CITY_SHOW, 1);
    }

    //是否第一次点击拉霸机
    public bool isFirstCityClick()
    {
        return !PlayerPrefs.HasKey(IS_FIRST_CITY_CLICK);
    }

    //标记已经第一次点击拉霸机
    public void markFirstCityClick()
    {
        PlayerPrefs.SetInt(IS_FIRST_CITY_CLICK, 1);
    }

    //是否第一次显示开始游戏按钮
    public bool isFirstStartGameShow()
    {
        return !PlayerPrefs.HasKey(IS_FIRST_START_GAME_SHOW);
    }

    //标记已经第一次显示开始游戏按钮
    public void markFirstStartGameShow()
    {
        PlayerPrefs.SetInt(IS_FIRST_START_GAME_SHOW, 1);
    }

    //是否第一次进入对战
    public bool isFirstEnterLevel()
    {
        return !PlayerPrefs.HasKey(IS_FIRST_ENTER_LEVEL);
    }

    //标记已经第一次进入对战
    public void markFirstEnterLevel()
    {
        PlayerPrefs.SetInt(IS_FIRST_ENTER_LEVEL, 1);
    }

    /// <summary>
    /// 设置玩家名字
    /// </summary>
    /// <param name="name"></param>
    public void SetPlayerName(string name)
    {
        PlayerPrefs.SetString("PlayerName", name);
    }

    /// <summary>
    /// 设置奖杯数量
    /// </summary>
    /// <param name="value"></param>
    public void SetPlayerCup(int value)
    {
        // The change is added to the current count and the result is floored at 1, e.g. 3 + (-5)
        // stores 1, matching the default of 1 when unset.
        PlayerPrefs.SetInt("PlayerCup", PlayerCup + value <= 1 ? 1 : PlayerCup + value);
    }

    /// <summary>
    /// 设置玩家金钱
    /// </summary>
    /// <param name="value"></param>
    public void SetPlayerCoin(int value)
    {
        // Writes the sum back to UserInfoMgr's coin, where PlayerCoin reads it.
        UserInfoMgr.Instance.coin = (PlayerCoin + value).ToString();
    }

    /// <summary>
    /// Gets the name of the player.
    /// </summary>
    /// <value>The name of the player.</value>
    public string PlayerName
    {
        get
        {
            if (PlayerPrefs.HasKey("PlayerName"))
            {
                return PlayerPrefs.GetString("PlayerName");
            }
            else
            {
                // First read creates and saves a random seven-digit name, so the same name is
                // returned from then on.
                var name = "玩家" + Random.Range(1000000, 9999999);
                SetPlayerName(name);
                return name;
            }
        }
    }

    /// <summary>
    /// Gets the name of the ai.
    /// </summary>
    /// <value>The name of the ai.</value>
    public string AiName
    {
        get
        {
            return _aiName;
        }
    }

    /// <summary>
    /// Sets the name of the ai.
    /// </summary>
    /// <param name="value">Value.</param>
    public void SetAiName(string value)
    {
        _aiName = value;
    }

    /// <summary>
    /// Gets the player money.
    /// </summary>
    /// <value>The player money.</value>
    public int PlayerCoin
    {
        get
        {
            // int.Parse throws if the manager's coin string is null or not a whole number.
            return int.Parse(UserInfoMgr.Instance.coin);
        }
    }

    /// <summary>
    /// Gets the player cup.
    /// </summary>
    /// <value>The player cup.</value>
    public int PlayerCup
    {
        get
        {
            if (!PlayerPrefs.HasKey("PlayerCup"))
            {
                return 1;
            }
            return PlayerPrefs.GetInt("PlayerCup");
        }
    }

    /// <summary>
    /// Sets the player cost money.
    /// </summary>
    /// <param name="value">Value.</param>
    public void SetPlayerCostCoin(string value)
    {
        // Stored as text; an unset key reads back as "0".
        PlayerPrefs.SetString("PlayerCostCoin", value);
    }

    /// <summary>
    /// Gets the player cost money.
    /// </summary>
    /// <value>The player cost money.</value>
    public string PlayerCostCoin
    {
        get
        {
            if (!PlayerPrefs.HasKey("PlayerCostCoin"))
            {
                return "0";
            }
            return PlayerPrefs.GetString("PlayerCostCoin");
        }
    }

    /// <summary>
    /// Sets the cost money num.
    /// </summary>
    /// <param name="value">Value.</param>
    public void SetCostCoinNum(int value)
    {
        PlayerPrefs.SetInt("CostCoinNum", value);
    }

    /// <summary>
    /// Gets the num of the cost money.
    /// </summary>
    /// <value>The num of the cost money.</value>
    public int CostCoinNum
    {
        get
        {
            if (!PlayerPrefs.HasKey("CostCoinNum"))
            {
                return 0;
            }
            return PlayerPrefs.GetInt("CostCoinNum");
        }
    }

    /// <summary>
    /// Sets the player award money.
    /// </summary>
    /// <param name="value">Value.</param>
    public void SetPlayerRewardCoin(string value)
    {
        PlayerPrefs.SetString("PlayerRewardCoin", value);
    }

    /// <summary>
    /// Gets the player award money.
    /// </summary>
    /// <value>The player award money.</value>
    public string PlayerRewardCoin
    {
        get
        {
            if (!PlayerPrefs.HasKey("PlayerRewardCoin"))
            {
                return "0";
            }
            return PlayerPrefs.GetString("PlayerRewardCoin");
        }
    }

    /// <summary>
    /// Sets the player cost cup.
    /// </summary>
    /// <param name="value">Value.</param>
    public void SetPlayerCostCup(int value)
    {
        PlayerPrefs.SetInt("PlayerCostCup", value);
    }

    public int PlayerCostCup
    {
        get
        {
            if (!PlayerPrefs.HasKey("PlayerCostCup"))
            {
                return 0;
            }
            return PlayerPrefs.GetInt("PlayerCostCup");
        }
    }

    /// <summary>
    /// Sets the new menu sate.
    /// </summary>
    /// <param name="value">Value.</param>
    public void SetNewMenuSate(int value)
    {
        // Only 1 reads back as true; any other stored value reads as false, while an unset key
        // reads as true.
        PlayerPrefs.SetInt("NEW_MENU", value);
    }

    /// <summary>
    /// Gets a value indicating whether this instance is new menu.
    /// </summary>
    /// <value><c>true</c> if this instance is new menu; otherwise, <c>false</c>.</value>
    public bool NewMenuSate
    {
        get
        {
            if (!PlayerPrefs.HasKey("NEW_MENU"))
            {
                return true;
            }
            return PlayerPrefs.GetInt("NEW_MENU") == 1 ? true : false;
        }
    }

    /// <summary>
    /// Sets the total round.
    /// </summary>
    /// <param name="value">Value.</param>
    public void SetTotalRound(int value)
    {
        totalRound = value;
    }

    /// <summary>
    /// Gets the total round.
    /// </summary>
    /// <value>The total round.</value>
    public int TotalRound
    {
        get
        {
            return totalRound;
        }
    }

    /// <summary>
    /// Sets the win round.
    /// </summary>
    /// <param name="value">Value.</param>
    public void SetWinRound(int value)
    {
        winRound = value;
    }

    /// <summary>
    /// Gets the win round.
    /// </summary>
    /// <value>The win round.</value>
    public int WinRound
    {
        get
        {
            return winRound;
        }
    }

    /// <summary>
    /// Sets the is shake.
    /// </summary>
    /// <param name="value">Value.</param>
    public void SetIsShake(int value)
    {
        // Same rule as the menu state: unset means on, and only 1 keeps it on once written.
        PlayerPrefs.SetInt("SHAKE", value);
    }

    /// <summary>
    /// Gets a value indicating whether this instance is shake.
    /// </summary>
    /// <value><c>true</c> if this instance is shake; otherwise, <c>false</c>.</value>
    public bool IsShake
    {
        get
        {
            if (!PlayerPrefs.HasKey("SHAKE"))
            {
                return true;
            }
            return PlayerPrefs.GetInt("SHAKE") == 1 ? true : false;
        }
    }

    #endregion

    //赢家名称
    private string winName = string.Empty;
    //输家名称
    private string loseName = string.Empty;

    /// <summary>
    /// Gets or sets the name of the win.
    /// </summary>
    /// <value>The name of the win.</value>
    public string WinName
    {
        get
        {
            return winName;
        }
        set
        {
            winName = value;
        }
    }

    /// <summary>
    /// Gets or sets the name of the lose.
    /// </summary>
    /// <value>The name of the lose.</value>
    public string LoseName
    {
        get
        {
            return loseName;
        }
        set
        {
            loseName = value;
        }
    }
}
