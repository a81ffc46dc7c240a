/*
 * Static pass-through for lucky boxes. Gaining and counting boxes go to the UserInfo singleton,
 * opening a box marks it opened before a new ball is drawn from BallManager, and eligibility
 * combines ball, box and level data.
 */
using UnityEngine;

public class LuckyBoxManager
{
    /// <summary>
    /// 获得新的幸运宝箱
    /// </summary>
    public static void gainNewLuckyBox()
    {
        UserInfo.getInstance().gainNewLuckyBox();
    }

    /// <summary>
    /// 打开幸运宝箱
    /// </summary>
    /// <returns></returns>
    public static Ball openLuckyBox()
    {
        // Marking comes before the draw, so the opened mark is recorded before BallManager is
        // asked for a ball.
        markOpenLuckyBox();
        return BallManager.withDrawNewBall();
    }

    /// <summary>
    /// 是否可以获得新的幸运宝箱
    /// </summary>
    /// <param name="levelId"></param>
    /// <returns></returns>
    public static bool isGainNewLuckyBox(int levelId)
    {
        // All four conditions must hold: locked balls remain, fewer than three boxes are unopened,
        // unopened boxes are fewer than locked balls, and the level allows lucky boxes. For
        // example, 2 locked balls with 2 unopened boxes gives false.
        return BallManager.lockedBalls().Count > 0 &&
                unOpenLuckyBoxNum() < 3 &&
                unOpenLuckyBoxNum() < BallManager.lockedBalls().Count
                 && LevelManager.getLevelInfo(levelId).luckybox;
    }

    /// <summary>
    /// 未开启的幸运宝箱
    /// </summary>
    /// <returns></returns>
    public static int unOpenLuckyBoxNum()
    {
        return UserInfo.getInstance().unOpenLuckyBoxNum();
    }

    /// <summary>
    /// 标记幸运宝箱开启
    /// </summary>
    private static void markOpenLuckyBox()
    {
        UserInfo.getInstance().markOpenLuckyBox();
    }
}
