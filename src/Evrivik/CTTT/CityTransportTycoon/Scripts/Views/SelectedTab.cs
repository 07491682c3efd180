/*
 * Selectable tabs; General comes first and is the default zero value.
 */
namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Views
{
    public enum SelectedTab
    {
        General,
        Options,
        Versions,
        Languages
    }
}
