
/*
 * Dialog callback; invoking it with no argument passes null as data.
 */
namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Views.Dialogs
{
    public delegate void GameDialogCallback(object data = null);
}
