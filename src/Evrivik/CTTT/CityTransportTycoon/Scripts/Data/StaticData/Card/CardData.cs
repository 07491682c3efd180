/*
 * Describes one card as a static data row read through TinyJSON, where [Include] lets private
 * fields be filled and [Exclude] keeps the lockable id out. The uid packs a base card number and a
 * level: uid / 100 gives the base and uid % 100 gives the level. Entity data, vehicle data, level
 * caps and unlock state are looked up on demand from GameDatabase and ContentAvailabilityManager.
 * Sprites load from Resources under Sprites/Cards/.
 */
using System;
using Evrivik.Core.ContentAvailabilityManager;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData.Vehicles;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData.World.Entities;
using Evrivik.CTTT.CityTransportTycoon.Scripts.GeneratedEnums;
using TinyJSON;
using UnityEngine;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData.Card
{
    [Serializable]
    public class CardData : BaseData, ILockableContent
    {
        /// <summary>
        /// Example: uid 1203 gives BaseUid 12 and LevelUid 3. Levels must stay below 100, since a
        /// level of 100 would carry into the base number.
        /// </summary>
        public const int LEVELS_PER_BASE_UID = 100;
        private const string CARD_SPRITES_PATH = "Sprites/Cards/";

        [Include] private int entityID;
        [Include] private CardTypeEnum cardType;
        [Include] private CardRarityEnum cardRarity;
        [Include] private CardCategoryEnum cardCategory;
        [Include] private CardFilterEnum cardFilter;
        [Include] private IdentifierIconEnum identifierIcon;
        [Include] private string nameLocKey;
        [Include] private string graphic;
        [Include] private int placingCost;
        [Include] private int upgradeCost;
        [Include] private CurrencyTypeEnum upgradeCurrency;
        [Include] private int weight;

        [Include] public bool isLive;
        [Include] public int contentUnlockCondition { get; set; }
        [Include] public int unlockValue { get; set; }

        /// <summary>
        /// Gives ILockableContent the uid as text, for example "1203".
        /// </summary>
        [Exclude] string ILockableContent.Id => uid.ToString();

        public CardTypeEnum CardType => cardType;
        public CardRarityEnum CardRarity => cardRarity;
        public CardCategoryEnum CardCategory => cardCategory;
        public CardFilterEnum CardFilter => cardFilter;
        public IdentifierIconEnum IdentifierIcon => identifierIcon;
        public string Name => nameLocKey;
        public int PlacingCost => placingCost;
        public int UpgradeCost => upgradeCost;
        public CurrencyTypeEnum UpgradeCurrency => upgradeCurrency;
        public int Weight => weight;
        public int BaseUid => uid / LEVELS_PER_BASE_UID;
        public int LevelUid => uid % LEVELS_PER_BASE_UID;

        /// <summary>
        /// Looked up again on every read, with cardType passed alongside entityID.
        /// </summary>
        public EntityData EntityData => GameDatabase.Instance.GetEntityDataByUID(cardType, entityID);

        /// <summary>
        /// Only vehicle cards resolve vehicle data; every other card type yields null.
        /// </summary>
        public TransportVehicleData TransportVehicleData =>
            cardType == CardTypeEnum.Vehicle ? GameDatabase.Instance.GetTransportVehicleDataByUID(entityID) : null;

        public bool UidHasLevel()
        {
            // Both parts must be positive. Uid 1201 passes, while uid 1200 (level 0) and uid 45
            // (base 0) fail.
            return BaseUid > 0 && LevelUid > 0;
        }

        public bool IsMaxLevel()
        {
            // A level at or above the rarity's maximum counts as max level.
            return LevelUid >= GameDatabase.Instance.GetMaxLevelByCardRarity(cardRarity);
        }

        public bool IsUnlocked()
        {
            return ContentAvailabilityManager.Instance.IsContentAvailable(this);
        }

        public bool IsDisplayedInLists()
        {
            // Only live level-1 rows are listed, for example uid 1201 but not 1202, so each base
            // number appears once.
            return isLive && LevelUid == 1;
        }

        public Sprite GetGraphic()
        {
            return Resources.Load<Sprite>(CARD_SPRITES_PATH + graphic);
        }

        public Sprite GetCardBg(string spritePrefix)
        {
            // The rarity name is appended to the prefix, so prefix "Bg" with Rare loads
            // Sprites/Cards/BgRare.
            return Resources.Load<Sprite>(CARD_SPRITES_PATH + spritePrefix + cardRarity);
        }
    }
}
