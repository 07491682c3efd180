/*
 * Gives the Animation view id the same value as CardDetailsView.
 */
namespace Copper.Module.ViewManagerSystem
{
    public enum ViewIDs
    {
        Animation = Evrivik.CTTT.CityTransportTycoon.Scripts.Views.Constants.View.CardDetailsView
    }
}
