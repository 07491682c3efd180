/*
 * Converts a RotationAngle to degrees for use as an Euler angle.
 */
using Evrivik.CTTT.CityTransportTycoon.Scripts.Enums;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Utils
{
    public static class GameUtils
    {
        public static float GetEulerAngle(RotationAngle angle)
        {
            switch (angle)
            {
                case RotationAngle.Rotated_90:
                    return 90f;
                case RotationAngle.Rotated_180:
                    return 180f;
                case RotationAngle.Rotated_270:
                    return 270f;
                // Every value not listed above, including any value added to the enum later, maps
                // to 0 degrees.
                default:
                    return 0f;
            }
        }
    }
}
