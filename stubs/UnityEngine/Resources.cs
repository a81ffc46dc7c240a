// Stand-in for Unity's UnityEngine.Resources (no engine here): loads assets from EngineHost.ResourcesFolder by path without extension.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly string[] s_Extensions = { ".prefab", ".mat", ".csv", ".json", ".txt", ".bytes", ".wav", ".ogg", ".mp3", ".png", ".jpg" };
        private static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>();

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            string folder = EngineHost.ResourcesFolder;
            if (folder == null || path == null)
            {
                return null;
            }
            string basePath = Path.Combine(folder, path.Replace('\\', '/').Trim('/'));
            foreach (string ext in s_Extensions)
            {
                Object asset = LoadFile(basePath + ext, systemTypeInstance);
                if (!(asset is null))
                {
                    return asset;
                }
            }
            return null;
        }

        public static Object[] LoadAll(string path)
        {
            return LoadAll(path, typeof(Object));
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            return Array.ConvertAll(LoadAll(path, typeof(T)), o => (T)o);
        }

        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            List<Object> result = new List<Object>();
            string folder = EngineHost.ResourcesFolder;
            string dir = folder == null || path == null ? null : Path.Combine(folder, path.Replace('\\', '/').Trim('/'));
            if (dir == null || !Directory.Exists(dir))
            {
                return result.ToArray();
            }
            List<string> files = new List<string>(Directory.GetFiles(dir, "*", SearchOption.AllDirectories));
            files.Sort(StringComparer.Ordinal);
            foreach (string file in files)
            {
                if (Array.IndexOf(s_Extensions, Path.GetExtension(file).ToLowerInvariant()) >= 0)
                {
                    Object asset = LoadFile(file, systemTypeInstance);
                    if (!(asset is null))
                    {
                        result.Add(asset);
                    }
                }
            }
            return result.ToArray();
        }

        private static Object LoadFile(string file, Type type)
        {
            if (!File.Exists(file))
            {
                return null;
            }
            string ext = Path.GetExtension(file).ToLowerInvariant();
            bool sprite = type == typeof(Sprite) && (ext == ".png" || ext == ".jpg");
            string key = Path.GetFullPath(file) + (sprite ? "|sprite" : "");
            Object asset;
            if (!s_Cache.TryGetValue(key, out asset) || asset.m_Destroyed)
            {
                asset = Create(file, ext, sprite);
                if (asset is null)
                {
                    return null;
                }
                if (!(asset is GameObject))
                {
                    asset.name = Path.GetFileNameWithoutExtension(file);
                }
                s_Cache[key] = asset;
            }
            if (type.IsInstanceOfType(asset))
            {
                return asset;
            }
            GameObject go = asset as GameObject;
            if (!(go is null) && typeof(Component).IsAssignableFrom(type))
            {
                return go.GetComponent(type);
            }
            return null;
        }

        private static Object Create(string file, string ext, bool sprite)
        {
            switch (ext)
            {
                case ".prefab":
                    return PlainFormat.LoadPrefab(file);
                case ".mat":
                    // The file's contents are ignored, so this gives a white material with no
                    // shader, whereas Unity loads the saved shader and properties.
                    return new Material((Shader)null);
                case ".wav":
                case ".ogg":
                case ".mp3":
                    // The audio file is not read, so every clip gets the default one-second
                    // length, whereas Unity decodes the real clip.
                    return new AudioClip();
                case ".png":
                case ".jpg":
                    Texture2D tex = Texture2D.FromImageBytes(File.ReadAllBytes(file));
                    if (!sprite)
                    {
                        return tex;
                    }
                    tex.name = Path.GetFileNameWithoutExtension(file);
                    return Sprite.Create(tex, new Rect(0f, 0f, tex.width, tex.height), new Vector2(0.5f, 0.5f));
                default:
                    return new TextAsset(File.ReadAllBytes(file));
            }
        }

        internal static void ClearCache()
        {
            s_Cache.Clear();
        }
    }
}
