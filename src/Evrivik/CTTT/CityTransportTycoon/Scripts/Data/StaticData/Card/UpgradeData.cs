/*
 * Serializable upgrade row per card rarity, holding the XP given and the number of cards to merge,
 * which GetRelativeAmountOfCardsToMerge returns.
 */
using System;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData.World.Entities;
using Evrivik.CTTT.CityTransportTycoon.Scripts.GeneratedEnums;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData.Card
{
    [Serializable]
    public class UpgradeData
    {
        public CardRarityEnum CardRarity;
        public int XpGiven;
        public int CardsToMerge;

        public int GetRelativeAmountOfCardsToMerge(EntityData entityData)
        {
            return CardsToMerge;
        }
    }
}
