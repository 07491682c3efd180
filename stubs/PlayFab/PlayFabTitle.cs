// Stand-in for the PlayFab title's content (title data, catalog, stores, news, virtual currencies), read from the folder CTT_PLAYFAB_TITLE_PATH names.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using PlayFab.ClientModels;

namespace PlayFab
{
    /// <summary>
    /// Reads title content from local files anew on each call, where PlayFab's client API fetches
    /// it from the title on PlayFab's servers.
    /// </summary>
    internal static class PlayFabTitle
    {
        private const string FolderVariable = "CTT_PLAYFAB_TITLE_PATH";

        /// <summary>The setting, or by default the first src/Assets/Resources found up from the program's folder or the current folder.</summary>
        private static string Folder
        {
            get
            {
                string folder = Environment.GetEnvironmentVariable(FolderVariable);
                if (!string.IsNullOrEmpty(folder))
                {
                    return folder;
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
                throw new PlayFabException(PlayFabErrorCode.ServiceUnavailable, FolderVariable + " names no title folder");
            }
        }

        /// <summary>DefaultDatabase/&lt;key&gt;.* (the string inside a serialized asset) overlaid by PlayFab/TitleData/&lt;key&gt;.* (plain text).</summary>
        internal static Dictionary<string, string> GetTitleData(List<string> keys)
        {
            Dictionary<string, string> data = new Dictionary<string, string>();
            AddFiles(data, Path.Combine(Folder, "DefaultDatabase"));
            AddFiles(data, Path.Combine(Folder, "PlayFab", "TitleData"));
            if (keys == null || keys.Count == 0)
            {
                return data;
            }
            Dictionary<string, string> requested = new Dictionary<string, string>();
            foreach (string key in keys)
            {
                if (data.TryGetValue(key, out string value))
                {
                    requested[key] = value;
                }
            }
            return requested;
        }

        internal static List<CatalogItem> GetCatalog()
        {
            return ReadList<CatalogItem>("Catalog.json", "CustomData") ?? new List<CatalogItem>();
        }

        internal static List<StoreItem> GetStore(string storeId)
        {
            List<StoreItem> store = ReadList<StoreItem>(Path.Combine("Stores", storeId + ".json"), null);
            if (store == null)
            {
                throw new PlayFabException(PlayFabErrorCode.StoreNotFound, "No store " + storeId);
            }
            return store;
        }

        internal static List<TitleNewsItem> GetNews()
        {
            List<TitleNewsItem> news = ReadList<TitleNewsItem>("TitleNews.json", "Body") ?? new List<TitleNewsItem>();
            news.Sort((a, b) => b.Timestamp.CompareTo(a.Timestamp));
            return news;
        }

        /// <summary>The title's virtual currency codes with their initial deposits.</summary>
        internal static Dictionary<string, int> GetVirtualCurrencies()
        {
            string path = Path.Combine(Folder, "PlayFab", "VirtualCurrencies.json");
            return File.Exists(path)
                ? JsonConvert.DeserializeObject<Dictionary<string, int>>(File.ReadAllText(path))
                : new Dictionary<string, int>();
        }

        private static void AddFiles(Dictionary<string, string> data, string folder)
        {
            if (!Directory.Exists(folder))
            {
                return;
            }
            foreach (string file in Directory.GetFiles(folder))
            {
                data[Path.GetFileNameWithoutExtension(file)] = ReadString(File.ReadAllBytes(file));
            }
        }

        /// <summary>A serialized string asset (17-byte header, record type 6, id, string) gives its string; any other file its text.</summary>
        private static string ReadString(byte[] bytes)
        {
            if (bytes.Length > 22 && bytes[17] == 6)
            {
                using (BinaryReader reader = new BinaryReader(new MemoryStream(bytes)))
                {
                    reader.ReadBytes(18);
                    reader.ReadInt32();
                    return reader.ReadString();
                }
            }
            return Encoding.UTF8.GetString(bytes).TrimStart('\uFEFF');
        }

        /// <summary>Reads PlayFab/&lt;file&gt; as a JSON array; a JSON object or array in the text field is kept as its JSON text.</summary>
        private static List<T> ReadList<T>(string file, string textField)
        {
            string path = Path.Combine(Folder, "PlayFab", file);
            if (!File.Exists(path))
            {
                return null;
            }
            List<T> list = new List<T>();
            foreach (JObject item in JArray.Parse(File.ReadAllText(path)))
            {
                if (textField != null && item[textField] is JContainer json)
                {
                    item[textField] = json.ToString(Formatting.None);
                }
                list.Add(item.ToObject<T>());
            }
            return list;
        }
    }
}
