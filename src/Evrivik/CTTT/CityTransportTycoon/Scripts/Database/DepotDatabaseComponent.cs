/*
 * Loads DepotData entries keyed by int from the Depots JSON file into a dictionary wrapped in a
 * DepotDatabaseFile.
 */
using System;
using System.Collections.Generic;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData.World.Entities;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Database;
using Evrivik.Core.Database;
using Evrivik.Core.SaveSystem;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Database
{
    public class DepotDatabaseComponent : BaseDatabaseComponent
    {
        public DepotDatabaseComponent() : base(true)
        {
        }

        public override string                                      Filename      => $"Depots";
        /// <summary>
        /// If Data is null or is not a DepotDatabaseFile, the cast yields null and accessing .Data
        /// throws NullReferenceException.
        /// </summary>
        public Dictionary<int, DepotData> TypedData => (Data as DepotDatabaseFile).Data;
        public override LoadType                                    LoadType      => LoadType.JSON;
        protected override System.Type                              DataType      => typeof(Dictionary<int, DepotData>);

        public override bool LoadFromJSON(string jsonString)
        {
            // Each call builds a new wrapper, which discards any dictionary from an earlier load.
            Data = new DepotDatabaseFile
            {
             Data = ConvertJsonToObject<Dictionary<int, DepotData>>(jsonString)
            };

            // Verification comes before the load-complete notification. The method reports
            // IsLoaded as it stands after both.
            VerifyData(TypedData);
            InvokeLoadComplete();
            
            return IsLoaded;
        }
    }
}
