/*
 * Serializable list of unlock records, one per content item; TinyJSON includes the list and
 * excludes the computed IsDefault flag.
 */
using Evrivik.Core.SaveSystem;
using System.Collections.Generic;
using TinyJSON;

namespace Evrivik.Core.ContentAvailabilityManager
{
    public class ContentAvailabilitySaveData : ISerializedData
    {
        [Include]
        public List<SaveDataStruct> ContentUnlockedStatusList;

        public ContentAvailabilitySaveData()
        {
            ContentUnlockedStatusList = new List<SaveDataStruct>();
        }

        public struct SaveDataStruct
        {
            public string type;
            public string ID;
            public bool isUnlocked;

            [Exclude]
            public bool IsDefault
            {
                get { return string.IsNullOrEmpty(type) && string.IsNullOrEmpty(ID); }
            }

            /// <summary>
            /// Equality ignores isUnlocked, so a lookup record built from only type and ID matches
            /// the stored entry whatever its flag; GetHashCode uses the same two fields.
            /// </summary>
            public override bool Equals(object obj)
            {
                SaveDataStruct r = (SaveDataStruct)obj;
                return r.type.Equals(type) && r.ID.Equals(ID);
            }

            public override int GetHashCode()
            {
                return (type + ID).GetHashCode();
            }
        }
    }
}
