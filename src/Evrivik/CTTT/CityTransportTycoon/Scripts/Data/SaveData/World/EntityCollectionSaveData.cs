/*
 * Holds every saved world entity in four lists, one per entity type, and hands out instance ids.
 * Add tests the runtime type, appends the entity to the matching list and then stamps it with the
 * next value of a counter that is itself saved, so ids keep rising across saves and loads. Remove
 * uses the same type tests to take the entity out of its list. Before encoding and after decoding,
 * the collection walks only the depots and calls their conversion hooks, since the other shown
 * entity types have none.
 */
namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Data.SaveData.World
{
    using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.SaveData.World.Entities;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Diagnostics;
    using TinyJSON;
    using Evrivik.Core.SaveSystem;

    [Serializable]
    public class EntityCollectionSaveData : ISerializedData
    {
        /// <summary>
        /// All four lists start empty, and the id counter starts at zero.
        /// </summary>
        public EntityCollectionSaveData()
        {
            RCITBuildingSaveData = new List<Entities.RCITBuildingSaveData>();
            DepotSaveData = new List<DepotSaveData>();
            LandmarkSaveData = new List<LandmarkSaveData>();
            ParkSaveData = new List<ParkSaveData>();
        }

        #region Properties

        /// <summary>
        /// Used for RCI buildings/ defaut building entities
        /// </summary>
        [Include]
        public List<Entities.RCITBuildingSaveData> RCITBuildingSaveData { get; private set; }

        /// <summary>
        /// Used for depots
        /// </summary>
        [Include]
        public List<DepotSaveData> DepotSaveData { get; private set; }

        /// <summary>
        /// Used for landmarks
        /// </summary>
        [Include]
        public List<LandmarkSaveData> LandmarkSaveData { get; private set; }

        /// <summary>
        /// Used for parks
        /// </summary>
        [Include]
        public List<ParkSaveData> ParkSaveData { get; private set; }


        /// <summary>
        /// Used for giving unique entityInstanceIDs to all the EntitySaveData when adding it to this collection
        /// </summary>
        [Include]
        public int NextEntityInstanceId { get; private set; }

        #region IEnumerator

        /// <summary>
        /// Untyped enumerators over each list, so callers must cast Current, as the encode and
        /// decode hooks do for depots.
        /// </summary>
        public IEnumerator RCITBuildingSaveDataEnumerator
        {
            get { return RCITBuildingSaveData.GetEnumerator(); }
        }

        public IEnumerator DepotSaveDataEnumerator
        {
            get { return DepotSaveData.GetEnumerator(); }
        }

        public IEnumerator LandmarkSaveDataEnumerator
        {
            get { return LandmarkSaveData.GetEnumerator(); }
        }

        public IEnumerator ParkSaveDataEnumaerator
        {
            get { return ParkSaveData.GetEnumerator(); }
        }

        #endregion

        #endregion

        #region Methods

        /// <summary>
		///	Adds the supplied EntitySaveData to this collection
		/// </summary>
		/// <param name="saveData">The EntitySaveData to add to this collection</param>
		public void Add(EntitySaveData saveData)
        {
            // Null is rejected first, so no id is used for it.
            if (saveData == null)
                throw new ArgumentNullException("[EntitySaveDataCollection] - saveData in Add is Null!");

            // Types are tested in a fixed order. An unsupported type throws before an instance id
            // is taken, so the counter only advances for entities that were actually added.
            if (saveData is RCITBuildingSaveData)
            {
                RCITBuildingSaveData.Add(saveData as RCITBuildingSaveData);
            }
            else if (saveData is DepotSaveData)
            {
                DepotSaveData.Add(saveData as DepotSaveData);
            }
            else if (saveData is LandmarkSaveData)
            {
                LandmarkSaveData.Add(saveData as LandmarkSaveData);
            }
            else if (saveData is ParkSaveData)
            {
                ParkSaveData.Add(saveData as ParkSaveData);
            }
            else
                throw new ArgumentException(string.Format("[EntitySaveDataCollection] - Attampted to add unsupported EntitySaveData {0} to the EntitySaveDataCollection!",
                    saveData.GetType()));

            // Assign this EntitySaveData an entityInstanceId
            saveData.entityInstanceID = this.AcquireNextEntityInstanceId();
        }

        /// <summary>
        ///	Removes the supplied EntitySaveData from this collection
        /// </summary>
        /// <param name="saveData">The EntitySaveData to remove from this collection</param>
        public void Remove(EntitySaveData saveData)
        {
            // List.Remove does nothing if the entity is not in its list. The removed entity's id
            // is never handed out again, because the counter only goes up.
            if (saveData is RCITBuildingSaveData)
            {
                RCITBuildingSaveData.Remove(saveData as RCITBuildingSaveData);
            }
            else if (saveData is DepotSaveData)
            {
                DepotSaveData.Remove(saveData as DepotSaveData);
            }
            else if (saveData is LandmarkSaveData)
            {
                LandmarkSaveData.Remove(saveData as LandmarkSaveData);
            }
            else if (saveData is ParkSaveData)
            {
                ParkSaveData.Remove(saveData as ParkSaveData);
            }
            else
                throw new ArgumentException(string.Format("[EntitySaveDataCollection] - Attampted to remove unsupported EntitySaveData {0} from the EntitySaveDataCollection!",
                    saveData.GetType()));
        }

        /// <summary>
        /// Clears this collection of all EntitySaveData
        /// </summary>
        [Conditional("DEV")] // Can only call this conditional method in development mode 
        public void ClearAll()
        {
            // Because of the Conditional attribute, calls to ClearAll compile to nothing unless
            // DEV is defined where the call is compiled. Only the lists are cleared, and
            // NextEntityInstanceId keeps counting, so later entities still get ids above every
            // earlier one.
            RCITBuildingSaveData.Clear();
            DepotSaveData.Clear();
            LandmarkSaveData.Clear();
            ParkSaveData.Clear();
        }

        /// <summary>
        /// Increments before returning, so from a fresh collection the ids handed out are 1, 2, 3
        /// and so on. Because the method is public, ids taken outside Add also advance the counter.
        /// </summary>
        public int AcquireNextEntityInstanceId()
        {
            NextEntityInstanceId++;
            return NextEntityInstanceId;
        }
        #region Before / After Decode and Encode Methods

        /// <summary>
        /// Each depot converts its dates and vehicles into saveable fields before TinyJSON writes
        /// the lists.
        /// </summary>
        [BeforeEncode]
        private void BeforeEncode()
        {
            IEnumerator iterator = DepotSaveDataEnumerator;
            while (iterator.MoveNext())
            {
                DepotSaveData depotSaveData = (DepotSaveData)iterator.Current;
                depotSaveData.BeforeEncode();
            }

        }

        /// <summary>
        /// Runs after the lists are decoded. Each depot restores its dates and looks its vehicles
        /// up again in GameDatabase.
        /// </summary>
        [AfterDecode]
        private void AfterDecode()
        {
            IEnumerator iterator = DepotSaveDataEnumerator;
            while (iterator.MoveNext())
            {
                DepotSaveData depotSaveData = (DepotSaveData)iterator.Current;
                depotSaveData.AfterDecode();
            }
        }

        #endregion

        #endregion
    }
}
