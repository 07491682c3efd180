/*
 * Commands to show a level up, a card level up or a card opening.
 */
namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Common.Events
{
    public enum PayoffCommandEvent
    {
        ShowLevelUp,
        ShowCardLevelUp,
        ShowCardOpening
    }
}
