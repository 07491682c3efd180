using Evrivik.CTTT.CityTransportTycoon.Scripts.GeneratedEnums;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData.Vehicles
{
    [System.Serializable]
    public class TransportVehicleData : CityVehicleData
    {
        /// <summary>
        /// Every transport vehicle uses this one folder. VehicleAssetPath returns it as is, with
        /// nothing added per vehicle.
        /// </summary>
        public const string TRANSPORT_VEHICLES_ASSET_PATH = "City/Vehicles/";

        [TinyJSON.Include]
        public TransportFamilyEnum TransportFamily { get; private set; }

        [TinyJSON.Include]
        public InfrastructureGroupEnum InfrastructureGroup { get; private set; }

        [TinyJSON.Include]
        public int DefaultPrice { get; private set; }

        [TinyJSON.Include]
        public int Capacity { get; private set; }

        /// <summary>
        /// The duration in ticks during which this vehicle produce a factor.
        /// </summary>
        [TinyJSON.Include]
        public int Durability { get; private set; }

        /// <summary>
        /// Factor impacted by this vehicle to increase the citizenATMO.
        /// </summary>
        [TinyJSON.Include]
        public int Comfort { get; private set; }

        /// <summary>
        /// Factor impacted by this vehicle to modify the pollution of a Tile.
        /// </summary>
        [TinyJSON.Include]
        public int Pollution { get; private set; }

        /// <summary>
        /// Unlock condition for a given type of vehicle.
        /// </summary>
        [TinyJSON.Exclude]
        private int cardId;


        public override string VehicleAssetPath { get { return TRANSPORT_VEHICLES_ASSET_PATH; } }

        /// <summary>
        /// Looked up on each access, so it always follows the id most recently passed to
        /// SetupCardId. cardId is excluded from JSON, so it stays zero until that call.
        /// </summary>
        public Scripts.Data.StaticData.Card.CardData CardData { get { return Scripts.Data.StaticData.GameDatabase.Instance.GetCardByUid(cardId); } }

        /// <summary>
        /// Returns the infrastructure type needed by this vehicle to drive around the city
        /// </summary>
        public Scripts.Enums.InfrastructureCompositeType GetInfrastructureType()
        {
            switch (InfrastructureGroup)
            {
                // Road and Rail map to the composite types of the same name. Tram needs RoadTram.
                case InfrastructureGroupEnum.Road:
                    return Scripts.Enums.InfrastructureCompositeType.Road;
                case InfrastructureGroupEnum.Rail:
                    return Scripts.Enums.InfrastructureCompositeType.Rail;
                case InfrastructureGroupEnum.Tram:
                    return Scripts.Enums.InfrastructureCompositeType.RoadTram;
                // Special and any unlisted group both give None.
                case InfrastructureGroupEnum.Special:
                    return Scripts.Enums.InfrastructureCompositeType.None;
                default:
                    return Scripts.Enums.InfrastructureCompositeType.None;
            }
        }

        /// <summary>
        /// The only place cardId is set, because deserialization skips that field.
        /// </summary>
        public void SetupCardId(int id)
        {
            this.cardId = id;
        }
    }
}
