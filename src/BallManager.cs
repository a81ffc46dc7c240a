using System.Collections.Generic;
using UnityEngine;
using Common;

/// <summary>
/// Ball skins. Each ball is the prefab Resources/Prefab/&lt;ballName&gt;; every getter returns a
/// new instance, named "&lt;ballName&gt;(Clone)", which the caller parents or destroys.
/// </summary>
public class BallManager
{
    //当前使用的球
    public static GameObject getCurrBallGameObject()
    {
        return getBallGameObject(new Ball(UserInfo.getInstance().getCurrBallId()));
    }

    public static GameObject getBallGameObject(Ball ball)
    {
        return getBallGameObjectByName(ball.ballName);
    }

    /// <summary>
    /// Also used for "Movements", the disc at full power. An unknown name throws, as
    /// ResourcesManager.getPrefab does.
    /// </summary>
    public static GameObject getBallGameObjectByName(string name)
    {
        return GameObject.Instantiate<GameObject>(ResourcesManager.getPrefab(name));
    }

    //已拥有的球
    public static List<Ball> myBalls()
    {
        List<Ball> balls = new List<Ball>();
        foreach (int id in UserInfo.getInstance().getAllMyBallIds())
        {
            balls.Add(new Ball(id));
        }
        return balls;
    }

    //未拥有的球，按Ball.allBallIds的顺序
    public static List<Ball> lockedBalls()
    {
        List<int> myBallIds = UserInfo.getInstance().getAllMyBallIds();
        List<Ball> balls = new List<Ball>();
        foreach (int id in Ball.allBallIds)
        {
            if (!myBallIds.Contains(id))
            {
                balls.Add(new Ball(id));
            }
        }
        return balls;
    }

    /// <summary>
    /// 抽取一个新球: a random locked ball. It is not granted here; the lucky box panel grants it
    /// when it shows the gift. With every ball owned, any ball is drawn, so the result is never
    /// null.
    /// </summary>
    public static Ball withDrawNewBall()
    {
        List<Ball> balls = lockedBalls();
        if (balls.Count == 0)
        {
            return new Ball(Ball.allBallIds[Random.Range(0, Ball.allBallIds.Count)]);
        }
        return balls[Random.Range(0, balls.Count)];
    }
}
