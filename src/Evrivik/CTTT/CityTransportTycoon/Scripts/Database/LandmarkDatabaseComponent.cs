/*
 * Loads LandmarkData entries keyed by int from the Landmarks JSON file into a dictionary wrapped
 * in a LandmarkDatabaseFile.
 */
using System;
using System.Collections.Generic;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData.World.Entities;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Database;
using Evrivik.Core.Database;
using Evrivik.Core.SaveSystem;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Database
{
    public class LandmarkDatabaseComponent : BaseDatabaseComponent
    {
        public LandmarkDatabaseComponent() : base(true)
        {
        }

        public override string                                         Filename      => $"Landmarks";
        /// <summary>
        /// If Data is null or is not a LandmarkDatabaseFile, the cast returns null and reading
        /// .Data throws NullReferenceException.
        /// </summary>
        public Dictionary<int, LandmarkData> TypedData => (Data as LandmarkDatabaseFile).Data;
        public override LoadType                                       LoadType      => LoadType.JSON;
        protected override System.Type                                 DataType      => typeof(Dictionary<int, LandmarkData>);

        public override bool LoadFromJSON(string jsonString)
        {
            // A new wrapper replaces the old one on each load, so landmarks from earlier loads are
            // dropped.
            Data = new LandmarkDatabaseFile
            {
             Data = ConvertJsonToObject<Dictionary<int, LandmarkData>>(jsonString)
            };

            // Verification runs before the load-complete notification. The returned flag is
            // IsLoaded after both calls.
            VerifyData(TypedData);
            InvokeLoadComplete();
            
            return IsLoaded;
        }
    }
}
