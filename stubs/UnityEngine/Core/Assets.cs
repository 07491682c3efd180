// Stand-in for Unity's asset classes: TextAsset holds its file; art assets are blank placeholders.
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
            // Out-of-range coordinates are always clamped to the edge. Unity clamps or repeats by
            // the texture's wrap mode, and Repeat is the default.
            return pixels[Mathf.Clamp(y, 0, height - 1) * width + Mathf.Clamp(x, 0, width - 1)];
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }

        public Rect rect { get; private set; }

        public Vector2 pivot { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { texture = texture, rect = rect, pivot = pivot, name = texture == null ? "" : texture.name };
        }

        internal static Sprite Blank(string name)
        {
            Texture2D texture = new Texture2D(1, 1) { name = name };
            return new Sprite { texture = texture, rect = new Rect(0f, 0f, 1f, 1f), pivot = new Vector2(0.5f, 0.5f), name = name };
        }
    }

    public class Shader : Object
    {
        public static Shader Find(string name)
        {
            // A new shader is returned for any name. Unity's Shader.Find gives null when no shader
            // has that name.
            return new Shader { name = name };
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

        public Texture mainTexture
        {
            get { return GetTexture("_MainTex"); }
            set { SetTexture("_MainTex", value); }
        }

        public void SetColor(string name, Color value)
        {
            properties[name] = value;
        }

        public void SetFloat(string name, float value)
        {
            properties[name] = value;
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

    public class AudioClip : Object
    {
        /// <summary>
        /// Every clip reports one second unless set internally. Unity reports the real length of
        /// the audio.
        /// </summary>
        public float length { get; internal set; } = 1f;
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
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixerGroup : Object
    {
        public AudioMixer audioMixer { get; internal set; }
    }

    /// <summary>A mixer holding its exposed parameters and creating a group for each name asked for.</summary>
    public class AudioMixer : Object
    {
        private readonly Dictionary<string, float> parameters = new Dictionary<string, float>();
        private readonly Dictionary<string, AudioMixerGroup> groups = new Dictionary<string, AudioMixerGroup>();

        public bool SetFloat(string name, float value)
        {
            // The value is stored, and true is returned, for any name. Unity returns false for a
            // parameter the mixer does not expose.
            parameters[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value)
        {
            return parameters.TryGetValue(name, out value);
        }

        public AudioMixerGroup[] FindMatchingGroups(string subPath)
        {
            string key = string.IsNullOrEmpty(subPath) ? "Master" : subPath;
            // A group is made for any path not seen before, so exactly one group always comes
            // back. Unity returns only existing matching groups, possibly none.
            if (!groups.TryGetValue(key, out AudioMixerGroup group))
            {
                group = new AudioMixerGroup { name = key, audioMixer = this };
                groups[key] = group;
            }
            return new[] { group };
        }
    }
}
