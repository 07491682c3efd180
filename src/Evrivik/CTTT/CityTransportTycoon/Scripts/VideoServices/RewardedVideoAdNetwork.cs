// Stand-in for the ironSource rewarded-video network: no ad is ever ready.
namespace Evrivik.CTTT.CityTransportTycoon.Scripts.VideoServices
{
    public static class RewardedVideoAdNetwork
    {
        public static bool IsRewardedVideoAvailable(string placement)
        {
            return false;
        }
    }
}
