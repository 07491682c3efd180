// Stand-in for PlayFab's player accounts: one JSON file per player (currencies, inventory, user data) under Application.persistentDataPath/PlayFab.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using PlayFab.ClientModels;
using UnityEngine;

namespace PlayFab
{
    internal class PlayFabException : Exception
    {
        internal PlayFabException(PlayFabErrorCode code, string message) : base(message)
        {
            // HttpCode is always 400 here, whatever the code, while the service's HTTP status
            // varies with the error.
            Error = new PlayFabError { HttpCode = 400, Error = code, ErrorMessage = message };
        }

        internal PlayFabError Error { get; private set; }
    }

    internal class PlayFabPlayer
    {
        public string PlayFabId;
        public Dictionary<string, int> VirtualCurrency = new Dictionary<string, int>();
        public List<ItemInstance> Inventory = new List<ItemInstance>();
        /// <summary>
        /// Only values are kept; the permission and last-updated time the service stores with each
        /// user data record are not.
        /// </summary>
        public Dictionary<string, string> Data = new Dictionary<string, string>();

        private static string currentPlayFabId;

        private static string Folder
        {
            get { return Path.Combine(Application.persistentDataPath, "PlayFab"); }
        }

        /// <summary>Login ids ("Android:&lt;device id&gt;", ...) to the PlayFabId they are linked to.</summary>
        private static Dictionary<string, string> Links
        {
            get
            {
                string path = Path.Combine(Folder, "Links.json");
                return File.Exists(path)
                    ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(path))
                    : new Dictionary<string, string>();
            }
            set
            {
                Directory.CreateDirectory(Folder);
                File.WriteAllText(Path.Combine(Folder, "Links.json"), JsonConvert.SerializeObject(value, Formatting.Indented));
            }
        }

        /// <summary>
        /// Only inventory, currency and user data of InfoRequestParameters are filled in; the
        /// service also returns the other requested parts, such as account info and title data.
        /// </summary>
        internal static LoginResult Login(string loginKind, string id, bool? createAccount, GetPlayerCombinedInfoRequestParams info)
        {
            if (string.IsNullOrEmpty(id))
            {
                throw new PlayFabException(PlayFabErrorCode.InvalidParams, "No " + loginKind + " id to log in with");
            }
            string loginId = loginKind + ":" + id;
            Dictionary<string, string> links = Links;
            bool newlyCreated = !links.ContainsKey(loginId);
            if (newlyCreated)
            {
                if (createAccount != true)
                {
                    throw new PlayFabException(PlayFabErrorCode.AccountNotFound, "No account for " + loginId);
                }
                PlayFabPlayer created = new PlayFabPlayer { PlayFabId = Guid.NewGuid().ToString("N").Substring(0, 16).ToUpperInvariant() };
                created.VirtualCurrency = PlayFabTitle.GetVirtualCurrencies();
                created.Save();
                links[loginId] = created.PlayFabId;
                Links = links;
            }
            currentPlayFabId = links[loginId];
            PlayFabPlayer player = Load(currentPlayFabId);
            return new LoginResult
            {
                PlayFabId = player.PlayFabId,
                NewlyCreated = newlyCreated,
                InfoResultPayload = info == null ? null : new GetPlayerCombinedInfoResultPayload
                {
                    UserInventory = info.GetUserInventory ? player.Inventory : null,
                    UserVirtualCurrency = info.GetUserVirtualCurrency ? player.VirtualCurrency : null,
                    UserData = info.GetUserData ? player.GetData(null) : null
                }
            };
        }

        internal static void Unlink(string loginKind)
        {
            Dictionary<string, string> links = Links;
            List<string> linked = new List<string>();
            foreach (KeyValuePair<string, string> link in links)
            {
                if (link.Key.StartsWith(loginKind + ":") && link.Value == Current.PlayFabId)
                {
                    linked.Add(link.Key);
                }
            }
            if (linked.Count == 0)
            {
                throw new PlayFabException(PlayFabErrorCode.AccountNotLinked, "No " + loginKind + " id is linked to this account");
            }
            linked.ForEach(key => links.Remove(key));
            Links = links;
        }

        /// <summary>The logged-in player, read from its file.</summary>
        internal static PlayFabPlayer Current
        {
            get
            {
                CheckLoggedIn();
                return Load(currentPlayFabId);
            }
        }

        internal static void CheckLoggedIn()
        {
            if (currentPlayFabId == null)
            {
                throw new PlayFabException(PlayFabErrorCode.NotAuthenticated, "Not logged in");
            }
        }

        internal static PlayFabPlayer Load(string playFabId)
        {
            string path = Path.Combine(Folder, playFabId + ".json");
            if (!File.Exists(path))
            {
                throw new PlayFabException(PlayFabErrorCode.AccountNotFound, "No account " + playFabId);
            }
            return JsonConvert.DeserializeObject<PlayFabPlayer>(File.ReadAllText(path));
        }

        internal void Save()
        {
            Directory.CreateDirectory(Folder);
            File.WriteAllText(Path.Combine(Folder, PlayFabId + ".json"), JsonConvert.SerializeObject(this, Formatting.Indented));
        }

        internal Dictionary<string, UserDataRecord> GetData(List<string> keys)
        {
            Dictionary<string, UserDataRecord> data = new Dictionary<string, UserDataRecord>();
            foreach (KeyValuePair<string, string> entry in Data)
            {
                if (keys == null || keys.Count == 0 || keys.Contains(entry.Key))
                {
                    data[entry.Key] = new UserDataRecord { Value = entry.Value };
                }
            }
            return data;
        }

        internal ModifyUserVirtualCurrencyResult ChangeCurrency(string code, int change)
        {
            if (code == null || !VirtualCurrency.ContainsKey(code))
            {
                throw new PlayFabException(PlayFabErrorCode.InvalidVirtualCurrency, "No virtual currency " + code);
            }
            VirtualCurrency[code] += change;
            Save();
            return new ModifyUserVirtualCurrencyResult { VirtualCurrency = code, BalanceChange = change, Balance = VirtualCurrency[code] };
        }
    }
}
