/*
 * Registers all lockable static game data with ContentAvailabilityManager. RegisterGameData walks
 * the GameDatabase collections in a fixed order: cards, store banners, depot card sets, card
 * packs, transport vehicles, decoration vehicles, infrastructure, goods and map sections. It
 * passes every entry to PopulateDictionary, which registers only entries that implement
 * ILockableContent and skips the rest. Both the GameDatabase and ContentAvailabilityManager
 * singletons must already exist, and the database must already be loaded when this runs.
 */
using Evrivik.CTTT.CityTransportTycoon.Scripts.ContentAvailability.Conditions;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData.Card;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData.Pack;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData.Vehicles;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData.World.Infrastructure;
using Evrivik.Core.ContentAvailabilityManager;
using Evrivik.Core.Singleton;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.ContentAvailability
{
    public static class ContentAvailabilityManagerInitializer
    {
        /// <summary>
        /// Entries are registered in the order the databases appear below, and within each database
        /// in its enumeration order.
        /// </summary>
        public static void RegisterGameData()
        {
            // Most databases here are enumerated as key/value pairs, so their entries are passed
            // in through .Value.
            foreach (var cardData in BaseSingleton<GameDatabase>.Instance.CardDatabase)
            {
                PopulateDictionary(cardData.Value);
            }

            foreach (var cardData in BaseSingleton<GameDatabase>.Instance.StoreBannerDatabase)
            {
                PopulateDictionary(cardData.Value);
            }

            // Unlike the other databases, this one is enumerated directly and each element is
            // passed as it is.
            foreach (var cardData in BaseSingleton<GameDatabase>.Instance.DepotCardSetDatabase)
            {
                PopulateDictionary(cardData);
            }

            foreach (var cardPackData in BaseSingleton<GameDatabase>.Instance.CardPackDatabase)
            {
                PopulateDictionary(cardPackData.Value);
            }

            foreach (var transportVehicleData in BaseSingleton<GameDatabase>.Instance.TransportVehicleDatabase)
            {
                PopulateDictionary(transportVehicleData.Value);
            }

            foreach (var vehicleData in BaseSingleton<GameDatabase>.Instance.DecorationVehicleDatabase)
            {
                PopulateDictionary(vehicleData.Value);
            }

            foreach (var infrastructureData in BaseSingleton<GameDatabase>.Instance.InfrastructureDatabase)
            {
                PopulateDictionary(infrastructureData.Value);
            }

            foreach (var goodsData in BaseSingleton<GameDatabase>.Instance.GoodsDatabase)
            {
                PopulateDictionary(goodsData.Value);
            }

            foreach (var mapSectionsData in BaseSingleton<GameDatabase>.Instance.MapSectionsDatabase)
            {
                PopulateDictionary(mapSectionsData.Value);
            }
        }

        /// <summary>
        /// Items that do not implement ILockableContent are silently skipped, so a database can mix
        /// lockable and non-lockable entries.
        /// </summary>
        private static void PopulateDictionary(BaseData data)
        {
            if(data is ILockableContent)
            {
                BaseSingleton<ContentAvailabilityManager>.Instance.RegisterContent((ILockableContent)data);
            }
        }
    }
}
