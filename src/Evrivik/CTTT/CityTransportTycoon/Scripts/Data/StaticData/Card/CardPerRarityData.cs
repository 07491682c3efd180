/*
 * Serializable pair giving the highest card level allowed for one rarity.
 */
using System;
using Evrivik.CTTT.CityTransportTycoon.Scripts.GeneratedEnums;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData.Card
{
    [Serializable]
    public class CardPerRarityData
    {
        public CardRarityEnum CardRarity;
        public int MaxLevel;
    }
}
