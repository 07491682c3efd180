namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Views
{
    /// <summary>
    /// The first screen, shown while the game connects.
    /// </summary>
    public class SplashView : BaseView
    {
    }
}
