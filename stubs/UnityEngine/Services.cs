// Stand-in for Unity's engine services (no engine here): Time, Input, Screen, Application, Debug, PlayerPrefs, JsonUtility, yield instructions and attributes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class Time
    {
        internal static double s_Time;
        internal static double s_UnscaledTime;
        internal static double s_FixedTime;
        internal static double s_FixedAccum;
        internal static float s_DeltaTime;
        internal static float s_UnscaledDeltaTime;
        internal static float s_TimeScale = 1f;
        internal static float s_FixedDeltaTime = 0.02f;
        internal static int s_FrameCount;
        internal static bool s_InFixed;

        public static float deltaTime
        {
            get { return s_InFixed ? s_FixedDeltaTime : s_DeltaTime; }
        }

        public static float time
        {
            get { return (float)(s_InFixed ? s_FixedTime : s_Time); }
        }

        public static float unscaledTime
        {
            get { return (float)s_UnscaledTime; }
        }

        public static float timeScale
        {
            get { return s_TimeScale; }
            set { s_TimeScale = value < 0f || float.IsNaN(value) ? 0f : value; }
        }

        public static float fixedDeltaTime
        {
            get { return s_FixedDeltaTime; }
            set { s_FixedDeltaTime = value; }
        }

        internal static void BeginFrame(float dt)
        {
            s_FrameCount++;
            s_UnscaledDeltaTime = dt;
            s_UnscaledTime += dt;
            s_DeltaTime = dt * s_TimeScale;
            s_Time += s_DeltaTime;
        }

        internal static void Reset()
        {
            s_Time = s_UnscaledTime = s_FixedTime = s_FixedAccum = 0;
            s_DeltaTime = s_UnscaledDeltaTime = 0f;
            s_TimeScale = 1f;
            s_FixedDeltaTime = 0.02f;
            s_FrameCount = 0;
            s_InFixed = false;
        }
    }

    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
        Canceled
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        private static bool s_Held;
        private static bool s_PressEvent;
        private static bool s_ReleaseEvent;
        private static float s_X;
        private static float s_Y;
        private static bool s_Down;
        private static bool s_Up;
        private static bool s_FrameHeld;
        private static Vector3 s_FramePos;
        private static Vector3 s_PrevPos;
        private static Touch[] s_Touches = new Touch[0];

        /// <summary>
        /// Only button 0 is ever reported here, so buttons 1 and 2 always read as up, unlike Unity,
        /// which tracks the right and middle buttons too.
        /// </summary>
        public static bool GetMouseButton(int button)
        {
            return button == 0 && s_FrameHeld;
        }

        public static bool GetMouseButtonDown(int button)
        {
            return button == 0 && s_Down;
        }

        public static bool GetMouseButtonUp(int button)
        {
            return button == 0 && s_Up;
        }

        public static Vector3 mousePosition
        {
            get { return s_FramePos; }
        }

        public static int touchCount
        {
            get { return s_Touches.Length; }
        }

        public static Touch[] touches
        {
            get { return (Touch[])s_Touches.Clone(); }
        }

        public static Touch GetTouch(int index)
        {
            if (index < 0 || index >= s_Touches.Length)
            {
                throw new ArgumentException("Index out of bounds.");
            }
            return s_Touches[index];
        }

        internal static void Press(float x, float y)
        {
            s_X = x;
            s_Y = y;
            s_Held = true;
            s_PressEvent = true;
        }

        internal static void Drag(float x, float y)
        {
            s_X = x;
            s_Y = y;
        }

        internal static void Release()
        {
            if (s_Held)
            {
                s_Held = false;
                s_ReleaseEvent = true;
            }
        }

        internal static void BeginFrame()
        {
            s_Down = s_PressEvent;
            s_Up = s_ReleaseEvent;
            s_PressEvent = false;
            s_ReleaseEvent = false;
            s_FrameHeld = s_Held;
            s_PrevPos = s_FramePos;
            s_FramePos = new Vector3(s_X, s_Y, 0f);
            // The mouse press stands in for a single touch with finger 0, unlike Unity on a
            // desktop, where the mouse adds no touches. On release the array goes empty at once,
            // so a touch never shows TouchPhase.Ended, and no phase here is ever Canceled, unlike
            // Unity.
            if (!s_FrameHeld)
            {
                s_Touches = new Touch[0];
                return;
            }
            bool moved = s_FramePos.x != s_PrevPos.x || s_FramePos.y != s_PrevPos.y;
            TouchPhase phase = s_Down ? TouchPhase.Began : (moved ? TouchPhase.Moved : TouchPhase.Stationary);
            s_Touches = new[]
            {
                new Touch { fingerId = 0, position = new Vector2(s_X, s_Y), phase = phase }
            };
        }

        internal static void Reset()
        {
            s_Held = s_PressEvent = s_ReleaseEvent = s_Down = s_Up = s_FrameHeld = false;
            s_X = s_Y = 0f;
            s_FramePos = s_PrevPos = new Vector3(0f, 0f, 0f);
            s_Touches = new Touch[0];
        }
    }

    public static class Screen
    {
        /// <summary>
        /// A fixed 1080 by 1920 portrait size in this stub, with a safe area covering the whole
        /// screen, unlike Unity, which reports the real window or device size and insets.
        /// </summary>
        public static int width
        {
            get { return 1080; }
        }

        public static int height
        {
            get { return 1920; }
        }

        public static Rect safeArea
        {
            get { return new Rect(0f, 0f, 1080f, 1920f); }
        }
    }

    public static class SystemInfo
    {
        /// <summary>
        /// Both capabilities are fixed to true in this stub, whatever the hardware, unlike Unity,
        /// which queries the device.
        /// </summary>
        public static bool supportsImageEffects
        {
            get { return true; }
        }

        public static bool supportsRenderTextures
        {
            get { return true; }
        }
    }

    public static class Application
    {
        public static int targetFrameRate { get; set; } = -1;

        public static string streamingAssetsPath
        {
            get
            {
                string res = EngineHost.ResourcesFolder;
                string parent = res == null ? AppContext.BaseDirectory : Path.GetDirectoryName(Path.GetFullPath(res).TrimEnd('/', '\\'));
                return Path.Combine(parent, "StreamingAssets");
            }
        }

        public static void OpenURL(string url)
        {
            // Only writes a log line in this stub, unlike Unity, which opens the address in the
            // system browser or handler.
            EngineHost.Log?.Invoke("OpenURL " + url);
        }

        public static void Quit()
        {
            // Only writes a log line and the program keeps running in this stub, unlike Unity,
            // which shuts the player down.
            EngineHost.Log?.Invoke("Quit");
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            EngineHost.Log?.Invoke(message == null ? "Null" : message.ToString());
        }

        public static void LogWarning(object message)
        {
            EngineHost.Log?.Invoke("WARN: " + (message == null ? "Null" : message.ToString()));
        }

        public static void LogError(object message)
        {
            EngineHost.Log?.Invoke("ERROR: " + (message == null ? "Null" : message.ToString()));
        }

        /// <summary>
        /// The empty body draws nothing and ignores the duration and color, unlike Unity, which
        /// shows the line in the Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration)
        {
        }
    }

    // Kept in memory; with a file (EngineHost.PrefsFile), read from it at the start and written by Save, as the
    // device keeps them across starts.
    public static class PlayerPrefs
    {
        private static readonly Dictionary<string, object> s_Values = new Dictionary<string, object>();
        private static string s_File;

        private sealed class Saved
        {
            public Dictionary<string, int> ints = new Dictionary<string, int>();
            public Dictionary<string, float> floats = new Dictionary<string, float>();
            public Dictionary<string, string> strings = new Dictionary<string, string>();
        }

        internal static string File
        {
            get { return s_File; }
            set
            {
                s_File = value;
                s_Values.Clear();
                if (value != null && System.IO.File.Exists(value))
                {
                    Saved saved = JsonConvert.DeserializeObject<Saved>(System.IO.File.ReadAllText(value));
                    Put(saved.ints);
                    Put(saved.floats);
                    Put(saved.strings);
                }
            }
        }

        private static void Put<T>(Dictionary<string, T> values)
        {
            foreach (KeyValuePair<string, T> kv in values)
            {
                s_Values[kv.Key] = kv.Value;
            }
        }

        public static void Save()
        {
            if (s_File == null)
            {
                return;
            }
            Saved saved = new Saved();
            foreach (KeyValuePair<string, object> kv in s_Values)
            {
                if (kv.Value is int)
                {
                    saved.ints[kv.Key] = (int)kv.Value;
                }
                else if (kv.Value is float)
                {
                    saved.floats[kv.Key] = (float)kv.Value;
                }
                else
                {
                    saved.strings[kv.Key] = (string)kv.Value;
                }
            }
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(s_File)));
            System.IO.File.WriteAllText(s_File, JsonConvert.SerializeObject(saved, Formatting.Indented));
        }

        public static bool HasKey(string key)
        {
            return s_Values.ContainsKey(key);
        }

        public static void DeleteKey(string key)
        {
            s_Values.Remove(key);
        }

        public static void DeleteAll()
        {
            s_Values.Clear();
        }

        public static int GetInt(string key)
        {
            return GetInt(key, 0);
        }

        public static int GetInt(string key, int defaultValue)
        {
            object v;
            return s_Values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            s_Values[key] = value;
        }

        public static float GetFloat(string key)
        {
            return GetFloat(key, 0f);
        }

        public static float GetFloat(string key, float defaultValue)
        {
            object v;
            return s_Values.TryGetValue(key, out v) && v is float ? (float)v : defaultValue;
        }

        public static void SetFloat(string key, float value)
        {
            s_Values[key] = value;
        }

        public static string GetString(string key)
        {
            return GetString(key, "");
        }

        public static string GetString(string key, string defaultValue)
        {
            object v;
            return s_Values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            s_Values[key] = value ?? "";
        }
    }

    public static class JsonUtility
    {
        private sealed class FieldResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                List<MemberInfo> list = new List<MemberInfo>();
                for (Type t = objectType; t != null && t != typeof(object); t = t.BaseType)
                {
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (!f.IsDefined(typeof(NonSerializedAttribute), false) && !f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField), true)))
                        {
                            list.Add(f);
                        }
                    }
                }
                return list;
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty p = base.CreateProperty(member, memberSerialization);
                p.Readable = true;
                p.Writable = true;
                return p;
            }
        }

        private static readonly JsonSerializerSettings s_Settings = new JsonSerializerSettings
        {
            ContractResolver = new FieldResolver(),
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            MissingMemberHandling = MissingMemberHandling.Ignore,
            Culture = CultureInfo.InvariantCulture
        };

        public static T FromJson<T>(string json)
        {
            return (T)FromJson(json, typeof(T));
        }

        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json))
            {
                return null;
            }
            return JsonConvert.DeserializeObject(json, type, s_Settings);
        }
    }

    public class TextAsset : Object
    {
        private readonly byte[] m_Bytes;

        public TextAsset() : this("")
        {
        }

        public TextAsset(string text)
        {
            m_Bytes = new UTF8Encoding(false).GetBytes(text ?? "");
        }

        internal TextAsset(byte[] bytes)
        {
            m_Bytes = bytes ?? new byte[0];
        }

        public string text
        {
            get { return new UTF8Encoding(false).GetString(m_Bytes).TrimStart('\uFEFF'); }
        }

        public byte[] bytes
        {
            get { return (byte[])m_Bytes.Clone(); }
        }

        public override string ToString()
        {
            return text;
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour m_Owner;
        internal readonly IEnumerator m_Routine;
        internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal object m_Wait;
        internal int m_WaitFrame;
        internal double m_WaitUntil;
        internal bool m_Done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            m_Owner = owner;
            m_Routine = routine;
            m_Stack.Push(routine);
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;

        public WaitForSeconds(float seconds)
        {
            m_Seconds = seconds;
        }
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current
        {
            get { return null; }
        }

        public bool MoveNext()
        {
            return keepWaiting;
        }

        public virtual void Reset()
        {
        }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        private readonly Func<bool> m_Predicate;

        public WaitUntil(Func<bool> predicate)
        {
            m_Predicate = predicate;
        }

        public override bool keepWaiting
        {
            get { return !m_Predicate(); }
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        /// <summary>
        /// Always true in this stub, so a coroutine waiting on an operation never waits, unlike
        /// Unity, where isDone stays false until the load finishes.
        /// </summary>
        public virtual bool isDone
        {
            get { return true; }
        }

    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute
    {
        public readonly string header;

        public HeaderAttribute(string header)
        {
            this.header = header;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class TooltipAttribute : Attribute
    {
        public readonly string tooltip;

        public TooltipAttribute(string tooltip)
        {
            this.tooltip = tooltip;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute
    {
        public readonly float min;
        public readonly float max;

        public RangeAttribute(float min, float max)
        {
            this.min = min;
            this.max = max;
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;
        public Type m_Type1;
        public Type m_Type2;

        public RequireComponent(Type requiredComponent)
        {
            m_Type0 = requiredComponent;
        }

        public RequireComponent(Type requiredComponent, Type requiredComponent2)
        {
            m_Type0 = requiredComponent;
            m_Type1 = requiredComponent2;
        }

        public RequireComponent(Type requiredComponent, Type requiredComponent2, Type requiredComponent3)
        {
            m_Type0 = requiredComponent;
            m_Type1 = requiredComponent2;
            m_Type2 = requiredComponent3;
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute
    {
    }
}
