/*
 * Extension methods that turn game enum values into player-facing text and into mission goal
 * filter values, plus a helper that lists the goods currently available. Each ToLocString overload
 * maps a value to a fixed localization key and asks the Localization singleton for the text,
 * returning an empty string for any value it does not list. Each ToMissionGoalFilter overload maps
 * a value to its MissionGoalFilterEnum counterpart and falls back to None with a logged warning.
 * GetValidGoods walks the game database's goods and keeps each resource type once, provided the
 * content availability manager reports that entry as available.
 */
using Evrivik.Core.L10N;
using Evrivik.Core.Singleton;
using System.Collections.Generic;
using UnityEngine;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.GeneratedEnums.Extensions
{
    public static class GeneratedEnumExtensions
    {
        /// <summary>
        /// Looks up the localized name of a building type by going through the Localization
        /// singleton on every call, since nothing is cached here.
        /// </summary>
        public static string ToLocString(this BuildingTypeEnum buildingType)
        {
            switch (buildingType)
            {
                case BuildingTypeEnum.Residential:
                    return BaseSingleton<Localization>.Instance.GetLocalizedString("enum__residential");
                
                case BuildingTypeEnum.Commercial:
                    return BaseSingleton<Localization>.Instance.GetLocalizedString("enum__commercial");
                
                case BuildingTypeEnum.Industrial:
                    return BaseSingleton<Localization>.Instance.GetLocalizedString("enum__industrial");
                
                case BuildingTypeEnum.Touristic:
                    return BaseSingleton<Localization>.Instance.GetLocalizedString("enum__touristic");

                // Any value outside the four listed cases, including one cast from an arbitrary
                // integer, yields an empty string rather than a key or an error, so callers that
                // display the result show blank text.
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// The matching capacity cases in the StatEnum overload look up these same keys, so editing
        /// one of these localized entries changes the text in both places.
        /// </summary>
        public static string ToLocString(this ResourceTypeEnum resourceType)
        {
            switch (resourceType)
            {
                case ResourceTypeEnum.Shoppers :
                    return BaseSingleton<Localization>.Instance.GetLocalizedString("enum__shoppers");
                
                case ResourceTypeEnum.Workers:
                    return BaseSingleton<Localization>.Instance.GetLocalizedString("enum__workers");
                
                case ResourceTypeEnum.Food:
                    return BaseSingleton<Localization>.Instance.GetLocalizedString("enum__food");
                
                case ResourceTypeEnum.Fashion:
                    return BaseSingleton<Localization>.Instance.GetLocalizedString("enum__fashion");
                
                case ResourceTypeEnum.BuildingMaterials:
                    return BaseSingleton<Localization>.Instance.GetLocalizedString("enum__buildingmaterials");
                
                case ResourceTypeEnum.Electronics:
                    return BaseSingleton<Localization>.Instance.GetLocalizedString("enum__electronics");

                // Unlisted resource types give an empty string, as in the other ToLocString
                // overloads.
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// The same four card types are handled in the ToMissionGoalFilter overload for
        /// CardTypeEnum. A new card type therefore needs a case in both switches, or it gets empty
        /// text here and a warning there.
        /// </summary>
        public static string ToLocString(this CardTypeEnum cardType)
        {
            switch (cardType)
            {
                case CardTypeEnum.Depot:
                    return BaseSingleton<Localization>.Instance.GetLocalizedString("enum__depot");
                
                case CardTypeEnum.Vehicle:
                    return BaseSingleton<Localization>.Instance.GetLocalizedString("enum__vehicle");
                
                case CardTypeEnum.Landmark:
                    return BaseSingleton<Localization>.Instance.GetLocalizedString("enum__landmark");
                
                case CardTypeEnum.Park:
                    return BaseSingleton<Localization>.Instance.GetLocalizedString("enum__park");

                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Rarity keys carry a rarity_ part after the enum__ prefix, so Epic looks up
        /// enum__rarity_epic; unlisted rarities give an empty string.
        /// </summary>
        public static string ToLocString(this CardRarityEnum cardRarty)
        {
            switch (cardRarty)
            {
                case CardRarityEnum.Common:
                    return BaseSingleton<Localization>.Instance.GetLocalizedString("enum__rarity_common");
                
                case CardRarityEnum.Rare:
                    return BaseSingleton<Localization>.Instance.GetLocalizedString("enum__rarity_rare");
                
                case CardRarityEnum.Epic:
                    return BaseSingleton<Localization>.Instance.GetLocalizedString("enum__rarity_epic");
                
                case CardRarityEnum.Legendary:
                    return BaseSingleton<Localization>.Instance.GetLocalizedString("enum__rarity_legendary");

                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Stat labels mix two key families. Most use enum__ keys, while Durability, Pollution,
        /// Satisfaction, ChangePrice and Load use CardStat_ keys, so their text lives under a
        /// different set of localization entries.
        /// </summary>
        public static string ToLocString(this StatEnum cardRarty)
        {
            switch (cardRarty)
            {
                case StatEnum.MaxLength:
                    return BaseSingleton<Localization>.Instance.GetLocalizedString("enum__maxlength");
                
                case StatEnum.MaxCoins:
                    return BaseSingleton<Localization>.Instance.GetLocalizedString("enum__maxcoins");
                
                case StatEnum.LimitPlacement:
                    return BaseSingleton<Localization>.Instance.GetLocalizedString("enum__limitplacement");
                
                case StatEnum.Durability:
                    return BaseSingleton<Localization>.Instance.GetLocalizedString("CardStat_Durability");
                
                case StatEnum.Comfort:
                    return BaseSingleton<Localization>.Instance.GetLocalizedString("enum__comfort");
                
                case StatEnum.Pollution:
                    return BaseSingleton<Localization>.Instance.GetLocalizedString("CardStat_Pollution");
                
                case StatEnum.Punctuality:
                    return BaseSingleton<Localization>.Instance.GetLocalizedString("enum__punctuality");
                
                case StatEnum.Range:
                    return BaseSingleton<Localization>.Instance.GetLocalizedString("enum__range");
                
                case StatEnum.Satisfaction:
                    return BaseSingleton<Localization>.Instance.GetLocalizedString("CardStat_Satisfaction");
                
                // ChangePrice looks up CardStat_RevenuePerHour, a key that is not derived from the
                // stat's own name.
                case StatEnum.ChangePrice:
                    return BaseSingleton<Localization>.Instance.GetLocalizedString("CardStat_RevenuePerHour");
                
                case StatEnum.Demand:
                    return BaseSingleton<Localization>.Instance.GetLocalizedString("enum__demand");
                
                case StatEnum.Load:
                    return BaseSingleton<Localization>.Instance.GetLocalizedString("CardStat_Load");
                
                case StatEnum.NumberVehicle:
                    return BaseSingleton<Localization>.Instance.GetLocalizedString("enum__numbervehicle");
                
                case StatEnum.RCITType:
                    return BaseSingleton<Localization>.Instance.GetLocalizedString("enum__rcittype");
                
                // The six capacity stats reuse the resource-type keys, so ShoppersCapacity
                // displays exactly the same text as ResourceTypeEnum.Shoppers. Any wording that
                // marks the value as a capacity must come from the caller.
                case StatEnum.ShoppersCapacity:
                    return BaseSingleton<Localization>.Instance.GetLocalizedString("enum__shoppers");
                
                case StatEnum.WorkersCapacity:
                    return BaseSingleton<Localization>.Instance.GetLocalizedString("enum__workers");
                
                case StatEnum.FoodCapacity:
                    return BaseSingleton<Localization>.Instance.GetLocalizedString("enum__food");
                
                case StatEnum.FashionCapacity:
                    return BaseSingleton<Localization>.Instance.GetLocalizedString("enum__fashion");
                
                case StatEnum.BuildingMaterialCapacity:
                    return BaseSingleton<Localization>.Instance.GetLocalizedString("enum__buildingmaterials");
                
                case StatEnum.ElectronicsCapacity:
                    return BaseSingleton<Localization>.Instance.GetLocalizedString("enum__electronics");

                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Converts a transport family into the mission filter with the matching member, one case
        /// per family. Where the two enums spell the member differently, BoxCargoTrain goes to
        /// BoxCarTrain and ContainterTrain goes to ContainerTrain.
        /// </summary>
        public static MissionGoalFilterEnum ToMissionGoalFilter(this TransportFamilyEnum family)
        {
            switch (family)
            {
                // None maps to None directly and without a warning, unlike unmatched values, which
                // reach the default case.
                case TransportFamilyEnum.None :
                    return MissionGoalFilterEnum.None;
                
                case TransportFamilyEnum.Amphi:
                    return MissionGoalFilterEnum.Amphi;
                
                case TransportFamilyEnum.BoxCargoTrain:
                    return MissionGoalFilterEnum.BoxCarTrain;
                
                case TransportFamilyEnum.BoxTruck:
                    return MissionGoalFilterEnum.BoxTruck;
                
                case TransportFamilyEnum.Bus:
                    return MissionGoalFilterEnum.Bus;
                
                case TransportFamilyEnum.CommTrain:
                    return MissionGoalFilterEnum.CommTrain;
                
                case TransportFamilyEnum.ContainterTrain:
                    return MissionGoalFilterEnum.ContainerTrain;
                
                case TransportFamilyEnum.DistanceTrain:
                    return MissionGoalFilterEnum.DistanceTrain;
                
                case TransportFamilyEnum.FlatbedTruck:
                    return MissionGoalFilterEnum.FlatbedTruck;
                
                case TransportFamilyEnum.Limo:
                    return MissionGoalFilterEnum.Limo;
                
                case TransportFamilyEnum.RefrigeratedTruck:
                    return MissionGoalFilterEnum.RefrigeratedTruck;
                
                case TransportFamilyEnum.SteamTrain:
                    return MissionGoalFilterEnum.SteamTrain;
                
                case TransportFamilyEnum.SuspensionTruck:
                    return MissionGoalFilterEnum.SuspensionTruck;
                
                case TransportFamilyEnum.Tram:
                    return MissionGoalFilterEnum.Tram;
                
                case TransportFamilyEnum.TwoDecker:
                    return MissionGoalFilterEnum.TwoDecker;
                
                case TransportFamilyEnum.WasteTruck:
                    return MissionGoalFilterEnum.WasteTruck;

                // Unmatched families log a warning naming the value and still return None. A
                // caller cannot tell from the result alone whether the input was None or
                // unhandled, so the log is the only signal.
                default:
                    Debug.LogWarning($"Asked to convert unexpected TransportFamily ({family}) into MissionGoalFilterEnum. Returned None.");
                    return MissionGoalFilterEnum.None;
            }
        }

        /// <summary>
        /// Card types map to the filter members of the same name. MissionGoalFilterEnum holds these
        /// alongside the family, building type and rarity members, so every overload here targets
        /// one shared enum.
        /// </summary>
        public static MissionGoalFilterEnum ToMissionGoalFilter(this CardTypeEnum cardType)
        {
            switch (cardType)
            {
                case CardTypeEnum.Vehicle:
                    return MissionGoalFilterEnum.Vehicle;
                
                case CardTypeEnum.Depot:
                    return MissionGoalFilterEnum.Depot;
                
                case CardTypeEnum.Park:
                    return MissionGoalFilterEnum.Park;
                
                case CardTypeEnum.Landmark:
                    return MissionGoalFilterEnum.Landmark;
                
                default:
                    // Unlisted card types log a warning and return None.
                    Debug.LogWarning($"Asked to convert unexpected CardType ({cardType}) into MissionGoalFilterEnum. Returned None.");
                    return MissionGoalFilterEnum.None;
            }
        }

        /// <summary>
        /// Building types map to the filter members of the same name, following the same fallback
        /// as the other overloads.
        /// </summary>
        public static MissionGoalFilterEnum ToMissionGoalFilter(this BuildingTypeEnum buildingType)
        {
            switch (buildingType)
            {
                case BuildingTypeEnum.Residential:
                    return MissionGoalFilterEnum.Residential;
                
                case BuildingTypeEnum.Commercial:
                    return MissionGoalFilterEnum.Commercial;
                
                case BuildingTypeEnum.Industrial:
                    return MissionGoalFilterEnum.Industrial;
                
                case BuildingTypeEnum.Touristic:
                    return MissionGoalFilterEnum.Touristic;

                default:
                    Debug.LogWarning($"Asked to convert unexpected BuildingType ({buildingType}) into MissionGoalFilterEnum. Returned None.");
                    return MissionGoalFilterEnum.None;
            }
        }

        /// <summary>
        /// Rarities map name-for-name onto the filter's rarity members.
        /// </summary>
        public static MissionGoalFilterEnum ToMissionGoalFilter(this CardRarityEnum rarity)
        {
            switch (rarity)
            {
                case CardRarityEnum.Common:
                    return MissionGoalFilterEnum.Common;
                
                case CardRarityEnum.Rare:
                    return MissionGoalFilterEnum.Rare;
                
                case CardRarityEnum.Epic:
                    return MissionGoalFilterEnum.Epic;
                
                case CardRarityEnum.Legendary:
                    return MissionGoalFilterEnum.Legendary;

                default:
                    Debug.LogWarning($"Asked to convert unexpected CardRarity ({rarity}) into MissionGoalFilterEnum. Returned None.");
                    return MissionGoalFilterEnum.None;
            }
        }

        /// <summary>
        /// Collects the distinct resource types of the goods that are currently available, for
        /// callers that need the set of usable goods.
        /// </summary>
        public static List<ResourceTypeEnum> GetValidGoods()
        {
            List<ResourceTypeEnum> validGoods = new List<ResourceTypeEnum>();

            // Enumerates every goods entry in the game database's goods dictionary. Several
            // entries may share a resource type, so duplicates are filtered below.
            foreach (KeyValuePair<int, Data.SaveData.Goods.GoodsData> data in BaseSingleton<Data.StaticData.GameDatabase>.Instance.GoodsDatabase)
            {
                // An entry counts only if the availability manager reports it as available. The
                // Contains check then keeps the first occurrence, so two available goods that are
                // both Food add Food once, in the order the dictionary enumerates them.
                if (BaseSingleton<Evrivik.Core.ContentAvailabilityManager.ContentAvailabilityManager>.Instance.IsContentAvailable(data.Value) &&
                    !validGoods.Contains(data.Value.ResourceType))
                {
                    validGoods.Add(data.Value.ResourceType);
                }
            }

            // Returns a new list on every call, and the list is empty when no goods entry is
            // available.
            return validGoods;
        }
    }
}
