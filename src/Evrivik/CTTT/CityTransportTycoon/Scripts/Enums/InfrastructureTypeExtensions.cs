/*
 * IsGround also treats None and Invalid as ground, so it is true for every value except the road
 * and rail kinds.
 */
namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Enums
{
    /// <summary>
    /// Infrastructure types.
    /// </summary>
    public static class InfrastructureTypeExtensions
    {
        public static bool IsGround(this InfrastructureType type)
        {
            return (
                type == InfrastructureType.Ground ||
                type == InfrastructureType.Invalid ||
                type == InfrastructureType.None);
        }
    }
}
