/*
 * Seven input modes; a default or unset value is Overview, the zero member.
 */
namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Enums
{
    public enum InputModeId
    {
        Overview,
        Infrastructure,
        TransportLine,
        Building,
        SelectBuilding,
        Heatmap,
        WorldLocked
    }
}
