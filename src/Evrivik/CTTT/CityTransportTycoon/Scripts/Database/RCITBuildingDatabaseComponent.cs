/*
 * Loads RCITBuildingData entries keyed by int from the RCITBuildings JSON file into a dictionary
 * wrapped in an RCITBuildingDatabaseFile.
 */
using System;
using System.Collections.Generic;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData.World.Entities;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Database;
using Evrivik.Core.Database;
using Evrivik.Core.SaveSystem;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Database
{
    public class RCITBuildingDatabaseComponent : BaseDatabaseComponent
    {
        public RCITBuildingDatabaseComponent() : base(true)
        {
        }

        public override string                                            Filename      => $"RCITBuildings";
        /// <summary>
        /// Reading this while Data is null or is not an RCITBuildingDatabaseFile throws
        /// NullReferenceException, because the as-cast produces null.
        /// </summary>
        public Dictionary<int, RCITBuildingData> TypedData => (Data as RCITBuildingDatabaseFile).Data;
        public override LoadType                                          LoadType      => LoadType.JSON;
        protected override System.Type                                    DataType      => typeof(Dictionary<int, RCITBuildingData>);

        public override bool LoadFromJSON(string jsonString)
        {
            // Every load assigns a new wrapper, so building entries from a previous load are not
            // kept.
            Data = new RCITBuildingDatabaseFile
            {
             Data = ConvertJsonToObject<Dictionary<int, RCITBuildingData>>(jsonString)
            };

            // The building data is verified first, and then load completion is announced. The
            // method returns IsLoaded as left by those calls.
            VerifyData(TypedData);
            InvokeLoadComplete();
            
            return IsLoaded;
        }
    }
}
