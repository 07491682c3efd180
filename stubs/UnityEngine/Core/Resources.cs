// Stand-in for UnityEngine.Resources: reads the game's Resources folder (setting CTT_RESOURCES_PATH).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly string[] textExtensions = { ".txt", ".json", ".bytes", ".csv", ".xml", ".html", ".htm", ".yaml", ".fnt" };
        private static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

        /// <summary>Setting CTT_RESOURCES_PATH; default: the first src/Assets/Resources found up from the program's folder or the current folder.</summary>
        internal static string RootPath
        {
            get
            {
                string setting = Environment.GetEnvironmentVariable("CTT_RESOURCES_PATH");
                if (!string.IsNullOrEmpty(setting))
                {
                    return setting;
                }
                foreach (string start in new[] { AppContext.BaseDirectory, Directory.GetCurrentDirectory() })
                {
                    for (DirectoryInfo dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
                    {
                        string candidate = Path.Combine(dir.FullName, "src", "Assets", "Resources");
                        if (Directory.Exists(candidate))
                        {
                            return candidate;
                        }
                    }
                }
                return null;
            }
        }

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static T Load<T>(string path) where T : Object
        {
            return (T)Load(path, typeof(T));
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            Type type = systemTypeInstance;
            string name = path.Substring(path.LastIndexOf('/') + 1);
            string json = FindFile(path, ".json");
            if (type == typeof(Object))
            {
                // Untyped Load returns only a JSON prefab or a text asset here, so a path holding
                // any other kind of asset gives null, unlike Unity, which returns whatever asset
                // is stored there.
                return json != null && IsPrefab(json) ? LoadPrefab(path, json) : Load(path, typeof(TextAsset));
            }
            if (typeof(TextAsset).IsAssignableFrom(type))
            {
                string file = textExtensions.Select(ext => FindFile(path, ext)).FirstOrDefault(f => f != null);
                return file == null ? null : new TextAsset(File.ReadAllBytes(file)) { name = name };
            }
            if (typeof(ScriptableObject).IsAssignableFrom(type))
            {
                return json == null ? null : Cached(path + "|" + type.FullName, () => Serializer.LoadScriptableObject(type, JObject.Parse(File.ReadAllText(json)), name));
            }
            if (type == typeof(GameObject))
            {
                return json == null ? null : LoadPrefab(path, json);
            }
            if (typeof(Component).IsAssignableFrom(type))
            {
                if (json != null)
                {
                    return LoadPrefab(path, json).GetComponent(type);
                }
                // With no JSON file Unity would return null; here only an abstract type does, and
                // any other component type comes back on a cached blank GameObject asset.
                if (type.IsAbstract)
                {
                    return null;
                }
                GameObject asset = (GameObject)Cached(path, () => new GameObject(name, true));
                Component component = asset.GetComponent(type);
                if (component == null)
                {
                    component = Engine.AddComponent(asset, type, true);
                }
                return component;
            }
            // Other types get a cached blank asset even when no file exists, where Unity gives
            // null; a Texture2D that has a JSON file takes its width and height from it.
            return Cached(path + "|" + type.FullName, () =>
            {
                Object blank = Serializer.CreateBlankAsset(type, name);
                if (blank is Texture2D texture && json != null)
                {
                    JObject size = JObject.Parse(File.ReadAllText(json));
                    texture.Resize((int)size["width"], (int)size["height"]);
                }
                return blank;
            });
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            return LoadAll(path, typeof(T)).Cast<T>().ToArray();
        }

        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            string root = RootPath;
            string folder = root == null ? null : Path.Combine(root, path);
            if (folder == null || !Directory.Exists(folder))
            {
                return new Object[0];
            }
            return Directory.GetFiles(folder, "*", SearchOption.AllDirectories)
                .Where(f => !f.EndsWith(".meta"))
                .Select(f => Path.GetRelativePath(root, Path.ChangeExtension(f, null)).Replace('\\', '/'))
                .Distinct()
                .OrderBy(p => p, StringComparer.Ordinal)
                .Select(p => Load(p, systemTypeInstance))
                .Where(o => o != null)
                .ToArray();
        }

        public static void UnloadAsset(Object assetToUnload)
        {
            // Only the cache entries go, so the next Load builds a new object; Unity instead
            // unloads the asset's data and rejects GameObjects and components.
            foreach (string key in cache.Where(pair => pair.Value == assetToUnload).Select(pair => pair.Key).ToArray())
            {
                cache.Remove(key);
            }
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            // Unlike Unity, nothing is freed: the operation is returned already complete.
            AsyncOperation operation = new AsyncOperation();
            operation.Complete();
            return operation;
        }

        private static Object Cached(string key, Func<Object> create)
        {
            if (!cache.TryGetValue(key, out Object asset) || asset == null)
            {
                asset = create();
                cache[key] = asset;
            }
            return asset;
        }

        private static GameObject LoadPrefab(string path, string json)
        {
            return (GameObject)Cached(path, () => Serializer.BuildPrefab(JObject.Parse(File.ReadAllText(json)), path.Substring(path.LastIndexOf('/') + 1)));
        }

        private static bool IsPrefab(string json)
        {
            JToken token = JToken.Parse(File.ReadAllText(json));
            return token is JObject o && (o["components"] != null || o["children"] != null);
        }

        /// <summary>Finds the file of an asset path, ignoring case as Unity does.</summary>
        private static string FindFile(string path, string extension)
        {
            string root = RootPath;
            if (root == null)
            {
                return null;
            }
            string exact = Path.Combine(root, path + extension);
            if (File.Exists(exact))
            {
                return exact;
            }
            string current = root;
            string[] parts = (path + extension).Split('/');
            for (int i = 0; i < parts.Length && current != null; i++)
            {
                bool last = i == parts.Length - 1;
                if (!Directory.Exists(current))
                {
                    return null;
                }
                IEnumerable<string> entries = last ? Directory.GetFiles(current) : Directory.GetDirectories(current);
                current = entries.FirstOrDefault(e => string.Equals(Path.GetFileName(e), parts[i], StringComparison.OrdinalIgnoreCase));
            }
            return current;
        }
    }
}
