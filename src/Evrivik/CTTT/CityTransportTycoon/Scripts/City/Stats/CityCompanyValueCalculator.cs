/*
 * Keeps a running company value split into depot, vehicle, landmark, park and upgrade parts.
 * Initialize registers for city and card events and computes every part from scratch. After that,
 * building, vehicle and card-upgrade events adjust single parts by card costs instead of
 * recomputing everything. Each public add or remove recomputes the total unless told not to, and
 * every write to the total dispatches CompanyValueChanged, so batched calls pass updateTotal false
 * and set the total once at the end.
 */
using System;
using Evrivik.Core.Events;
using Evrivik.Core.Singleton;
using Evrivik.CTTT.CityTransportTycoon.Scripts.City.Buildings;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Common.Events;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.SaveData.Card;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData.Card;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData.Vehicles;
using Evrivik.CTTT.CityTransportTycoon.Scripts.GeneratedEnums;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Inventory;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.City.Stats
{
    public class CityCompanyValueCalculator : IEventObserver
    {
        private int totalCompanyValue;

        /// <summary>
        /// The same array is passed to Register and Unregister, so both cover identical event
        /// types.
        /// </summary>
        private readonly Type[] relayEventTypes = new[]
        {
            typeof(CityEvent),
            typeof(CardActionEvent)
        };

        public CityCompanyValueCalculator()
        {
        }

        public int TotalCompanyValue
        {
            get { return totalCompanyValue; }
            // Every assignment dispatches CompanyValueChanged with the new total, even when the
            // value is unchanged.
            private set
            {
                totalCompanyValue = value;
                EventRelay.Dispatch(CityStatsEvent.CompanyValueChanged, TotalCompanyValue);
            }
        }

        public int DepotCompanyValue { get; private set; }

        public int TransportVehicleCompanyValue { get; private set; }

        public int LandmarkCompanyValue { get; private set; }

        public int ParkCompanyValue { get; private set; }

        public int UpgradeCompanyValue { get; private set; }

        /// <summary>
        /// Registration happens before the full calculation, so events raised afterwards adjust the
        /// freshly computed parts.
        /// </summary>
        public void Initialize()
        {
            EventRelay.Register(this, relayEventTypes);
            CalculateCompanyValue();
        }

        /// <summary>
        /// Full rebuild: zeroes all parts and adds each placed entity's placement value plus the
        /// upgrade costs of lower levels of its card. It then adds lower-level upgrade costs for
        /// each inventory card, multiplied by its AmountAvailable, and sets the total once. Because
        /// ClearValues also writes the total, listeners see CompanyValueChanged with 0 before the
        /// final value.
        /// </summary>
        public void CalculateCompanyValue()
        {
            ClearValues();

            var cityEntities = BaseSingleton<City>.Instance.EntityCollection.GetEntities();

            foreach (CityEntity cityEntity in cityEntities)
            {
                // Passing updateTotal false avoids a total write and an event for every entity.
                AddEntityCompanyValue(cityEntity, false);
                AddUpgradeCompanyValueRecursive(cityEntity.StaticData.CardData);
            }

            var cardSaveDatas = BaseSingleton<CardInventoryManager>.Instance.SaveData.Cards;

            foreach (var pair in cardSaveDatas)
            {
                CardData cardData = BaseSingleton<GameDatabase>.Instance.GetCardByUid(pair.Value.CardID);
                AddUpgradeCompanyValueRecursive(cardData, pair.Value.AmountAvailable);
            }

            TotalCompanyValue = DepotCompanyValue + TransportVehicleCompanyValue + LandmarkCompanyValue
                + ParkCompanyValue + UpgradeCompanyValue;
        }

        /// <summary>
        /// Only Depot, Landmark and Park entities change a part. Any other entity type changes
        /// nothing, though the total is still rewritten when updateTotal is true.
        /// </summary>
        public void AddEntityCompanyValue(CityEntity entity, bool updateTotal = true)
        {
            if (entity is Depot)
            {
                Depot depot = entity as Depot;
                AddDepotCompanyValue(depot);
            }
            else if (entity is Landmark)
            {
                Landmark landmark = entity as Landmark;
                AddLandmarkCompanyValue(landmark);
            }
            else if (entity is Park)
            {
                Park park = entity as Park;
                AddParkCompanyValue(park);
            }

            if (updateTotal)
            {
                TotalCompanyValue = DepotCompanyValue + TransportVehicleCompanyValue + LandmarkCompanyValue
                    + ParkCompanyValue + UpgradeCompanyValue;
            }
        }

        /// <summary>
        /// Mirrors AddEntityCompanyValue with subtraction, including the placing cost of the
        /// depot's current vehicles.
        /// </summary>
        public void RemoveEntityCompanyValue(CityEntity entity, bool updateTotal = true)
        {
            if (entity is Depot)
            {
                Depot depot = entity as Depot;
                RemoveDepotCompanyValue(depot);
            }
            else if (entity is Landmark)
            {
                Landmark landmark = entity as Landmark;
                RemoveLandmarkCompanyValue(landmark);
            }
            else if (entity is Park)
            {
                Park park = entity as Park;
                RemoveParkCompanyValue(park);
            }

            if (updateTotal)
            {
                TotalCompanyValue = DepotCompanyValue + TransportVehicleCompanyValue + LandmarkCompanyValue
                    + ParkCompanyValue + UpgradeCompanyValue;
            }
        }

        /// <summary>
        /// Walks down from the given card. For a level 3 card it adds the UpgradeCost of its level
        /// 2 and level 1 cards, each multiplied by amount, but not the starting card's own cost. A
        /// card with LevelUid 1 or less adds nothing.
        /// </summary>
        private void AddUpgradeCompanyValueRecursive(CardData cardData, int amount = 1)
        {
            CardData cardOfPreviousLevel = cardData;

            while (cardOfPreviousLevel.LevelUid > 1)
            {
                cardOfPreviousLevel = BaseSingleton<GameDatabase>.Instance.GetCardOfPreviousLevel(cardOfPreviousLevel);
                AddUpgradeCompanyValue(cardOfPreviousLevel, amount, false);
            }
        }

        /// <summary>
        /// RCIT cards never count toward upgrade value.
        /// </summary>
        private void AddUpgradeCompanyValue(CardData cardData, int amount = 1, bool updateTotal = true)
        {
            if (cardData.CardType == CardTypeEnum.RCIT)
            {
                return;
            }

            UpgradeCompanyValue += cardData.UpgradeCost * amount;

            if (updateTotal)
            {
                TotalCompanyValue = DepotCompanyValue + TransportVehicleCompanyValue + LandmarkCompanyValue
                    + ParkCompanyValue + UpgradeCompanyValue;
            }
        }

        private void AddParkCompanyValue(Park park)
        {
            ParkCompanyValue += park.StaticData.CardData.PlacingCost;
        }

        private void RemoveParkCompanyValue(Park park)
        {
            ParkCompanyValue -= park.StaticData.CardData.PlacingCost;
        }

        private void AddLandmarkCompanyValue(Landmark landmark)
        {
            LandmarkCompanyValue += landmark.StaticData.CardData.PlacingCost;
        }

        private void RemoveLandmarkCompanyValue(Landmark landmark)
        {
            LandmarkCompanyValue -= landmark.StaticData.CardData.PlacingCost;
        }

        private void AddDepotCompanyValue(Depot depot)
        {
            DepotCompanyValue += depot.StaticData.CardData.PlacingCost;

            // A depot's value includes the placing cost of every vehicle it currently holds. These
            // are added to the vehicle part without touching the total.
            foreach (TransportVehicleData vehicle in depot.TransportVehicleDatas)
            {
                AddVehicleCompanyValue(vehicle, false);
            }
        }

        private void RemoveDepotCompanyValue(Depot depot)
        {
            DepotCompanyValue -= depot.StaticData.CardData.PlacingCost;

            foreach (TransportVehicleData vehicle in depot.TransportVehicleDatas)
            {
                RemoveVehicleCompanyValue(vehicle, false);
            }
        }

        public void AddVehicleCompanyValue(TransportVehicleData vehicle, bool updateTotal = true)
        {
            TransportVehicleCompanyValue += vehicle.CardData.PlacingCost;

            if (updateTotal)
            {
                TotalCompanyValue = DepotCompanyValue + TransportVehicleCompanyValue + LandmarkCompanyValue
                    + ParkCompanyValue + UpgradeCompanyValue;
            }
        }

        public void RemoveVehicleCompanyValue(TransportVehicleData vehicle, bool updateTotal = true)
        {
            TransportVehicleCompanyValue -= vehicle.CardData.PlacingCost;

            if (updateTotal)
            {
                TotalCompanyValue = DepotCompanyValue + TransportVehicleCompanyValue + LandmarkCompanyValue
                    + ParkCompanyValue + UpgradeCompanyValue;
            }
        }

        public void Dispose()
        {
            EventRelay.Unregister(this, relayEventTypes);
        }

        private void ClearValues()
        {
            DepotCompanyValue = 0;
            TransportVehicleCompanyValue = 0;
            LandmarkCompanyValue = 0;
            ParkCompanyValue = 0;
            UpgradeCompanyValue = 0;
            TotalCompanyValue = 0;
        }

        /// <summary>
        /// Routes events to the incremental methods, each of which updates the total. A
        /// CardUpgraded event adds the passed card's own UpgradeCost once. Null payloads are
        /// ignored, and other event values fall through without changes.
        /// </summary>
        public void HandleEvent(IComparable gameEvent, object data)
        {
            if (gameEvent is CityEvent)
            {
                CityEvent cityEvent = (CityEvent)gameEvent;

                switch (cityEvent)
                {
                    case CityEvent.BuildingPlaced:
                        {
                            CityEntity entity = (CityEntity)data;

                            if (entity != null)
                            {
                                AddEntityCompanyValue(entity);
                            }
                        }
                        break;
                    case CityEvent.BuildingRemoved:
                        {
                            CityEntity entity = (CityEntity)data;

                            if (entity != null)
                            {
                                RemoveEntityCompanyValue(entity);
                            }
                        }
                        break;
                    case CityEvent.VehicleAdded:
                        {
                            var addedVehicle = (TransportVehicleData)data;

                            if (addedVehicle != null)
                            {
                                AddVehicleCompanyValue(addedVehicle);
                            }
                        }
                        break;
                    case CityEvent.VehicleRemoved:
                        {
                            TransportVehicleData removedVehicle = (TransportVehicleData)data;

                            if (removedVehicle != null)
                            {
                                RemoveVehicleCompanyValue(removedVehicle);
                            }
                        }
                        break;
                }
            }

            if (gameEvent is CardActionEvent)
            {
                CardActionEvent cardActionEvent = (CardActionEvent)gameEvent;

                switch (cardActionEvent)
                {
                    case CardActionEvent.CardUpgraded:
                        {
                            CardData cardData = (CardData)data;

                            if (cardData != null)
                            {
                                AddUpgradeCompanyValue(cardData);
                            }
                        }
                        break;
                }
            }
        }
    }
}
