/*
 * Loads ParkData entries keyed by int from the Parks JSON file into a dictionary wrapped in a
 * ParkDatabaseFile.
 */
using System;
using System.Collections.Generic;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData.World.Entities;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Database;
using Evrivik.Core.Database;
using Evrivik.Core.SaveSystem;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Database
{
    public class ParkDatabaseComponent : BaseDatabaseComponent
    {
        public ParkDatabaseComponent() : base(true)
        {
        }

        public override string                                   Filename      => $"Parks";
        /// <summary>
        /// If Data is null or is not a ParkDatabaseFile, the cast gives null and accessing .Data
        /// throws NullReferenceException.
        /// </summary>
        public Dictionary<int, ParkData> TypedData => (Data as ParkDatabaseFile).Data;
        public override LoadType                                 LoadType      => LoadType.JSON;
        protected override System.Type                           DataType      => typeof(Dictionary<int, ParkData>);

        public override bool LoadFromJSON(string jsonString)
        {
            // Each load builds a new wrapper, which discards any parks from an earlier load.
            Data = new ParkDatabaseFile
            {
             Data = ConvertJsonToObject<Dictionary<int, ParkData>>(jsonString)
            };

            // The dictionary is verified before listeners learn the load finished. The return
            // value is IsLoaded after both.
            VerifyData(TypedData);
            InvokeLoadComplete();
            
            return IsLoaded;
        }
    }
}
