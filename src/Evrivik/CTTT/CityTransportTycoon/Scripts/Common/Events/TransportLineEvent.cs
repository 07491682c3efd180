/*
 * Event identifiers for depot line updates, finished edits, active line redraws, and depot type
 * and capacity changes.
 */
namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Common.Events
{
    public enum TransportLineEvent
    {
        DepotLineUpdated,
        LineEditComplete,
        RedrawActiveLine,
        SelectedDepotTypeChanged,
        MaxCapacityChanged
    }
}
