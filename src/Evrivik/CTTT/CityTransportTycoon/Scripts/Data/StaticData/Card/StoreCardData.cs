/*
 * Serializable store card row with display name and seasonal text, where IsValid reports only the
 * live flag.
 */
using System;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData.Card
{
    [Serializable]
    public class StoreCardData : BaseData
    {
        public bool isLive;
        public string displayName;
        public string seasonal;

        public string DisplayName => displayName;
        public string Seasonal => seasonal;

        public bool IsValid()
        {
            return isLive;
        }
    }
}
