/*
 * Counts acquired cards toward a mission objective. While started, it receives card-pack events
 * from EventRelay, looks up each acquired card in the GameDatabase by uid, and adds the acquired
 * amount to CurrentAmount when the card matches the objective's Goal and GoalFilter. Start lets
 * the base class reset progress and set the goal before registering, and Stop unregisters before
 * the base stops, so events only arrive between the two calls.
 */
using System;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Common.Events;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData.Card;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData.Vehicles;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData.World.Entities;
using Evrivik.CTTT.CityTransportTycoon.Scripts.GeneratedEnums;
using Evrivik.CTTT.CityTransportTycoon.Scripts.GeneratedEnums.Extensions;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Mission.Data;
using Evrivik.Core.Events;
using Evrivik.Core.Singleton;
using UnityEngine;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Mission.Objective {
    public class AcquireCardObjective : MissionObjective {
        /// <summary>
        /// The same array is passed to both Register and Unregister, so the subscription removed in
        /// Stop is exactly the one added in Start.
        /// </summary>
        private readonly Type[] relayEventTypes = new[] {
            typeof(CardPackEvent)
        };

        public AcquireCardObjective(MissionObjectiveData data) : base(data) { }

        public override void HandleEvent(IComparable gameEvent, object eventData) {
            // Other CardPackEvent values, such as OpenPack, are ignored; for AcquireCard the
            // payload must be an AcquireCardParam.
            if (gameEvent is CardPackEvent && (CardPackEvent) gameEvent == CardPackEvent.AcquireCard) {
                HandlePossibleGoals((AcquireCardParam) eventData);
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

        private void HandlePossibleGoals(AcquireCardParam data) {
            // The card is looked up before the goal is checked, even for the Any goal, which never
            // reads it.
            CardData cardData = BaseSingleton<GameDatabase>.Instance.GetCardByUid(data.cardUid);
            
            // Goals without a case, such as Specific, add nothing. Each matching case adds the
            // full acquired amount and the setter caps it, so with a goal of 5, progress 4 and an
            // amount of 3 the result is 5.
            switch (Data.Goal) {
                case MissionGoalEnum.Any:
                    CurrentAmount += data.amount;
                    break;

                case MissionGoalEnum.Rarity:
                    if (IsOfSameRarity(cardData)) {
                        CurrentAmount += data.amount;
                    }

                    break;

                case MissionGoalEnum.TransportFamily:
                    if (IsOfSameTransportFamily(cardData)) {
                        CurrentAmount += data.amount;
                    }

                    break;

                case MissionGoalEnum.CardType:
                    if (IsOfSameCardType(cardData)) {
                        CurrentAmount += data.amount;
                    }
                    
                    break;

                case MissionGoalEnum.Landmark:
                    if (IsOfSameLandmarkType(cardData)) {
                        CurrentAmount += data.amount;
                    }
                    
                    break;

                case MissionGoalEnum.Seasonal:
                    // These goals only log an error and never advance progress.
                    UnityEngine.Debug.LogError("Seasonal events are not in the game yet, make sure this mission's isLive == false");
                    break;

                case MissionGoalEnum.Infrastructure:
                    UnityEngine.Debug.LogError("Bridges and Interchanges are not in the game yet, make sure this mission's isLive == false");
                    break;

                case MissionGoalEnum.ModularBuildings:
                    UnityEngine.Debug.LogError("Modular Buildings are not in the game yet, make sure this mission's isLive == false");
                    break;
            }
        }

        private bool IsOfSameRarity(CardData cardData) {
            return Data.GoalFilter == cardData.CardRarity.ToMissionGoalFilter();
        }

        /// <summary>
        /// The family comes from the card's depot entity when there is one, otherwise from its
        /// vehicle data. A card with neither stays at None and never matches, even when the filter
        /// is Any; once a family is found, an Any filter accepts every family.
        /// </summary>
        private bool IsOfSameTransportFamily(CardData cardData) {
            TransportFamilyEnum transportFamilyEnum = TransportFamilyEnum.None;
            DepotData depot = cardData.EntityData as DepotData;
            if (depot != null) {
                transportFamilyEnum = depot.TransportFamily;
            } else {
                TransportVehicleData transportVehicle = cardData.TransportVehicleData;
                if (transportVehicle != null) {
                    transportFamilyEnum = transportVehicle.TransportFamily;
                }
            }

            if (transportFamilyEnum == TransportFamilyEnum.None) {
                return false;
            }

            if (Data.GoalFilter == MissionGoalFilterEnum.Any) {
                return true;
            }
            
            return Data.GoalFilter == transportFamilyEnum.ToMissionGoalFilter();
        }

        private bool IsOfSameCardType(CardData cardData) {
            return Data.GoalFilter == cardData.CardType.ToMissionGoalFilter();
        }

        private bool IsOfSameLandmarkType(CardData cardData) {
            if (cardData.EntityData is LandmarkData) {
                LandmarkData landmark = (LandmarkData) cardData.EntityData;
                if (landmark != null) {
                    return Data.GoalFilter == landmark.BuildingType.ToMissionGoalFilter();
                }
            }

            return false;
        }
    }
}
