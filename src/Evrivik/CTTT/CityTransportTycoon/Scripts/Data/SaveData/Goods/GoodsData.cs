/*
 * Describes a good as lockable content: TinyJSON fills the two unlock properties and the private
 * resource type, and instances sort by uid.
 */
using System;
using TinyJSON;
using Evrivik.Core.ContentAvailabilityManager;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.SaveData;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData;
using Evrivik.CTTT.CityTransportTycoon.Scripts.GeneratedEnums;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Data.SaveData.Goods
{
    public class GoodsData : BaseData, IComparable, ILockableContent
    {
        [Include]
        public int contentUnlockCondition { get; set; }
        [Include]
        public int unlockValue { get; set; }
        [Include]
        private ResourceTypeEnum resourceType = ResourceTypeEnum.None;

        /// <summary>
        /// The ILockableContent Id is the uid as text. It is excluded from serialization, so it is
        /// always derived and never stored.
        /// </summary>
        [Exclude]
        string ILockableContent.Id => uid.ToString();

        [Exclude]
        public ResourceTypeEnum ResourceType => resourceType;

        /// <summary>
        /// Orders by uid, so 3 sorts before 7. Any other type, null included, throws
        /// ArgumentException because the is check fails.
        /// </summary>
        public int CompareTo(object obj)
        {
            if (obj is GoodsData)
            {
                GoodsData compareTo = (GoodsData)obj;
                return uid.CompareTo(compareTo.uid);
            }

            throw new ArgumentException("[GoodsData::CompareTo] Object is not a GoodsData");
        }
    }
}
