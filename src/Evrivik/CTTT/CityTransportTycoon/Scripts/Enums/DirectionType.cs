/*
 * The four compass sides, plus None and Capital as extra values.
 */
namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Enums {
    public enum DirectionType {
        None,
        West,
        North,
        East,
        South,
        Capital
    }
}
