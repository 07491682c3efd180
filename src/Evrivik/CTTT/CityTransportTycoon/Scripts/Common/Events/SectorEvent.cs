/*
 * Event identifiers for selecting a sector building and showing or hiding complementary display.
 */
namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Common.Events
{
    public enum SectorEvent
    {
        SectorBuildingSelected,
        ShowComplementary,
        HideComplementary
    }
}
