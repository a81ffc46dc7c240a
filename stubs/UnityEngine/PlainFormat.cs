// Stand-in for Unity's scene and prefab serialization (no engine here): reads the plain one-line-an-object text format.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
    internal static class PlainFormat
    {
        private const BindingFlags AllDeclared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        private static readonly Dictionary<string, Type> s_Types = new Dictionary<string, Type>();
        private static int s_AssemblyCount;

        private sealed class Assignment
        {
            public GameObject Target;
            public string Left;
            public string Value;
            public int Line;
        }

        /// <summary>
        /// The scene file is read and its objects built within this call, whereas Unity's
        /// SceneManager.LoadScene finishes loading a scene only in the next frame.
        /// </summary>
        internal static void LoadScene(string name)
        {
            string folder = EngineHost.ScenesFolder;
            string file = folder == null ? null : Path.Combine(folder, name + ".scene");
            if (file == null || !File.Exists(file))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded: no file " + (file ?? name + ".scene"));
                return;
            }
            List<GameObject> objects = Build(file);
            foreach (GameObject go in objects)
            {
                if (go.m_Transform.m_Parent is null)
                {
                    Runtime.MakeLive(go);
                }
            }
            foreach (GameObject go in objects)
            {
                if (!go.m_Destroyed && go.ActiveLive)
                {
                    Runtime.WakeObject(go);
                }
            }
        }

        internal static GameObject LoadPrefab(string file)
        {
            List<GameObject> objects = Build(file);
            return objects.Count == 0 ? null : objects[0];
        }

        private static List<GameObject> Build(string file)
        {
            List<GameObject> objects = new List<GameObject>();
            Dictionary<string, GameObject> byPath = new Dictionary<string, GameObject>();
            List<Assignment> assignments = new List<Assignment>();
            string where = Path.GetFileName(file);
            string[] lines = File.ReadAllLines(file, Encoding.UTF8);
            for (int n = 0; n < lines.Length; n++)
            {
                string line = lines[n].Trim().TrimStart('\uFEFF');
                if (line.Length == 0 || line.StartsWith("#"))
                {
                    continue;
                }
                List<string> items = Split(line, '|');
                string path = items[0].Trim('/');
                int slash = path.LastIndexOf('/');
                Transform parent = null;
                if (slash >= 0)
                {
                    GameObject p;
                    if (!byPath.TryGetValue(path.Substring(0, slash), out p))
                    {
                        Debug.LogError(where + ":" + (n + 1) + ": parent of '" + path + "' is not defined above it");
                        continue;
                    }
                    parent = p.m_Transform;
                }
                GameObject go = new GameObject(path.Substring(slash + 1), typeof(Transform), false);
                if (!(parent is null))
                {
                    go.m_Transform.m_Parent = parent;
                    parent.m_Children.Add(go.m_Transform);
                }
                if (!byPath.ContainsKey(path))
                {
                    byPath[path] = go;
                }
                objects.Add(go);
                for (int i = 1; i < items.Count; i++)
                {
                    string item = items[i];
                    if (item.Length == 0)
                    {
                        continue;
                    }
                    try
                    {
                        if (item == "inactive")
                        {
                            go.m_ActiveSelf = false;
                        }
                        else if (item.StartsWith("tag="))
                        {
                            go.m_Tag = Unquote(item.Substring(4).Trim());
                        }
                        else if (item.StartsWith("layer="))
                        {
                            go.m_Layer = int.Parse(item.Substring(6).Trim(), CultureInfo.InvariantCulture);
                        }
                        else if (item.IndexOf('=') > 0)
                        {
                            int eq = item.IndexOf('=');
                            assignments.Add(new Assignment { Target = go, Left = item.Substring(0, eq).Trim(), Value = item.Substring(eq + 1).Trim(), Line = n + 1 });
                        }
                        else
                        {
                            Type type = ResolveType(item);
                            if (type == null || !typeof(Component).IsAssignableFrom(type))
                            {
                                Debug.LogError(where + ":" + (n + 1) + ": unknown component type '" + item + "'");
                                continue;
                            }
                            go.AddComponent(type);
                        }
                    }
                    catch (Exception e)
                    {
                        Debug.LogError(where + ":" + (n + 1) + ": cannot read '" + item + "': " + e.Message);
                    }
                }
            }
            foreach (Assignment a in assignments)
            {
                try
                {
                    Assign(a, byPath);
                }
                catch (Exception e)
                {
                    Debug.LogError(where + ":" + a.Line + ": cannot set " + a.Left + "=" + a.Value + ": " + e.Message);
                }
            }
            return objects;
        }

        private static void Assign(Assignment a, Dictionary<string, GameObject> byPath)
        {
            int dot = a.Left.LastIndexOf('.');
            if (dot <= 0)
            {
                throw new FormatException("expected Type.member");
            }
            Type type = ResolveType(a.Left.Substring(0, dot));
            string member = a.Left.Substring(dot + 1);
            Component target = type == null ? null : a.Target.GetComponent(type);
            if (target is null)
            {
                throw new MissingMemberException("no component " + a.Left.Substring(0, dot) + " on " + a.Target.m_Name);
            }
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(member, AllDeclared);
                if (f != null)
                {
                    f.SetValue(target, Parse(a.Value, f.FieldType, byPath));
                    return;
                }
                PropertyInfo p = t.GetProperty(member, AllDeclared);
                if (p != null && p.CanWrite)
                {
                    if (!AddPersistentCall(p.GetValue(target), a.Value, byPath))
                    {
                        p.SetValue(target, Parse(a.Value, p.PropertyType, byPath));
                    }
                    return;
                }
            }
            throw new MissingMemberException("no member " + member + " on " + target.GetType().Name);
        }

        // An event property (a Button's onClick) takes a persistent call, as the inspector stores it: "path:Type.Method(argument)", where
        // Type is GameObject or a component on the object at path, and the argument is one literal or none.
        private static bool AddPersistentCall(object member, string value, Dictionary<string, GameObject> byPath)
        {
            Events.UnityEventBase unityEvent = member as Events.UnityEventBase;
            if (unityEvent == null)
            {
                return false;
            }
            int colon = value.IndexOf(':');
            int open = value.IndexOf('(', colon + 1);
            int dot = value.LastIndexOf('.', open < 0 ? value.Length - 1 : open);
            GameObject go;
            if (colon <= 0 || open < 0 || dot < colon || !value.EndsWith(")") || !byPath.TryGetValue(value.Substring(0, colon).Trim('/'), out go))
            {
                throw new FormatException("expected path:Type.Method(argument) with a path defined in this file");
            }
            string typeName = value.Substring(colon + 1, dot - colon - 1);
            string method = value.Substring(dot + 1, open - dot - 1);
            string argument = value.Substring(open + 1, value.Length - open - 2).Trim();
            Object target = typeName == "GameObject" ? (Object)go : go.GetComponent(ResolveType(typeName));
            if (target is null)
            {
                throw new MissingMemberException("no " + typeName + " on " + go.m_Name);
            }
            int count = argument.Length == 0 ? 0 : 1;
            MethodInfo m = Array.Find(target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public), x => x.Name == method && x.GetParameters().Length == count);
            if (m == null)
            {
                throw new MissingMethodException(typeName, method);
            }
            object[] args = count == 0 ? null : new[] { Parse(argument, m.GetParameters()[0].ParameterType, byPath) };
            unityEvent.AddPersistentCall(target, () => m.Invoke(target, args));
            return true;
        }

        private static object Parse(string value, Type type, Dictionary<string, GameObject> byPath)
        {
            if (value == "null" && !type.IsValueType)
            {
                return null;
            }
            if (value.StartsWith("\""))
            {
                return Unquote(value);
            }
            if (type == typeof(string))
            {
                return value;
            }
            if (type == typeof(bool))
            {
                return bool.Parse(value);
            }
            if (type.IsEnum)
            {
                return Enum.Parse(type, value, true);
            }
            if (type.IsPrimitive)
            {
                return Convert.ChangeType(double.Parse(value, CultureInfo.InvariantCulture), type, CultureInfo.InvariantCulture);
            }
            if (type == typeof(Vector3) || type == typeof(Vector2) || type == typeof(Color) || type == typeof(Quaternion))
            {
                List<string> parts = Split(value, ',');
                float[] f = new float[4];
                for (int i = 0; i < parts.Count && i < 4; i++)
                {
                    f[i] = float.Parse(parts[i], CultureInfo.InvariantCulture);
                }
                if (type == typeof(Vector3))
                {
                    return new Vector3(f[0], f[1], f[2]);
                }
                if (type == typeof(Vector2))
                {
                    return new Vector2(f[0], f[1]);
                }
                if (type == typeof(Color))
                {
                    return new Color(f[0], f[1], f[2], parts.Count > 3 ? f[3] : 1f);
                }
                return new Quaternion(f[0], f[1], f[2], f[3]);
            }
            if (typeof(Object).IsAssignableFrom(type))
            {
                GameObject go;
                if (!byPath.TryGetValue(value.Trim('/'), out go))
                {
                    throw new KeyNotFoundException("no object at path '" + value + "'");
                }
                if (type.IsAssignableFrom(typeof(GameObject)))
                {
                    return go;
                }
                Component c = go.GetComponent(type);
                if (c is null)
                {
                    throw new MissingMemberException("'" + value + "' has no " + type.Name);
                }
                return c;
            }
            Type element = type.IsArray ? type.GetElementType()
                : type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) ? type.GetGenericArguments()[0] : null;
            if (element != null)
            {
                List<string> parts = Split(value, ',');
                IList list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(element));
                foreach (string part in parts)
                {
                    list.Add(Parse(part, element, byPath));
                }
                if (!type.IsArray)
                {
                    return list;
                }
                Array array = Array.CreateInstance(element, list.Count);
                list.CopyTo(array, 0);
                return array;
            }
            throw new FormatException("cannot read a " + type.Name + " from '" + value + "'");
        }

        private static List<string> Split(string line, char separator)
        {
            List<string> items = new List<string>();
            StringBuilder current = new StringBuilder();
            bool quoted = false;
            for (int i = 0; i < line.Length; i++)
            {
                char ch = line[i];
                if (ch == '\\' && quoted && i + 1 < line.Length)
                {
                    current.Append(ch).Append(line[++i]);
                    continue;
                }
                if (ch == '"')
                {
                    quoted = !quoted;
                }
                if (ch == separator && !quoted)
                {
                    items.Add(current.ToString().Trim());
                    current.Clear();
                    continue;
                }
                current.Append(ch);
            }
            items.Add(current.ToString().Trim());
            return items;
        }

        private static string Unquote(string value)
        {
            if (value.Length < 2 || value[0] != '"' || value[value.Length - 1] != '"')
            {
                return value;
            }
            StringBuilder sb = new StringBuilder();
            for (int i = 1; i < value.Length - 1; i++)
            {
                char ch = value[i];
                if (ch == '\\' && i + 1 < value.Length - 1)
                {
                    ch = value[++i];
                    ch = ch == 'n' ? '\n' : ch == 't' ? '\t' : ch;
                }
                sb.Append(ch);
            }
            return sb.ToString();
        }

        internal static Type ResolveType(string name)
        {
            Assembly[] assemblies = Runtime.EngineAssemblies();
            Type cached;
            if (s_Types.TryGetValue(name, out cached) && (cached != null || assemblies.Length == s_AssemblyCount))
            {
                return cached;
            }
            if (s_AssemblyCount == 0)
            {
                try
                {
                    Assembly.Load("Game");
                }
                catch (Exception)
                {
                }
                assemblies = Runtime.EngineAssemblies();
            }
            s_AssemblyCount = assemblies.Length;
            Type best = null;
            int bestScore = 0;
            foreach (Assembly asm in assemblies)
            {
                Type[] types;
                try
                {
                    types = asm.GetTypes();
                }
                catch (ReflectionTypeLoadException e)
                {
                    types = e.Types;
                }
                catch (Exception)
                {
                    continue;
                }
                foreach (Type t in types)
                {
                    if (t == null || (t.Name != name && t.FullName != name))
                    {
                        continue;
                    }
                    int score = (typeof(Component).IsAssignableFrom(t) ? 4 : 0) + (t.FullName == name ? 2 : 1);
                    if (score > bestScore)
                    {
                        best = t;
                        bestScore = score;
                    }
                }
            }
            s_Types[name] = best;
            return best;
        }
    }
}
