/*
 * Loads the player's XP from the PlayFab inventory rather than from a file. LoadFromService
 * requests the inventory, and the success handler stores the XP virtual currency in initialXp for
 * CityPlayerLevel.Initialize to read, then signals load completion.
 */
using Evrivik.Core.SaveSystem;
using Evrivik.Core.Singleton;
using Evrivik.Core.Social.Playfab;
using PlayFab.ClientModels;
using System;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Enums;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.PlayerModule
{
    public class CityPlayerLevelSaveComponent : BaseSaveComponent
    {
        public int initialXp;

        public override string SaveFileName => throw new NotImplementedException();
        public override IComparable SaveType => Enums.SaveType.Player;
        public override LoadType LoadType => LoadType.Service;
        protected override Type SaveFileType => typeof(PlayerLevelSaveData);

        public override bool LoadFromJSON(string jsonString)
        {
            throw new NotImplementedException();
        }

        public override void LoadFromService(Action callback)
        {
            base.LoadFromService(callback);
            BaseSingleton<PlayfabManager>.Instance.GetUserInventory(OnGetInventorySuccess, OnServiceLoadFailure);
        }
        private void OnGetInventorySuccess(GetUserInventoryResult result)
        {
            SaveData = new PlayerLevelSaveData();
            // If the XP key is missing, TryGetValue leaves initialXp at 0 and only an error is
            // logged. The load still completes, so Initialize then adds 0 XP.
            bool playerLevelGetCompleted = result.VirtualCurrency.TryGetValue(CurrencyType.XP.ToString(), out initialXp);
            if (!playerLevelGetCompleted)
            {
                Evrivik.Core.Debugging.DebugTools.LogError("Could not get XP from inventory!");
            }
            InvokeLoadComplete();
        }
    }
}
