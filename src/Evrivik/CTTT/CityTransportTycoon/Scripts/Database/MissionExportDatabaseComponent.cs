/*
 * Loads MissionExportData entries keyed by int from the MissionTable JSON file into a dictionary
 * wrapped in a MissionDatabaseFile.
 */
using System;
using System.Collections.Generic;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData.Mission;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Database;
using Evrivik.Core.Database;
using Evrivik.Core.SaveSystem;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Database
{
    public class MissionExportDatabaseComponent : BaseDatabaseComponent
    {
        public MissionExportDatabaseComponent() : base(true)
        {
        }

        public override string                                         Filename      => $"MissionTable";
        /// <summary>
        /// If Data is null or is not a MissionDatabaseFile, the as-cast yields null and the .Data
        /// access throws NullReferenceException.
        /// </summary>
        public Dictionary<int, MissionExportData> TypedData => (Data as MissionDatabaseFile).Data;
        public override LoadType                                       LoadType      => LoadType.JSON;
        protected override System.Type                                 DataType      => typeof(Dictionary<int, MissionExportData>);

        public override bool LoadFromJSON(string jsonString)
        {
            // A new wrapper is assigned on every load, so missions from a previous load are
            // replaced rather than added to.
            Data = new MissionDatabaseFile
            {
             Data = ConvertJsonToObject<Dictionary<int, MissionExportData>>(jsonString)
            };

            // Verification comes before load completion is announced. The method returns IsLoaded
            // as it stands after both steps.
            VerifyData(TypedData);
            InvokeLoadComplete();
            
            return IsLoaded;
        }
    }
}
