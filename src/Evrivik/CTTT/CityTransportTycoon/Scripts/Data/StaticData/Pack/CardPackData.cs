/*
 * Holds the design data for one card pack: price and currency, forced counts by category with
 * their multipliers, filler weights, exclusion flags and display strings. Its fields are plain
 * public fields with no [Include] attributes, and packs sort by uid.
 */
using System;
using TinyJSON;
using Evrivik.CTTT.CityTransportTycoon.Scripts.GeneratedEnums;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData.Pack
{
    [Serializable]
    public class CardPackData : BaseData, IComparable
    {
        public PackTypeEnum packType = PackTypeEnum.None;

        public float price = 0f;
        public CurrencyTypeEnum currencyType;

        /// <summary>
        /// Each forced count is paired with its own multiplier field. forcedSpecial has no
        /// multiplier partner, and every pair defaults to 0.
        /// </summary>
        public int forcedCommon = 0;
        public int forcedCommonMultiplier = 0;

        public int forcedRare = 0;
        public int forcedRareMultiplier = 0;

        public int forcedEpic = 0;
        public int forcedEpicMultiplier = 0;

        public int forcedLegendary = 0;
        public int forcedLegendaryMultiplier = 0;

        public int forcedBaseSet = 0;
        public int forcedBaseSetMultiplier = 0;

        public int forcedVehicles = 0;
        public int forcedVehicleMultiplier = 0;

        public int forceLandmarks = 0;
        public int forcedLandmarkMultiplier = 0;

        public int forcedParks = 0;
        public int forcedParksMultiplier = 0;

        public int forcedModBuildings = 0;
        public int forcedModBuildingMultiplier = 0;

        public int forcedDepot = 0;
        public int forcedDepotMultiplier = 0;

        public int forcedPermit = 0;
        public int forcedPermitMultiplier = 0;

        public int forcedSpecial = 0;

        /// <summary>
        /// Filler weights, total and maxFillerAmount start at 0, so a pack whose data omits them
        /// carries no filler weighting from this class.
        /// </summary>
        public int fillerWeightCommon = 0;
        public int fillerWeightRare = 0;
        public int fillerWeightEpic = 0;
        public int fillerWeightLegendary = 0;
        public int fillerWeightSpecial = 0;
        public int total = 0;
        public int maxFillerAmount = 0;

        public bool recentUnlockBoost = false;

        /// <summary>
        /// It has no initializer, so it stays null until data supplies an array, unlike the numeric
        /// and string fields around it.
        /// </summary>
        public int[] forcedCardId;
        public int forcedCardMultiplier = 0;

        public bool excludeVehicles = false;
        public bool excludeLandmarks = false;
        public bool excludeParks = false;
        public bool excludeModBuildings = false;
        public bool excludeDepot = false;
        public bool excludeSpecial = false;

        /// <summary>
        /// Text fields start as string.Empty, so absent entries read as empty rather than null.
        /// </summary>
        public string locId = string.Empty;
        public string packIcon = string.Empty;
        public string ceremonyPack = string.Empty;
        public string seasonal = string.Empty;
        public string theme = string.Empty;
        public string filter = string.Empty;

        public int CompareTo(object obj)
        {
            if (obj is CardPackData)
            {
                CardPackData compareTo = (CardPackData)obj;
                return uid.CompareTo(compareTo.uid);
            }

            throw new ArgumentException("[CardData::CompareTo] Object is not a CardPackData");
        }
    }
}
