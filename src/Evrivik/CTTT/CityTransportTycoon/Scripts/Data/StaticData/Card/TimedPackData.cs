using System;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData.Card
{
    /// <summary>
    /// A reward bundle that can be collected again once its cooldown (seconds) has passed.
    /// </summary>
    [Serializable]
    public class TimedPackData : BaseData
    {
        public string titleLocId;
        public int rewardId;
        public int cooldown;
    }
}
