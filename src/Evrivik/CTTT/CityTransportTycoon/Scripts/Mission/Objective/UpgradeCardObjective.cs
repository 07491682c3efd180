/*
 * Counts card upgrades toward a mission objective. Start runs the base setup and then registers
 * with EventRelay for CardActionEvent, and Stop unregisters before the base teardown. Each
 * CardUpgraded event hands its CardData to HandlePossibleGoals, which uses Data.Goal to pick a
 * test and adds one to CurrentAmount when the card passes it. Every test compares against
 * Data.GoalFilter after mapping the card's rarity, transport family, card type or landmark
 * building type through ToMissionGoalFilter.
 */
using System;
using Evrivik.Core.Events;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Common.Events;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData.World.Entities;
using Evrivik.CTTT.CityTransportTycoon.Scripts.GeneratedEnums;
using Evrivik.CTTT.CityTransportTycoon.Scripts.GeneratedEnums.Extensions;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Mission.Data;
using UnityEngine;
using CardData = Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData.Card.CardData;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Mission.Objective
{
    public class UpgradeCardObjective : MissionObjective
    {
        /// <summary>
        /// The same array goes to both Register and Unregister, so Stop removes exactly the
        /// subscriptions Start added.
        /// </summary>
        readonly Type[] relayEventTypes = {typeof(CardActionEvent)};
        
        
        public UpgradeCardObjective(MissionObjectiveData data) : base(data) { }

        /// <summary>
        /// Only CardActionEvent.CardUpgraded is acted on; other card actions and other event types
        /// are ignored.
        /// </summary>
        public override void HandleEvent(IComparable gameEvent, object eventData)
        {
            if (gameEvent is CardActionEvent)
            {
                if ((CardActionEvent) gameEvent == CardActionEvent.CardUpgraded)
                {
                    // The cast throws InvalidCastException if a CardUpgraded payload is anything
                    // other than a CardData; a null payload passes through as null.
                    CardData cardData = (CardData) eventData;
                    HandlePossibleGoals(cardData);
                }
            }
        }

        /// <summary>
        /// Called when first active, which only happens during initialization or upon playback end. Must reset state.
        /// </summary>
        public override void Start()
        {
            // The base start runs before registering, so no upgrade is counted until the base has
            // reset its state.
            base.Start();
            
            EventRelay.Register(this, relayEventTypes);
        }
        
        
        /// <summary>
        /// Called when active and mission reaches termination. Must be agnostic of whether currentAmount < amount. This
        /// method does NOT mean the mission was successfully completed, rather forcibly completed to restore previous
        /// mission's value and begin the next mission.
        /// </summary>
        public override void Stop()
        {
            // Unregistering first means no upgrade can change CurrentAmount once the base stop
            // runs.
            EventRelay.Unregister(this, relayEventTypes);
            
            base.Stop();
        }
        
        
        /// <summary>
        /// Each upgrade adds at most one. Example: with Goal Rarity, upgrading three cards whose
        /// rarity maps to Data.GoalFilter and one card whose rarity doesn't raises CurrentAmount by
        /// three. A goal value with no case here leaves CurrentAmount unchanged.
        /// </summary>
        private void HandlePossibleGoals(CardData cardData)
        {
            switch (Data.Goal)
            {
                // Any counts every upgrade without looking at the card.
                case MissionGoalEnum.Any:
                    CurrentAmount += 1;
                    break;
                case MissionGoalEnum.Rarity:
                    if (IsOfSameRarity(cardData))
                    {
                        CurrentAmount += 1;
                    }
                    break;
                case MissionGoalEnum.TransportFamily:
                    if (IsOfSameTransportFamily(cardData))
                    {
                        CurrentAmount += 1;
                    }
                    break;
                case MissionGoalEnum.CardType:
                    if (IsOfSameCardType(cardData))
                    {
                        CurrentAmount += 1;
                    }
                    break;
                case MissionGoalEnum.Landmark:
                    if (IsOfSameLandmarkType(cardData))
                    {
                        CurrentAmount += 1;
                    }
                    break;
                case MissionGoalEnum.Seasonal:
                    UnityEngine.Debug.LogError("Seasonal events are not in the game yet, make sure this mission's isLive == false");
                    throw new NotImplementedException();
                case MissionGoalEnum.Infrastructure:
                    UnityEngine.Debug.LogError("Bridges and Interchanges are not in the game yet, make sure this mission's isLive == false");
                    throw new NotImplementedException();
                case MissionGoalEnum.ModularBuildings:
                    UnityEngine.Debug.LogError("Modular Buildings are not in the game yet, make sure this mission's isLive == false");
                    throw new NotImplementedException();
            }
        }


        /// <summary>
        /// Matches when the card's rarity, mapped to a goal filter, equals Data.GoalFilter; unlike
        /// the transport family test, there is no All shortcut here.
        /// </summary>
        private bool IsOfSameRarity(CardData cardData)
        {
            MissionGoalFilterEnum type = cardData.CardRarity.ToMissionGoalFilter();
            
            return type == Data.GoalFilter;
        }
        
        
        /// <summary>
        /// Takes the family from the card's DepotData when it has one and otherwise from its
        /// vehicle data; a card with neither keeps None and never matches. Under the All filter,
        /// any family other than None matches.
        /// </summary>
        private bool IsOfSameTransportFamily(CardData cardData)
        {
            TransportFamilyEnum type = TransportFamilyEnum.None;
            
            DepotData data = cardData.EntityData as DepotData;
            // Does not handle HeloArea/SpawnPoint
            if (data != null)
            {
                type = data.TransportFamily;
            }
            else
            {
                if (cardData.TransportVehicleData != null)
                {
                    type = cardData.TransportVehicleData.TransportFamily;
                }
            }

            if (type == TransportFamilyEnum.None)
            {
                return false;
            }

            // Any buildings report as 'any', doesn't finish the task if the goal was specific
            if (Data.GoalFilter == MissionGoalFilterEnum.All)
            {
                return true;
            }
            else
            {
                return Data.GoalFilter == type.ToMissionGoalFilter();
            }
        }
        
        
        /// <summary>
        /// Same comparison as the rarity test, applied to the card type.
        /// </summary>
        private bool IsOfSameCardType(CardData cardData)
        {
            MissionGoalFilterEnum type = cardData.CardType.ToMissionGoalFilter();
            
            return type == Data.GoalFilter;
        }


        /// <summary>
        /// Only cards whose entity is LandmarkData can match; the landmark's building type is
        /// mapped and compared with Data.GoalFilter.
        /// </summary>
        private bool IsOfSameLandmarkType(CardData cardData)
        {
            if (cardData.EntityData is LandmarkData)
            {
                LandmarkData data = (LandmarkData) cardData.EntityData;
                if (data != null)
                {
                    return Data.GoalFilter == data.BuildingType.ToMissionGoalFilter();
                }
            }

            return false;
        }
    }
}
