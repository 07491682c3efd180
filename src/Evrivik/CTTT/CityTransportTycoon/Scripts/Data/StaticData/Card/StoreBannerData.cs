/*
 * Serializable store banner row holding a live flag, entity strings, and an unlock condition and
 * value; its uid serves as the lockable content id.
 */
using System;
using Evrivik.Core.ContentAvailabilityManager;
using TinyJSON;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData.Card
{
    [Serializable]
    public class StoreBannerData : BaseData, ILockableContent
    {
        public bool isLive;
        public string[] entities;
        public int contentUnlockCondition { get; set; }
        public int unlockValue { get; set; }

        [Exclude] string ILockableContent.Id => uid.ToString();
    }
}
