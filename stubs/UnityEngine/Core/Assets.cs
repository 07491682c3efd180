// Stand-in for Unity's asset classes: TextAsset holds its file; art assets are blank placeholders.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        private readonly byte[] data;

        public TextAsset() : this("")
        {
        }

        public TextAsset(string text)
        {
            data = Encoding.UTF8.GetBytes(text);
        }

        internal TextAsset(byte[] bytes)
        {
            data = bytes;
        }

        public string text
        {
            get
            {
                bool bom = data.Length >= 3 && data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF;
                return bom ? Encoding.UTF8.GetString(data, 3, data.Length - 3) : Encoding.UTF8.GetString(data);
            }
        }

        public byte[] bytes
        {
            get { return data; }
        }

        public override string ToString()
        {
            return text;
        }
    }

    public class Texture : Object
    {
        public virtual int width { get; set; } = 1;

        public virtual int height { get; set; } = 1;
    }

    /// <summary>A texture of plain pixels, white unless set.</summary>
    public class Texture2D : Texture
    {
        private Color[] pixels;

        public Texture2D(int width, int height)
        {
            Resize(width, height);
        }

        public override int width { get; set; }

        public override int height { get; set; }

        internal void Resize(int width, int height)
        {
            this.width = width;
            this.height = height;
            pixels = Enumerable.Repeat(Color.white, width * height).ToArray();
        }

        public Color GetPixel(int x, int y)
        {
            return pixels[Mathf.Clamp(y, 0, height - 1) * width + Mathf.Clamp(x, 0, width - 1)];
        }

        public Color[] GetPixels()
        {
            return (Color[])pixels.Clone();
        }

        public Color32[] GetPixels32()
        {
            return pixels.Select(c => (Color32)c).ToArray();
        }

        public void SetPixel(int x, int y, Color color)
        {
            if (x >= 0 && y >= 0 && x < width && y < height)
            {
                pixels[y * width + x] = color;
            }
        }

        public void SetPixels(Color[] colors)
        {
            Array.Copy(colors, pixels, Math.Min(colors.Length, pixels.Length));
        }

        public void Apply()
        {
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }

        public Rect rect { get; private set; }

        public Vector2 pivot { get; private set; }

        public Bounds bounds
        {
            get { return new Bounds(Vector3.zero, new Vector3(rect.width, rect.height, 0f)); }
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { texture = texture, rect = rect, pivot = pivot, name = texture == null ? "" : texture.name };
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            return Create(texture, rect, pivot);
        }

        internal static Sprite Blank(string name)
        {
            Texture2D texture = new Texture2D(1, 1) { name = name };
            return new Sprite { texture = texture, rect = new Rect(0f, 0f, 1f, 1f), pivot = new Vector2(0.5f, 0.5f), name = name };
        }
    }

    public class Shader : Object
    {
        private static readonly List<string> propertyNames = new List<string>();

        public static Shader Find(string name)
        {
            return new Shader { name = name };
        }

        public static int PropertyToID(string name)
        {
            int index = propertyNames.IndexOf(name);
            if (index < 0)
            {
                propertyNames.Add(name);
                index = propertyNames.Count - 1;
            }
            return index;
        }

        internal static string NameOf(int id)
        {
            return propertyNames[id];
        }
    }

    /// <summary>A material holding the property values set on it.</summary>
    public class Material : Object
    {
        private readonly Dictionary<string, object> properties = new Dictionary<string, object>();

        public Material(Shader shader)
        {
            this.shader = shader;
        }

        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            properties = new Dictionary<string, object>(source.properties);
        }

        internal Material()
        {
        }

        public Shader shader { get; set; }

        public int renderQueue { get; set; } = -1;

        public Color color
        {
            get { return GetColor("_Color"); }
            set { SetColor("_Color", value); }
        }

        public Texture mainTexture
        {
            get { return GetTexture("_MainTex"); }
            set { SetTexture("_MainTex", value); }
        }

        public bool HasProperty(string name)
        {
            return properties.ContainsKey(name);
        }

        public void SetColor(string name, Color value)
        {
            properties[name] = value;
        }

        public void SetColor(int nameID, Color value)
        {
            SetColor(Shader.NameOf(nameID), value);
        }

        public Color GetColor(string name)
        {
            return properties.TryGetValue(name, out object value) ? (Color)value : Color.white;
        }

        public void SetFloat(string name, float value)
        {
            properties[name] = value;
        }

        public void SetFloat(int nameID, float value)
        {
            SetFloat(Shader.NameOf(nameID), value);
        }

        public float GetFloat(string name)
        {
            return properties.TryGetValue(name, out object value) ? (float)value : 0f;
        }

        public void SetInt(string name, int value)
        {
            SetFloat(name, value);
        }

        public int GetInt(string name)
        {
            return (int)GetFloat(name);
        }

        public void SetTexture(string name, Texture value)
        {
            properties[name] = value;
        }

        public Texture GetTexture(string name)
        {
            return properties.TryGetValue(name, out object value) ? (Texture)value : null;
        }
    }

    public class Font : Object
    {
    }

    public class AudioClip : Object
    {
        public float length { get; internal set; } = 1f;

        public int samples
        {
            get { return (int)(length * frequency); }
        }

        public int frequency
        {
            get { return 44100; }
        }

        public int channels
        {
            get { return 2; }
        }
    }

    public class Mesh : Object
    {
        public Vector3[] vertices { get; set; } = new Vector3[0];

        public int[] triangles { get; set; } = new int[0];

        public int vertexCount => vertices.Length;
    }

    public class Motion : Object
    {
    }

    public class AnimationClip : Motion
    {
        public float length { get; set; } = 1f;

        public bool legacy { get; set; }
    }

    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips { get; set; } = new AnimationClip[0];
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixerGroup : Object
    {
        public AudioMixer audioMixer { get; internal set; }
    }

    public class AudioMixerSnapshot : Object
    {
        public AudioMixer audioMixer { get; internal set; }

        public void TransitionTo(float timeToReach)
        {
        }
    }

    /// <summary>A mixer holding its exposed parameters and creating a group for each name asked for.</summary>
    public class AudioMixer : Object
    {
        private readonly Dictionary<string, float> parameters = new Dictionary<string, float>();
        private readonly Dictionary<string, AudioMixerGroup> groups = new Dictionary<string, AudioMixerGroup>();

        public AudioMixerGroup outputAudioMixerGroup { get; set; }

        public bool SetFloat(string name, float value)
        {
            parameters[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value)
        {
            return parameters.TryGetValue(name, out value);
        }

        public bool ClearFloat(string name)
        {
            return parameters.Remove(name);
        }

        public AudioMixerGroup[] FindMatchingGroups(string subPath)
        {
            string key = string.IsNullOrEmpty(subPath) ? "Master" : subPath;
            if (!groups.TryGetValue(key, out AudioMixerGroup group))
            {
                group = new AudioMixerGroup { name = key, audioMixer = this };
                groups[key] = group;
            }
            return new[] { group };
        }

        public AudioMixerSnapshot FindSnapshot(string name)
        {
            return new AudioMixerSnapshot { name = name, audioMixer = this };
        }
    }
}
