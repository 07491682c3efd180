/*
 * Event identifiers for updated needs, updated capacity and resolved transport lines.
 */
namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Common.Events
{
    public enum TransportLineResolutionEvents
    {
        NeedsUpdated,
        CapacityUpdated,
        ResolvedLines
    }
}
