/*
 * Loads TimedPackData entries keyed by int from the TimedPack JSON file into a dictionary wrapped
 * in a TimedPackDatabaseFile.
 */
using System;
using System.Collections.Generic;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData.Card;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Database;
using Evrivik.Core.Database;
using Evrivik.Core.SaveSystem;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Database
{
    public class TimedPackDatabaseComponent : BaseDatabaseComponent
    {
        public TimedPackDatabaseComponent() : base(true)
        {
        }

        public override string                                    Filename      => $"TimedPack";
        /// <summary>
        /// If Data is null or is not a TimedPackDatabaseFile, the as-cast produces null and
        /// accessing .Data throws NullReferenceException.
        /// </summary>
        public Dictionary<int, TimedPackData> TypedData => (Data as TimedPackDatabaseFile).Data;
        public override LoadType                                  LoadType      => LoadType.JSON;
        protected override System.Type                            DataType      => typeof(Dictionary<int, TimedPackData>);

        public override bool LoadFromJSON(string jsonString)
        {
            // Every load assigns a new wrapper, so packs from an earlier load are replaced rather
            // than added to.
            Data = new TimedPackDatabaseFile
            {
             Data = ConvertJsonToObject<Dictionary<int, TimedPackData>>(jsonString)
            };

            // The packs are verified before listeners hear that the load finished. The method
            // returns IsLoaded as left by both calls.
            VerifyData(TypedData);
            InvokeLoadComplete();
            
            return IsLoaded;
        }
    }
}
