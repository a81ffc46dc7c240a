// Drives one game through the engine stand-in's host API, as the example host does: scenes,
// frames of simulated time, clicks, contacts. Used inside Isolated.Run scenarios only.
using System.Collections.Generic;
using System.Linq;
using NetEarnSDK;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public static class Play
{
    public static readonly List<string> Log = new List<string>();

    public static void Boot()
    {
        EngineHost.Log = Log.Add;
        EngineHost.LoadScene("Init");
        EngineHost.Run(1f);
        Assert.NotNull(GameManager.instance);
    }

    public static void BootAndLogin()
    {
        Boot();
        Click("Canvas/ui_loginview(Clone)/btn_login");
        Wait(1f);
        Assert.True(UserInfoMgr.Instance.isLogin);
    }

    public static GameObject Obj(string path)
    {
        GameObject go = EngineHost.Find(path);
        Assert.True(go != null, "no object " + path);
        return go;
    }

    public static void Click(string path)
    {
        Assert.True(EngineHost.Click(Obj(path)), "click refused: " + path);
    }

    public static string Text(string path)
    {
        return Obj(path).GetComponent<Text>().text;
    }

    public static bool Active(string path)
    {
        GameObject go = EngineHost.Find(path);
        return go != null && go.activeInHierarchy;
    }

    public static void Wait(float seconds)
    {
        EngineHost.Run(seconds);
    }

    public static int Count(string logPart)
    {
        return Log.Count(l => l.Contains(logPart));
    }

    public static void NoExceptions()
    {
        Assert.DoesNotContain(Log, l => l.StartsWith("EXCEPTION"));
    }
}
