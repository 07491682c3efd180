/*
 * Names the two states of transport-line input: drawing and erasing a route.
 */
namespace Evrivik.CTTT.CityTransportTycoon.Scripts.City.InputModes
{
    public enum TransportLinesInputModeStateId
    {
        DrawRoute,
        EraseRoute
    }
}
