/*
 * Game-side player level. It takes its level table from GameDatabase and its starting XP from a
 * save component that loads from PlayFab. XP gains are reported back as the XP virtual currency.
 * Initialize must run after that component has loaded, because initialXp is only filled then.
 */
using Evrivik.Core.ContentAvailabilityManager;
using Evrivik.Core.Player;
using Evrivik.Core.SaveSystem;
using Evrivik.Core.Singleton;
using Evrivik.Core.Social.Playfab;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData.Card;
using System.Collections.Generic;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.PlayerModule
{
    public class CityPlayerLevel : PlayerLevel, ISerializedModule<BaseSaveComponent>
    {
        private CityPlayerLevelSaveComponent saveComponent;

        public CityPlayerLevel()
        {
            saveComponent = new CityPlayerLevelSaveComponent();
        }
        public PlayerLevelSaveData SaveData => currentLevelSaveData;
        BaseSaveComponent ISerializedModule<BaseSaveComponent>.SaveComponent => saveComponent;
        public void Initialize()
        {
            currentLevelSaveData = saveComponent.SaveData as PlayerLevelSaveData;
            List<PlayerLevelData> playerLevelData = BaseSingleton<GameDatabase>.Instance.PlayerLevelData;
            base.Initialize(playerLevelData);

            // Passing false applies the server's stored XP locally without sending it back to
            // PlayFab, so it is not added there twice.
            AddXp(saveComponent.initialXp, false);
        }
        public void Dispose()
        {
            saveComponent.Dispose();
        }
        public bool IsCardUnlocked(CardData card)
        {
            return BaseSingleton<ContentAvailabilityManager>.Instance.IsContentAvailable(card);
        }
        public override void Save()
        {
            SaveSystem.Save(Scripts.Enums.SaveType.Player);
        }
        public override void AddXp(int amount, bool fireXPEvent = true)
        {
            base.AddXp(amount, fireXPEvent);
            // Only reported gains reach PlayFab, with no success or failure callbacks; the local
            // base update has already happened above.
            if (fireXPEvent)
            {
                Scripts.Enums.CurrencyType currencyType = Scripts.Enums.CurrencyType.XP;
                BaseSingleton<PlayfabManager>.Instance.AddCurrency(currencyType, amount, null, null);
            }
        }
    }
}
