/*
 * Left or right lane choice; Count equals two, the number of options.
 */
namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Enums
{
    public enum TwoLanePreference
    {
        Left,
        Right,
        Count
    }
}
