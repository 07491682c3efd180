/*
 * Quarter-turn rotations in ninety-degree steps, starting from zero.
 */
namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Enums
{
    public enum RotationAngle
    {
        Rotated_0,
        Rotated_90,
        Rotated_180,
        Rotated_270
    }
}
