/*
 * Left, middle or right lane choice; Count equals three, the number of options.
 */
namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Enums
{
    public enum ThreeLanePreference
    {
        Left,
        Middle,
        Right,
        Count
    }
}
