// Stand-in for Unity's rendering, animation, particle and audio types (no engine here): they keep values and record what was played.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        internal Shader()
        {
        }

        /// <summary>
        /// Always true in this stub, whereas Unity reports whether the shader can run on the
        /// current graphics hardware.
        /// </summary>
        public bool isSupported { get { return true; } }

        /// <summary>
        /// Always gives null in this stub, whereas Unity returns the named shader when it exists.
        /// </summary>
        public static Shader Find(string name)
        {
            return null;
        }
    }

    public class Material : Object
    {
        private Shader m_Shader;
        private Color m_Color = Color.white;

        public Material(Shader shader)
        {
            m_Shader = shader;
        }

        /// <summary>
        /// Copies only the name, shader and color, whereas Unity's copy constructor copies every
        /// property of the source material.
        /// </summary>
        public Material(Material source)
        {
            if (source is null)
            {
                throw new ArgumentNullException("source");
            }
            name = source.name;
            m_Shader = source.m_Shader;
            m_Color = source.m_Color;
        }

        public Shader shader
        {
            get { return m_Shader; }
            set { m_Shader = value; }
        }

        public Color color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }

    }

    public class Texture : Object
    {
        internal int m_Width;
        internal int m_Height;

        public virtual int width { get { return m_Width; } }
        public virtual int height { get { return m_Height; } }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            m_Width = width;
            m_Height = height;
        }

        // Reads the size from a PNG or JPEG header; other data gives Unity's 8x8 placeholder.
        internal static Texture2D FromImageBytes(byte[] data)
        {
            int w = 8, h = 8;
            if (data != null && data.Length >= 24 && data[0] == 0x89 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
            {
                w = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
                h = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
            }
            else if (data != null && data.Length > 4 && data[0] == 0xFF && data[1] == 0xD8)
            {
                int i = 2;
                while (i + 9 < data.Length && data[i] == 0xFF)
                {
                    byte marker = data[i + 1];
                    int len = (data[i + 2] << 8) | data[i + 3];
                    if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                    {
                        h = (data[i + 5] << 8) | data[i + 6];
                        w = (data[i + 7] << 8) | data[i + 8];
                        break;
                    }
                    i += 2 + len;
                }
            }
            return new Texture2D(w, h);
        }
    }

    public class Sprite : Object
    {
        private Texture2D m_Texture;
        private Rect m_Rect;
        private Vector2 m_Pivot;

        internal Sprite()
        {
        }

        public Texture2D texture { get { return m_Texture; } }
        public Rect rect { get { return m_Rect; } }
        public Vector2 pivot { get { return m_Pivot; } }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            if (texture == null)
            {
                throw new NullReferenceException();
            }
            if (rect.x < 0f || rect.y < 0f || rect.xMax > texture.width || rect.yMax > texture.height)
            {
                throw new ArgumentException(string.Format("Could not create sprite ({0}, {1}, {2}, {3}) from a {4}x{5} texture.",
                    rect.x, rect.y, rect.width, rect.height, texture.width, texture.height));
            }
            Sprite s = new Sprite();
            s.m_Texture = texture;
            s.m_Rect = rect;
            s.m_Pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height);
            return s;
        }
    }

    public class Renderer : Component
    {
        private bool m_Enabled = true;
        private Material m_Shared;
        private Material m_Instance;
        private int m_InstanceOwnerId;

        public bool enabled
        {
            get { return m_Enabled; }
            set { m_Enabled = value; }
        }

        public Material sharedMaterial
        {
            get { return m_Shared; }
            set { m_Shared = value; }
        }

        public Material material
        {
            get
            {
                if (m_Shared == null)
                {
                    return null;
                }
                if (ReferenceEquals(m_Shared, m_Instance) && m_InstanceOwnerId == GetInstanceID())
                {
                    return m_Instance;
                }
                m_Instance = new Material(m_Shared);
                m_Instance.name = m_Shared.name + " (Instance)";
                m_InstanceOwnerId = GetInstanceID();
                m_Shared = m_Instance;
                return m_Instance;
            }
            set { m_Shared = value; }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
    }

    public class ParticleSystemRenderer : Renderer
    {
    }

    public class TextMesh : Component
    {
        private string m_Text = "";

        public string text
        {
            get { return m_Text; }
            set { m_Text = value; }
        }
    }

    public class Camera : Behaviour
    {
        public static Camera main
        {
            get
            {
                foreach (GameObject go in EngineHost.AllObjects())
                {
                    if (go.activeInHierarchy && go.CompareTag("MainCamera"))
                    {
                        Camera cam = go.GetComponent<Camera>();
                        if (cam != null && cam.enabled)
                        {
                            return cam;
                        }
                    }
                }
                return null;
            }
        }
    }

    public class Animator : Behaviour
    {
        private Dictionary<string, object> m_Params = new Dictionary<string, object>();
        private string m_LastPlayed;
        private float m_Speed = 1f;

        /// <summary>
        /// Records only the last state name passed to Play, whereas Unity actually plays that
        /// state.
        /// </summary>
        public string LastPlayed { get { return m_LastPlayed; } }

        public float speed
        {
            get { return m_Speed; }
            set { m_Speed = value; }
        }

        private T Get<T>(string key, T fallback)
        {
            object v;
            return m_Params.TryGetValue(key, out v) && v is T ? (T)v : fallback;
        }

        /// <summary>
        /// Accepts any parameter name with no controller behind it, whereas Unity logs a warning
        /// for a parameter that the controller does not define.
        /// </summary>
        public void SetBool(string name, bool value) { m_Params[name] = value; }
        public bool GetBool(string name) { return Get(name, false); }
        public void SetTrigger(string name) { m_Params[name] = true; }
        public void ResetTrigger(string name) { m_Params[name] = false; }
        public void SetInteger(string name, int value) { m_Params[name] = value; }
        public int GetInteger(string name) { return Get(name, 0); }
        public void SetFloat(string name, float value) { m_Params[name] = value; }
        public float GetFloat(string name) { return Get(name, 0f); }

        public void SetFloat(string name, float value, float dampTime, float deltaTime)
        {
            float current = GetFloat(name);
            m_Params[name] = dampTime <= 0f ? value : current + (value - current) * Mathf.Clamp01(deltaTime / dampTime);
        }

        /// <summary>
        /// Stores the weight as a parameter under a "#layer" key and drives no layer, whereas Unity
        /// sets the weight of that animator layer.
        /// </summary>
        public void SetLayerWeight(int layerIndex, float weight) { m_Params["#layer" + layerIndex] = weight; }

        public void Play(string stateName)
        {
            m_LastPlayed = stateName;
        }
    }

    public class ParticleSystem : Component
    {
        public struct MinMaxGradient
        {
            private Color m_Color;
            private Gradient m_Gradient;

            public MinMaxGradient(Color color)
            {
                m_Color = color;
                m_Gradient = null;
            }

            public MinMaxGradient(Gradient gradient)
            {
                m_Color = Color.white;
                m_Gradient = gradient;
            }

            public Color color { get { return m_Color; } set { m_Color = value; } }
            public Gradient gradient { get { return m_Gradient; } set { m_Gradient = value; } }

            public static implicit operator MinMaxGradient(Color color) { return new MinMaxGradient(color); }
            public static implicit operator MinMaxGradient(Gradient gradient) { return new MinMaxGradient(gradient); }
        }

        public struct ColorOverLifetimeModule
        {
            private readonly ParticleSystem m_System;

            internal ColorOverLifetimeModule(ParticleSystem system)
            {
                m_System = system;
            }

            public bool enabled
            {
                get { return m_System.m_ColorOverLifetimeEnabled; }
                set { m_System.m_ColorOverLifetimeEnabled = value; }
            }

            public MinMaxGradient color
            {
                get { return m_System.m_ColorOverLifetime; }
                set { m_System.m_ColorOverLifetime = value; }
            }
        }

        private bool m_ColorOverLifetimeEnabled;
        private MinMaxGradient m_ColorOverLifetime = new MinMaxGradient(Color.white);
        private bool m_Playing;
        private int m_PlayCount;

        public ColorOverLifetimeModule colorOverLifetime { get { return new ColorOverLifetimeModule(this); } }

        public bool isPlaying { get { return m_Playing; } }
        public int PlayCount { get { return m_PlayCount; } }

        /// <summary>
        /// Only sets the playing flag and counts the call, and emits no particles, whereas Unity
        /// starts emission.
        /// </summary>
        public void Play()
        {
            m_Playing = true;
            m_PlayCount++;
        }

        public void Stop()
        {
            m_Playing = false;
        }

        /// <summary>
        /// Empty in this stub, whereas Unity removes all live particles.
        /// </summary>
        public void Clear()
        {
        }
    }

    public class AudioClip : Object
    {
        /// <summary>
        /// Every clip is one second long unless this field is set, whereas Unity reports the real
        /// duration of the audio data.
        /// </summary>
        internal float m_Length = 1f;

        internal AudioClip()
        {
        }

        public float length { get { return m_Length; } }
    }

    public class AudioSource : Behaviour
    {
        private AudioClip m_Clip;
        private float m_Volume = 1f;
        private bool m_Loop;
        private bool m_Playing;
        private float m_StartedAt;
        private int m_PlayCount;
        private AudioClip m_LastClip;

        public AudioClip clip
        {
            get { return m_Clip; }
            set { m_Clip = value; }
        }

        public float volume
        {
            get { return m_Volume; }
            set { m_Volume = Mathf.Clamp01(value); }
        }

        public bool loop
        {
            get { return m_Loop; }
            set { m_Loop = value; }
        }

        public int PlayCount { get { return m_PlayCount; } }
        public AudioClip LastClip { get { return m_LastClip; } }

        /// <summary>
        /// Derived from the time elapsed since Play compared with the clip length, whereas Unity
        /// reports actual playback.
        /// </summary>
        public bool isPlaying
        {
            get
            {
                if (!m_Playing || m_Clip == null)
                {
                    return false;
                }
                return m_Loop || Time.unscaledTime - m_StartedAt < m_Clip.length;
            }
        }

        public void Play()
        {
            if (m_Clip == null)
            {
                return;
            }
            m_Playing = true;
            m_StartedAt = Time.unscaledTime;
            m_PlayCount++;
            m_LastClip = m_Clip;
        }

        public void Stop()
        {
            m_Playing = false;
        }

        public void PlayOneShot(AudioClip clip)
        {
            PlayOneShot(clip, 1f);
        }

        /// <summary>
        /// Ignores volumeScale, only counts the call and records the clip, and leaves isPlaying
        /// unchanged, whereas Unity plays the clip on this source.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip == null)
            {
                return;
            }
            m_PlayCount++;
            m_LastClip = clip;
        }

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position)
        {
            PlayClipAtPoint(clip, position, 1f);
        }

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume)
        {
            if (clip == null)
            {
                throw new NullReferenceException();
            }
            GameObject go = new GameObject("One shot audio");
            go.transform.position = position;
            AudioSource source = go.AddComponent<AudioSource>();
            source.clip = clip;
            source.volume = volume;
            source.Play();
            Object.Destroy(go, clip.length * (Time.timeScale < 0.01f ? 0.01f : Time.timeScale));
        }
    }
}
