/*
 * Builds the display pieces of a mission panel: the remaining-time text, the objective sentence,
 * card and card-pack names, and the icon sprite. Text comes from the shared Localization instance.
 * Card and pack data are looked up by uid in GameDatabase. Sprites come from the loaded
 * MissionActionImages data. The objective's action chooses the icon, and a capacity objective then
 * picks a second icon by its capacity type. Any value without a case falls back to the default
 * sprite.
 */
using Evrivik.Core.L10N;
using Evrivik.Core.Singleton;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Mission;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData.Card;
using UnityEngine;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData.Pack;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Views.MissionUI;
using Evrivik.CTTT.CityTransportTycoon.Scripts.GeneratedEnums;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Mission.Data;
namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Views.Utils
{
    public static class MissionViewUtil
    {
        /// <summary>
        /// Localization keys for the hour suffix, the minute suffix and the "left" word used in the
        /// timer text.
        /// </summary>
        public const string HOUR_LOC_ID = "generic__hour";
        public const string MIN_LOC_ID = "generic__minute";
        public const string LEFT_LOC_ID = "mission__time_left";

        /// <summary>
        /// Uses only the Hours and Minutes parts of the remaining time, so any seconds are not
        /// shown.
        /// </summary>
        public static string CreateMissionTimerText(Mission.Mission currentMission)
        {
            var hour = currentMission.RemainingTime.Hours;
            var hourString = Localization.Instance.GetLocalizedString(HOUR_LOC_ID);
            
            var min = currentMission.RemainingTime.Minutes;
            var minString = Localization.Instance.GetLocalizedString(MIN_LOC_ID);
            
            var leftString = Localization.Instance.GetLocalizedString(LEFT_LOC_ID);
            
            // Numbers are written without padding. For example, 2 hours and 5 minutes gives "2",
            // the hour text, a space, "5", the minute text, a space, then the "left" text.
            string timerText = $"{hour}{hourString} {min}{minString} {leftString}";
            return timerText;
        }
        
        /// <summary>
        /// Selects one of three ways to fill the objective's localized text. A set-specific card id
        /// is checked first, so it is used even when CounterAmount1 is also set.
        /// </summary>
        public static string CreateMissionObjectiveText(Mission.Mission currentMission)
        {
            string missionObjectiveText = string.Empty;
            var objectiveData = currentMission.Objective.Data;
            // A non-zero SetSpecific is a card uid, and the card's localized name is passed as the
            // argument.
            if (objectiveData.SetSpecific != 0) 
            {
                var cardName = string.Empty;
                var cardData = GameDatabase.Instance.GetCardByUid(objectiveData.SetSpecific);
                // If no card has that uid, the name stays empty and the objective text is still
                // built.
                if (cardData != null)
                {
                    cardName = Localization.Instance.GetLocalizedString(cardData.Name);
                }

                missionObjectiveText = Localization.Instance.GetLocalizedString(objectiveData.LocalizationId, cardName);
            }
            else if (objectiveData.CounterAmount1 != 0)
            {
                missionObjectiveText = Localization.Instance.GetLocalizedString(objectiveData.LocalizationId, currentMission.Objective.GoalAmount, currentMission.Objective.GoalCriteria);
            }
            else
            {
                // Otherwise only the goal amount is passed.
                missionObjectiveText = Localization.Instance.GetLocalizedString(objectiveData.LocalizationId, currentMission.Objective.GoalAmount);
            }

            return missionObjectiveText;
        }
        
        /// <summary>
        /// Looks up the card by uid and localizes its Name key; the looked-up data is used with no
        /// null check.
        /// </summary>
        public static string GetCardName(int uid)
        {
            var cardData = GameDatabase.Instance.GetCardByUid(uid);
            return Localization.Instance.GetLocalizedString(cardData.Name);
        }

        /// <summary>
        /// Works like GetCardName, but for pack data, and localizes its locId field.
        /// </summary>
        public static string GetCardPackName(int uid)
        {
            var packData = GameDatabase.Instance.GetCardPackDataByUid(uid);
            return Localization.Instance.GetLocalizedString(packData.locId);
        }

        /// <summary>
        /// Chooses the icon from the objective's action. Each action with a case maps to its own
        /// sprite field on the loaded image data.
        /// </summary>
        public static Sprite GetMissionImage(Mission.Mission mission)
        {
            var actionEnum = mission.Objective.Data.Action;
            var data = MissionActionImages.LoadedData;
            switch (actionEnum)
            {
                case MissionActionEnum.CollectFromBuilding:
                    return data.CollectFromBuilding;
                case MissionActionEnum.Tap:
                    return data.Tap;
                case MissionActionEnum.Gather:
                    return data.Gather;
                case MissionActionEnum.AcquireCard:
                    return data.AcquireCard;
                case MissionActionEnum.Spend:
                    return data.Spend;
                case MissionActionEnum.OpenPack:
                    return data.OpenPack;
                case MissionActionEnum.FixVehicle:
                    return data.FixVehicle;
                case MissionActionEnum.Place:
                    return data.Place;
                case MissionActionEnum.UpgradeCard:
                    return data.UpgradeCard;
                case MissionActionEnum.Visit:
                    return data.Visit;
                case MissionActionEnum.Expand:
                    return data.Expand;
                case MissionActionEnum.Send:
                    return data.Send;
                    
                case MissionActionEnum.ReachCapacity:
                    // Capacity objectives get a second lookup by capacity type instead of one
                    // shared sprite.
                    return GetCapacityImage(mission);
                case MissionActionEnum.ReachNeeds:
                    return data.ReachNeeds;
                case MissionActionEnum.ReachCompany:
                    return data.ReachCompany;
                case MissionActionEnum.ReachPlayerLevel:
                    return data.ReachPlayerLevel;
                case MissionActionEnum.ReachPollution:
                    return data.ReachPollution;
                case MissionActionEnum.ReachPopularity:
                    return data.ReachPopularity;
                case MissionActionEnum.ReachPopulation:
                    return data.ReachPopulation;
                case MissionActionEnum.ReachRevenue:
                    return data.ReachRevenue;
                case MissionActionEnum.ReachSatisfaction:
                    return data.ReachSatisfaction;
                case MissionActionEnum.ReachTransportLine:
                    return data.ReachTransportLine;
            }
            // Any action without a case above falls through to the default sprite.
            return data.DefaultSprite;
        }

        /// <summary>
        /// Maps the commuter, goods, tourist and waste capacity types to their own icons. Any other
        /// capacity type gets the default sprite.
        /// </summary>
        public static Sprite GetCapacityImage(Mission.Mission mission)
        {
            var data = MissionActionImages.LoadedData;
            switch (mission.Objective.Data.CapacityType)
            {
                case CapacityTypeEnum.Commuter:
                    return data.ReachCommutersCapacity;                   
                case CapacityTypeEnum.Goods:
                    return data.ReachGoodsCapacity;                      
                case CapacityTypeEnum.Tourist:
                    return data.ReachTouristCapacity;     
                case CapacityTypeEnum.Waste:
                    return data.ReachWasteCapacity;                         
            }
            
            return data.DefaultSprite;
        }
    }
}
