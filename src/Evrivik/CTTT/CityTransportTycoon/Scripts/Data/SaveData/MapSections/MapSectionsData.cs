/*
 * Describes a map section the same way: a lockable record whose unlock fields and private section
 * enum come from TinyJSON, with the enum read through MapSection.
 */
using System;
using Evrivik.Core.ContentAvailabilityManager;
using TinyJSON;
using Evrivik.CTTT.CityTransportTycoon.Scripts.GeneratedEnums;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Data.SaveData.MapSections
{
    public class MapSectionsData : StaticData.BaseData, IComparable, ILockableContent
    {
        [Include]
        public int contentUnlockCondition { get; set; }
        [Include]
        public int unlockValue { get; set; }
        [Include]
        private MapSectionsEnum mapSection = MapSectionsEnum.None;

        [Exclude]
        string ILockableContent.Id => uid.ToString();

        [Exclude]
        public MapSectionsEnum MapSection => mapSection;

        /// <summary>
        /// Sorts by uid alone. A null or foreign argument throws ArgumentException rather than
        /// returning a value.
        /// </summary>
        public int CompareTo(object obj)
        {
            if (obj is MapSectionsData)
            {
                MapSectionsData compareTo = (MapSectionsData)obj;
                return uid.CompareTo(compareTo.uid);
            }

            throw new ArgumentException("[MapSectionsData::CompareTo] Object is not a MapSectionsData");
        }
    }
}
