/*
 * Base class for saved world entities, together with landmark, park and RCIT building variants
 * that only name their static-data type. Each entity stores the id of its static record, an
 * instance id, a numbered name, a grid position and a rotation. The static Create helpers build an
 * instance of a given subclass and set its entityID. GetStaticData pairs that id with the
 * subclass's StaticDataType to fetch the record from GameDatabase, and GetAssetPath reads its path
 * through that record.
 */
namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Data.SaveData.World.Entities
{
    using Evrivik.Core.Singleton;
    using Evrivik.Core.SaveSystem;
    using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData;
    using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData.World.Entities;
    using System;
    using TinyJSON;

    #region Abstract Class - EntitySaveData

    [Serializable]
    public abstract class EntitySaveData : ISerializedData
    {
        /// <summary>
        /// Defaults keep every property non-null: an empty name, the zero point and Rotated_0.
        /// </summary>
        protected EntitySaveData()
        {
            NumberedName = string.Empty;
            GridPos = Core.Types.Point.zero;
            Rotation = Enums.RotationAngle.Rotated_0; 
        }

        /// <summary>
        /// Each subclass returns the static-data type that GetStaticData uses as its lookup
        /// category.
        /// </summary>
        public abstract Type StaticDataType { get; }

        #region Fields

        /// <summary>
        /// Id of the static record this entity is built from, set by Create.
        /// </summary>
        [Include]
        public int entityID;

        /// <summary>
        /// Set by EntityCollectionSaveData.Add, not by Create.
        /// </summary>
        [Include]
        public int entityInstanceID;

        #endregion

        #region Properties

        [Include]
        public string NumberedName
        {
            get;
            set;
        }

        [Include]
        public Core.Types.Point GridPos
        {
            get;
            set;
        }

        [Include]
        public Enums.RotationAngle Rotation
        {
            get;
            set;
        }

        #endregion

        /// <summary>
        /// Use this when the subclass is known at compile time; the new() constraint guarantees a
        /// parameterless constructor.
        /// </summary>
        public static T Create<T>(int entityID) where T : EntitySaveData, new()
        {
            T instance = new T();
            instance.entityID = entityID;
            return instance;
        }

        /// <summary>
        /// Use this when the subclass is only known at run time. Activator needs a public
        /// parameterless constructor on t, and the cast throws if t is not an EntitySaveData.
        /// </summary>
        public static EntitySaveData Create(Type t, int entityID)
        {
            EntitySaveData instance = (EntitySaveData)Activator.CreateInstance(t);
            instance.entityID = entityID;
            return instance;
        }

        /// <summary>
        /// Looks the record up by StaticDataType and entityID, so GameDatabase.Instance must
        /// already hold the data.
        /// </summary>
        public StaticData.World.Entities.EntityData GetStaticData()
        {
            return GameDatabase.Instance.GetEntityDataByUID(StaticDataType, entityID);
        }

        /// <summary>
        /// Virtual, so a subclass can give its own path; by default the path comes from the static
        /// record.
        /// </summary>
        public virtual string GetAssetPath()
        {
            return GetStaticData().GetAssetPath();
        }
}

    #endregion
}

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Data.SaveData.World.Entities
{
    using System;
    using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData.World.Entities;
    using TinyJSON;

    [Serializable]
    public class LandmarkSaveData : EntitySaveData
    {
        public LandmarkSaveData()
        {
        }

        public override Type StaticDataType
        {
            get
            {
                return typeof(LandmarkData);
            }
        }
    }
}

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Data.SaveData.World.Entities
{
    using System;
    using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData.World.Entities;
    using TinyJSON;

    [Serializable]
    public class ParkSaveData : EntitySaveData
    {
        public ParkSaveData()
        {
        }

        public override Type StaticDataType
        {
            get
            {
                return typeof(ParkData);
            }
        }
    }
}

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Data.SaveData.World.Entities
{
    using System;
    using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData.World.Entities;
    using TinyJSON;

    /// <summary>
    /// Like the landmark and park variants, it only differs from the base by reading its static
    /// data as RCITBuildingData.
    /// </summary>
    [Serializable]
	public class RCITBuildingSaveData : EntitySaveData
    {
        public RCITBuildingSaveData()
        {
        }

        public override Type StaticDataType
        {
            get
            {
                return typeof(RCITBuildingData);
            }
        }
    }
}
