/*
 * Bit flags for what a tile carries. Each road kind includes the Road bit (2) plus its own bit, so
 * IsRoad matches all of them. Values like Road2LaneTo4Lane (2|4|8 = 14) mark transitions and
 * crossings. Water shares the zero value with None.
 */
namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Enums {
    [System.Flags]
    public enum InfrastructureCompositeType {
        None = 0,
        Water = None,
        Invalid = 1,
        Road = 2,
        Road2Lane = Road | 4,
        Road4Lane = Road | 8,
        Road6Lane = Road | 16,
        RoadBus = Road | 32,
        RoadTram = Road | 64,
        Rail = 128,
        Ground = 256,
        Road2LaneTo4Lane = Road2Lane | Road4Lane,
        Road4LaneTo6Lane = Road4Lane | Road6Lane,
        RailCrossing2Lane = Rail | Road2Lane,
        RailCrossing4Lane = Rail | Road4Lane,
        RailCrossing6Lane = Rail | Road6Lane,
        AllInfrastructure = Road2Lane | Road4Lane | Road6Lane | RoadBus | RoadTram | Rail
    }
}
