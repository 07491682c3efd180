/*
 * Ground states a tile can carry, from None through Occupied and Automatic to Invalid.
 */
namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Enums
{
    public enum GroundType
    {
        None,
        Normal,
        Grass,
        Tarmac,
        Occupied,
        Automatic,
        Invalid
    }
}
