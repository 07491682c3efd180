/*
 * Adds nothing to BaseView; it only gives this view its own component type.
 */
namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Views
{
    public class SplashView : BaseView
    {
    }
}
