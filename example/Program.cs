// The start: plays the engine's and the touch screen's part, as a phone would, and no more.
using System;
using System.Globalization;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    /// <summary>
    /// Reads commands, one per line, from the file named by the first argument, or else from
    /// standard input, and echoes each with "&gt; " before running it. Blank lines and lines
    /// starting with # are skipped, and "quit" or the end of input stops the loop. A missing word
    /// or an unparsable number is reported as bad arguments, and any other exception by its type
    /// and message; in both cases the next line still runs.
    /// </summary>
    public static void Main(string[] args)
    {
        // What a phone and the game's server keep across starts: PlayerPrefs and the server's users.
        string data = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
        // An unset or empty GAME_DATA_DIR falls back to a stickman-disc folder under local
        // application data, so the prefs and the server's users persist between runs.
        if (string.IsNullOrEmpty(data))
        {
            data = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "stickman-disc");
        }
        EngineHost.PrefsFile = Path.Combine(data, "prefs.json");
        GameServer.Server server = null;
        // The loopback server is started only when UNITY_HOST_MAP is not already set. It takes a
        // free port, and its HostMap then sends the game's hosts to it. When a map is already set,
        // the mapped hosts are used and nothing is started here.
        if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("UNITY_HOST_MAP")))
        {
            server = GameServer.Server.Start(0, Path.Combine(data, "server-users.json"));
            Environment.SetEnvironmentVariable("UNITY_HOST_MAP", server.HostMap);
        }
        TextReader input = args.Length > 0 ? new StreamReader(args[0]) : Console.In;
        EngineHost.LoadScene("Init");
        // The Init scene gets one unit of run time, the same unit the wait command uses, before
        // the first command is read.
        EngineHost.Run(1f);
        string line;
        while ((line = input.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#"))
            {
                continue;
            }
            Console.WriteLine("> " + line);
            if (line == "quit")
            {
                break;
            }
            try
            {
                Command(line);
            }
            catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException)
            {
                Console.WriteLine("bad arguments: " + line);
            }
            catch (Exception e)
            {
                Console.WriteLine("EXCEPTION: " + e.GetType().Name + ": " + e.Message);
            }
        }
        // The engine quits before the server is disposed. The server is null when the host map
        // came from the environment, so Dispose is then skipped.
        EngineHost.Quit();
        server?.Dispose();
    }

    static void Command(string line)
    {
        // Splitting with a null separator splits on any whitespace, and rest is everything after
        // the command word. So click and show accept paths with spaces, while type takes its path
        // from the second word only: "type Canvas/Name  hello world" types "hello world" into
        // Canvas/Name. Too few words throws IndexOutOfRangeException, which Main reports as bad
        // arguments.
        string[] w = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        string rest = line.Substring(w[0].Length).Trim();
        switch (w[0])
        {
            case "wait":
                EngineHost.Run(Number(w[1]));
                return;
            case "click":
                if (Obj(rest) is GameObject button)
                {
                    Console.WriteLine(EngineHost.Click(button) ? "clicked " + rest : "click refused: " + rest + " (inactive, or no enabled Button)");
                }
                return;
            case "type":
                // The text is whatever follows the path word. An object that is not found prints
                // "no object", and a found one that refuses prints "type refused".
                if (Obj(w[1]) is GameObject field && !EngineHost.Type(field, rest.Substring(w[1].Length).Trim()))
                {
                    Console.WriteLine("type refused: " + w[1] + " (inactive, or no enabled InputField)");
                }
                return;
            case "press":
                EngineHost.MousePress(Number(w[1]), Number(w[2]));
                return;
            case "drag":
                EngineHost.MouseDrag(Number(w[1]), Number(w[2]));
                return;
            case "release":
                EngineHost.MouseRelease();
                return;
            case "hit":
            case "enter":
                // Both objects are looked up before the check, so each missing one is reported. A
                // path that is not found is tried again as a name among all objects.
                GameObject a = Obj(w[1], true), b = Obj(w[2], true);
                if (a != null && b != null)
                {
                    if (w[0] == "hit")
                    {
                        EngineHost.Collide(a, b);
                    }
                    else
                    {
                        EngineHost.Trigger(a, b);
                    }
                }
                return;
            case "event":
                // The last word is the animation event's name, and everything between the command
                // word and it is the object path: "event UI/LuckyBox onOpenAnimationStop" targets
                // UI/LuckyBox.
                string path = rest.Substring(0, rest.Length - w[w.Length - 1].Length).Trim();
                if (Obj(path) is GameObject target)
                {
                    EngineHost.AnimationEvent(target, w[w.Length - 1]);
                }
                return;
            case "show":
                if (Obj(rest) is GameObject shown)
                {
                    Console.WriteLine(rest + ": activeSelf=" + shown.activeSelf + " activeInHierarchy=" + shown.activeInHierarchy);
                    Texts(shown.transform, rest);
                }
                return;
            case "prefs":
                Console.WriteLine(rest + " = " + Prefs(rest));
                return;
        }
        Console.WriteLine("unknown command: " + w[0]);
    }

    static float Number(string s)
    {
        // The invariant culture makes "0.5" parse the same under any locale. Text that is not a
        // number throws FormatException, which Main reports as bad arguments.
        return float.Parse(s, CultureInfo.InvariantCulture);
    }

    // An object by path from the scene roots; with byName, also by name among all objects.
    static GameObject Obj(string path, bool byName = false)
    {
        GameObject go = EngineHost.Find(path);
        if (go == null && byName)
        {
            go = EngineHost.FindNamed(path);
        }
        // A missing object is reported here, so callers only need to skip their action on null.
        if (go == null)
        {
            Console.WriteLine("no object: " + path);
        }
        return go;
    }

    /// <summary>
    /// Walks the subtree depth first and prints the text of each Text component under its path. The
    /// path is built by joining child names with "/" onto the path the command gave.
    /// </summary>
    static void Texts(Transform t, string path)
    {
        Text text = t.GetComponent<Text>();
        if (text != null)
        {
            Console.WriteLine("  " + path + ": " + text.text);
        }
        for (int i = 0; i < t.childCount; i++)
        {
            Texts(t.GetChild(i), path + "/" + t.GetChild(i).name);
        }
    }

    /// <summary>
    /// PlayerPrefs keeps no type that can be queried, so the value is tried as a string, then as an
    /// int, then as a float. This relies on each getter giving its default when the stored value
    /// has another type. A key holding the int 3 gives no string, then 3, which prints as 3; a
    /// string prints in quotes, and a missing key prints none.
    /// </summary>
    static string Prefs(string key)
    {
        if (!PlayerPrefs.HasKey(key))
        {
            return "none";
        }
        string s = PlayerPrefs.GetString(key, null);
        if (s != null)
        {
            return "\"" + s + "\"";
        }
        // int.MinValue marks "not an int", so an int actually stored as int.MinValue falls through
        // to the float read.
        int i = PlayerPrefs.GetInt(key, int.MinValue);
        return i != int.MinValue ? i.ToString() : PlayerPrefs.GetFloat(key).ToString(CultureInfo.InvariantCulture);
    }
}
