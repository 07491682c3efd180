/*
 * Loads Reward entries keyed by int from the Rewards JSON file into a dictionary wrapped in a
 * RewardDatabaseFile.
 */
using System;
using System.Collections.Generic;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData.Rewards;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Database;
using Evrivik.Core.Database;
using Evrivik.Core.SaveSystem;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Database
{
    public class RewardDatabaseComponent : BaseDatabaseComponent
    {
        public RewardDatabaseComponent() : base(true)
        {
        }

        public override string                                Filename      => $"Rewards";
        /// <summary>
        /// If Data is null or is not a RewardDatabaseFile, the cast gives null and the .Data access
        /// throws NullReferenceException.
        /// </summary>
        public Dictionary<int, Reward> TypedData => (Data as RewardDatabaseFile).Data;
        public override LoadType                              LoadType      => LoadType.JSON;
        protected override System.Type                        DataType      => typeof(Dictionary<int, RewardBundle>);

        public override bool LoadFromJSON(string jsonString)
        {
            // A new wrapper replaces the previous one on each load, so earlier rewards are not
            // kept.
            Data = new RewardDatabaseFile
            {
             Data = ConvertJsonToObject<Dictionary<int, Reward>>(jsonString)
            };

            // The rewards are verified before listeners are notified. The method returns IsLoaded
            // after both calls.
            VerifyData(TypedData);
            InvokeLoadComplete();
            
            return IsLoaded;
        }
    }
}
