/*
 * Two serialized reward records: a Reward carrying a type and an integer value, and a RewardBundle
 * carrying an int array, each with an isLive flag.
 */
using System;
using Evrivik.CTTT.CityTransportTycoon.Scripts.GeneratedEnums;
using TinyJSON;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData.Rewards
{
    [Serializable]
    public class Reward : BaseData
    {
        [Include]
        public bool isLive;

        [Include]
        public RewardTypeEnum type;

        [Include]
        public int value;
    }

    [Serializable]
    public class RewardBundle : BaseData
    {
        [Include]
        public bool isLive;

        [Include]
        public int[] rewards;
    }
}
