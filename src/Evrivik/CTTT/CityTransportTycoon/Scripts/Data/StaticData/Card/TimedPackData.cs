/*
 * Serializable row holding a timed pack's title key, reward id and cooldown.
 */
using System;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData.Card
{
    [Serializable]
    public class TimedPackData : BaseData
    {
        public string titleLocId;
        public int rewardId;
        public int cooldown;
    }
}
