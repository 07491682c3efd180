/*
 * Loads InfrastructureStatsData entries keyed by int from the Infrastructure JSON file into a
 * dictionary wrapped in an InfrastructureStatDatabaseFile.
 */
using System;
using System.Collections.Generic;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData.World.Infrastructure;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Database;
using Evrivik.Core.Database;
using Evrivik.Core.SaveSystem;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Database
{
    public class InfrastructureStatsDatabaseComponent : BaseDatabaseComponent
    {
        public InfrastructureStatsDatabaseComponent() : base(true)
        {
        }

        public override string                                               Filename      => $"Infrastructure";
        /// <summary>
        /// If Data is null or is not an InfrastructureStatDatabaseFile, the as-cast produces null
        /// and the .Data access throws NullReferenceException.
        /// </summary>
        public Dictionary<int, InfrastructureStatsData> TypedData => (Data as InfrastructureStatDatabaseFile).Data;
        public override LoadType                                             LoadType      => LoadType.JSON;
        protected override System.Type                                       DataType      => typeof(Dictionary<int, InfrastructureStatsData>);

        public override bool LoadFromJSON(string jsonString)
        {
            // Every load assigns a new wrapper, so earlier statistics are replaced rather than
            // merged.
            Data = new InfrastructureStatDatabaseFile
            {
             Data = ConvertJsonToObject<Dictionary<int, InfrastructureStatsData>>(jsonString)
            };

            // The new dictionary is verified first and then load completion is announced. The
            // method returns IsLoaded as it stands after those two steps.
            VerifyData(TypedData);
            InvokeLoadComplete();
            
            return IsLoaded;
        }
    }
}
