// Stand-in for UnityEngine.PlayerPrefs: a key/value store kept in a JSON file under Application.persistentDataPath.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Reads the JSON file on first use, and again whenever the data path changes, then keeps every
    /// change in memory until Save writes it back.
    /// </summary>
    public static class PlayerPrefs
    {
        private static Dictionary<string, JToken> values;
        private static string loadedPath;

        private static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); }
        }

        private static Dictionary<string, JToken> Values
        {
            get
            {
                string path = FilePath;
                if (values == null || loadedPath != path)
                {
                    loadedPath = path;
                    values = File.Exists(path)
                        ? JsonConvert.DeserializeObject<Dictionary<string, JToken>>(File.ReadAllText(path))
                        : new Dictionary<string, JToken>();
                }
                return values;
            }
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return Values.TryGetValue(key, out JToken value) && value.Type == JTokenType.Integer ? value.Value<int>() : defaultValue;
        }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            return Values.TryGetValue(key, out JToken value) && value.Type == JTokenType.Float ? value.Value<float>() : defaultValue;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return Values.TryGetValue(key, out JToken value) && value.Type == JTokenType.String ? value.Value<string>() : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Set(key, new JValue(value));
        }

        public static void SetFloat(string key, float value)
        {
            Set(key, new JValue((double)value));
        }

        public static void SetString(string key, string value)
        {
            Set(key, new JValue(value));
        }

        public static bool HasKey(string key)
        {
            return Values.ContainsKey(key);
        }

        public static void DeleteAll()
        {
            Values.Clear();
        }

        /// <summary>
        /// The file is written only when this is called; Unity also writes preferences to disk when
        /// the application quits, which this stub never does.
        /// </summary>
        public static void Save()
        {
            if (values != null)
            {
                File.WriteAllText(loadedPath, JsonConvert.SerializeObject(values, Formatting.Indented));
            }
        }

        private static void Set(string key, JToken value)
        {
            Values[key] = value;
        }
    }
}
