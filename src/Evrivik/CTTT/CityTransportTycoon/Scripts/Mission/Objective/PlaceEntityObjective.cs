/*
 * Counts buildings placed in the city toward a mission objective. While started, it receives
 * CityEvent.BuildingPlaced from EventRelay, treats the payload as the placed CityEntity, and adds
 * one to CurrentAmount when the entity matches Data.Goal and its filter. Unlike card acquisition,
 * matching here reads the entity's runtime class and static data rather than a card looked up by
 * uid.
 */
using System;
using Evrivik.CTTT.CityTransportTycoon.Scripts.City.Buildings;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Common.Events;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData.Card;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData.World.Entities;
using Evrivik.CTTT.CityTransportTycoon.Scripts.GeneratedEnums;
using Evrivik.CTTT.CityTransportTycoon.Scripts.GeneratedEnums.Extensions;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Mission.Data;
using Evrivik.Core.Events;
using UnityEngine;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Mission.Objective {
    public class PlaceEntityObjective : MissionObjective {
        private readonly Type[] relayEventTypes = new[] {
            typeof(CityEvent)
        };

        public PlaceEntityObjective(MissionObjectiveData data) : base(data) { }

        public override void HandleEvent(IComparable gameEvent, object eventData) {
            if (gameEvent is CityEvent &&
                (CityEvent) gameEvent == CityEvent.BuildingPlaced) {
                // The cast throws InvalidCastException if a BuildingPlaced payload is not a
                // CityEntity.
                CityEntity entity = (CityEntity) eventData;
                HandlePossibleGoals(entity);
            }
        }

        public override void Start() {
            base.Start();
            EventRelay.Register(this, relayEventTypes);
        }

        public override void Stop() {
            EventRelay.Unregister(this, relayEventTypes);
            base.Stop();
        }

        private void HandlePossibleGoals(CityEntity entity) {
            // Goals without a case, such as Any or TransportFamily, fall through without counting,
            // so placements never advance those objectives.
            switch (Data.Goal) {
                case MissionGoalEnum.Specific:
                    if (IsSpecifiedEntity(entity)) {
                        CurrentAmount++;
                    }

                    break;

                case MissionGoalEnum.Rarity:
                    if (IsOfSameRarity(entity)) {
                        CurrentAmount++;
                    }

                    break;

                case MissionGoalEnum.CardType:
                    if (IsOfSameCardType(entity)) {
                        CurrentAmount++;
                    }

                    break;

                case MissionGoalEnum.Landmark:
                    if (IsOfSameLandmarkType(entity)) {
                        CurrentAmount++;
                    }

                    break;

                case MissionGoalEnum.Infrastructure:
                    UnityEngine.Debug.LogError("Bridges and Interchanges are not in the game yet, make sure this mission's isLive == false");
                    break;

                case MissionGoalEnum.ModularBuildings:
                    UnityEngine.Debug.LogError("Modular Buildings are not in the game yet, make sure this mission's isLive == false");
                    break;
            }
        }

        private bool IsSpecifiedEntity(CityEntity entity) {
            // Compares the static data uid with Data.SetSpecific, so every placed entity that
            // shares that static data counts.
            return entity.StaticData.uid == Data.SetSpecific;
        }

        private bool IsOfSameRarity(CityEntity entity) {
            CardData cardData = entity.StaticData.CardData;
            // An entity whose static data has no card never matches on rarity.
            if (cardData != null) {
                return Data.GoalFilter == cardData.CardRarity.ToMissionGoalFilter();
            }

            return false;
        }

        private bool IsOfSameCardType(CityEntity entity) {
            // Matches by the entity's class rather than by card data; filters other than Depot,
            // Park and Landmark never match.
            switch (Data.GoalFilter) {
                case MissionGoalFilterEnum.Depot:
                    return entity is Depot;
                
                case MissionGoalFilterEnum.Park:
                    return entity is Park;
                
                case MissionGoalFilterEnum.Landmark:
                    return entity is Landmark;
                
                default:
                    return false;
            }
        }

        private bool IsOfSameLandmarkType(CityEntity entity) {
            if (entity is Landmark) {
                // The cast requires a Landmark's static data to be LandmarkData; any other static
                // data type makes it throw.
                LandmarkData landmark = (LandmarkData) entity.StaticData;
                if (landmark != null) {
                    return Data.GoalFilter == landmark.BuildingType.ToMissionGoalFilter();
                }
            }

            return false;
        }
    }
}
