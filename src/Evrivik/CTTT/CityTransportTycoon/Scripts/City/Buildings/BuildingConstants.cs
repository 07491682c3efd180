/*
 * Holds fixed building values, a construction time of 20 and a level cap of 3, shared as
 * compile-time constants.
 */
namespace Evrivik.CTTT.CityTransportTycoon.Scripts.City.Buildings {
    public class BuildingConstants {
        public const float BUILDING_CONSTRUCTION_TIME = 20f;
        public const int MAX_RCITBUILDING_LEVEL = 3;
    }
}
