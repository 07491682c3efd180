/*
 * Names the analytics events the game can report: errors, tutorial steps, purchases, card pack
 * sources, card openings and video ad outcomes.
 */
namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Common.Events
{
    public enum AnalyticEvents
    {
        GameError,
        TutorialStepComplete,
        InAppPurchase,
        CardPackFromShop,
        CardPackFromMission,
        CardPackFromVideo,
        CardPackFromFreeBundle,
        CardOpeningComplete,
        CardOpeningSkipped,
        VideoAdsCompleted,
        VideoAdsCancelled
    }
}
