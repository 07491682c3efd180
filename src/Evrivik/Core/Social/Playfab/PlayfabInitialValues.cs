using System.Collections.Generic;
using PlayFab.ClientModels;

namespace Evrivik.Core.Social.Playfab
{
    /// <summary>
    /// The player's inventory, virtual currencies and user data as the login answered them.
    /// </summary>
    public class PlayfabInitialValues
    {
        public PlayfabInitialValues(LoginResult result)
        {
            GetPlayerCombinedInfoResultPayload payload = result.InfoResultPayload ?? new GetPlayerCombinedInfoResultPayload();
            Inventory = payload.UserInventory ?? new List<ItemInstance>();
            VirtualCurrency = payload.UserVirtualCurrency ?? new Dictionary<string, int>();
            UserData = payload.UserData ?? new Dictionary<string, UserDataRecord>();
        }

        public List<ItemInstance> Inventory { get; private set; }

        public Dictionary<string, int> VirtualCurrency { get; private set; }

        public Dictionary<string, UserDataRecord> UserData { get; private set; }
    }
}
