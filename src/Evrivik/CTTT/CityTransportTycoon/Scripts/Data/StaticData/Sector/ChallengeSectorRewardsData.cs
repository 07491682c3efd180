/*
 * Record of three integers whose private setters leave them to be filled only through
 * deserialization.
 */
using TinyJSON;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData.Sector
{
    public class ChallengeSectorRewardsData
    {
        [Include]
        public int MinPlayerLevel { get; private set; }

        [Include]
        public int BuildingSize { get; private set; }

        [Include]
        public int RewardBundleID { get; private set; }
    }
}
