// Stand-in for the Unity editor/player host (no engine here): the API a console host or test uses to drive the engine.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static partial class EngineHost
    {
        private static string s_ScenesFolder;
        private static string s_ResourcesFolder;
        private static Action<string> s_Log = Console.WriteLine;

        public static string ScenesFolder
        {
            get { return s_ScenesFolder ?? (s_ScenesFolder = FindFolder("UNITY_SCENES", Path.Combine("example", "Scenes"))); }
            set { s_ScenesFolder = value; }
        }

        public static string ResourcesFolder
        {
            get { return s_ResourcesFolder ?? (s_ResourcesFolder = FindFolder("UNITY_RESOURCES", Path.Combine("src", "Resources"))); }
            set { s_ResourcesFolder = value; }
        }

        public static Action<string> Log
        {
            get { return s_Log; }
            set { s_Log = value; }
        }

        private static string FindFolder(string variable, string relative)
        {
            string env = Environment.GetEnvironmentVariable(variable);
            if (!string.IsNullOrEmpty(env))
            {
                return env;
            }
            foreach (string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
            {
                for (DirectoryInfo dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
                {
                    string candidate = Path.Combine(dir.FullName, relative);
                    if (Directory.Exists(candidate))
                    {
                        return candidate;
                    }
                }
            }
            return null;
        }

        // The file PlayerPrefs are read from now and saved to by PlayerPrefs.Save and Quit; null keeps them in memory only.
        public static string PrefsFile
        {
            get { return PlayerPrefs.File; }
            set { PlayerPrefs.File = value; }
        }

        // The app quits: every active object gets OnApplicationQuit, then PlayerPrefs are saved.
        public static void Quit()
        {
            foreach (GameObject go in Runtime.AllSceneObjects())
            {
                if (go.activeInHierarchy)
                {
                    go.SendMessage("OnApplicationQuit");
                }
            }
            PlayerPrefs.Save();
        }

        public static void Reset()
        {
            Runtime.Reset();
            PlayerPrefs.DeleteAll();
            Resources.ClearCache();
            Input.Reset();
            Time.Reset();
        }

        public static void LoadScene(string name)
        {
            // The scene is loaded at once, before this returns. Unity's SceneManager.LoadScene
            // finishes loading only in the next frame.
            Runtime.s_PendingScene = null;
            Runtime.LoadSceneNow(name);
        }

        public static void Frame(float dt = 1f / 60)
        {
            Runtime.Frame(dt);
        }

        public static void Run(float seconds, float dt = 1f / 60)
        {
            if (dt <= 0f)
            {
                return;
            }
            // Unlike a Unity player, whose frame times come from the clock, every frame here is dt
            // long except the last, which is shortened so the total lands on seconds. For example,
            // seconds 0.04 with dt 1/60 gives two frames of 1/60 and one of about 0.0067.
            double elapsed = 0;
            while (elapsed < seconds - 1e-6)
            {
                float step = (float)Math.Min(dt, seconds - elapsed);
                Runtime.Frame(step);
                elapsed += step;
            }
        }

        public static void MousePress(float x, float y)
        {
            Input.Press(x, y);
        }

        public static void MouseDrag(float x, float y)
        {
            Input.Drag(x, y);
        }

        public static void MouseRelease()
        {
            Input.Release();
        }

        public static GameObject Find(string path)
        {
            return path == null ? null : Runtime.FindPath(Runtime.RootTransforms(), path.TrimStart('/'), false, true)?.gameObject;
        }

        // The object of that name among all scene objects, in scene order; "name[n]" takes the n-th, from 0.
        public static GameObject FindNamed(string name)
        {
            Runtime.SplitIndex(ref name, out int nth);
            foreach (GameObject go in Runtime.AllSceneObjects())
            {
                if (go.name == name && nth-- <= 0)
                {
                    return go;
                }
            }
            return null;
        }

        public static IEnumerable<GameObject> AllObjects()
        {
            return Runtime.AllSceneObjects();
        }

        public static void AnimationEvent(GameObject go, string method)
        {
            if (!Object.IsNull(go))
            {
                go.SendMessage(method);
            }
        }
    }
}
