// Drives one game through the engine stand-in's host API, as the example host does: scenes,
// frames of simulated time, clicks, contacts. Used inside Isolated.Run scenarios only.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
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

    // Versus: the player ends up holding the disc; when the AI serves, its throw is caught.
    public static void HoldDisc()
    {
        GameManager gm = GameManager.instance;
        for (int i = 0; i < 300 && !gm.isPlayerCatchFrizbi; i++)
        {
            if (gm.isEnemyAttacking)
            {
                Wait(1.1f);
                EngineHost.Trigger(gm.Ball, gm.Player);
            }
            Wait(0.1f);
        }
        Assert.True(gm.isPlayerCatchFrizbi, "the player never got the disc");
    }

    public static void Throw()
    {
        EngineHost.MousePress(100, 100);
        Wait(0.1f);
        EngineHost.MouseRelease();
        // One rendered frame (1/60 s) reads the release, whether a physics step falls in it or not
        // (at 50 steps a second, one frame in six has none).
        EngineHost.Frame();
    }

    public static int Break(string tag, int count)
    {
        List<GameObject> blocks = EngineHost.AllObjects().Where(o => o.tag == tag && o.activeInHierarchy).Take(count).ToList();
        foreach (GameObject block in blocks)
        {
            EngineHost.Collide(GameManager.instance.Ball, block);
        }
        return blocks.Count;
    }

    public static void EnterLevel()
    {
        BootAndLogin();
        Click("Canvas/PVPMenu/levelBtn");
        Wait(1f);
    }

    public static List<GameObject> Tagged(string tag)
    {
        return EngineHost.AllObjects().Where(o => o.CompareTag(tag) && o.activeInHierarchy).ToList();
    }

    // Single player: a throw, then hits on the part's enemy blocks until all are broken (a stacked one falls first).
    public static void ClearPart()
    {
        Throw();
        List<GameObject> blocks = Tagged("EnemyCup");
        for (int round = 0; round < 3; round++)
        {
            blocks.ForEach(b => EngineHost.Collide(Obj("Frizby"), b));
            Wait(1f);
        }
        Wait(2f);
    }

    // Single player: the thrown disc runs, the enemy catches and throws it back, and it hits these player blocks.
    public static void EnemyHits(params string[] playerBlocks)
    {
        Wait(1f);
        EngineHost.Trigger(Obj("Frizby"), Tagged("Enemy")[0]);
        Wait(0.6f);
        foreach (string name in playerBlocks)
        {
            EngineHost.Collide(Obj("Frizby"), Tagged("PlayerCup").First(b => b.name == name));
        }
        Wait(2f);
    }

    public static void NoExceptions()
    {
        Assert.DoesNotContain(Log, l => l.StartsWith("EXCEPTION"));
    }

    // A throwaway server on a free 127.0.0.1 port (address "127.0.0.1:port"): request i gets answers[i], the last one repeats.
    public static HttpListener Serve(out string address, List<string> hits, params (int Status, string Body)[] answers)
    {
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        address = "127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        HttpListener listener = new HttpListener();
        listener.Prefixes.Add("http://" + address + "/");
        listener.Start();
        Task.Run(() =>
        {
            while (true)
            {
                HttpListenerContext c;
                try
                {
                    c = listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                (int status, string body) = answers[Math.Min(hits.Count, answers.Length - 1)];
                lock (hits)
                {
                    hits.Add(c.Request.Url.AbsolutePath);
                }
                byte[] bytes = Encoding.UTF8.GetBytes(body);
                c.Response.StatusCode = status;
                c.Response.OutputStream.Write(bytes, 0, bytes.Length);
                c.Response.Close();
            }
        });
        return listener;
    }
}
