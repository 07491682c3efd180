/*
 * Loads RewardBundle entries keyed by int from the RewardBundles JSON file into a dictionary
 * wrapped in a RewardBundleDatabaseFile.
 */
using System;
using System.Collections.Generic;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData.Rewards;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Database;
using Evrivik.Core.Database;
using Evrivik.Core.SaveSystem;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Database
{
    public class RewardBundleDatabaseComponent : BaseDatabaseComponent
    {
        public RewardBundleDatabaseComponent() : base(true)
        {
        }

        public override string                                      Filename      => $"RewardBundles";
        /// <summary>
        /// If Data is null or is not a RewardBundleDatabaseFile, the as-cast yields null and
        /// reading .Data throws NullReferenceException.
        /// </summary>
        public Dictionary<int, RewardBundle> TypedData => (Data as RewardBundleDatabaseFile).Data;
        public override LoadType                                    LoadType      => LoadType.JSON;
        protected override System.Type                              DataType      => typeof(Dictionary<int, RewardBundle>);

        public override bool LoadFromJSON(string jsonString)
        {
            // Each call replaces the wrapper, so bundles from an earlier load are dropped rather
            // than merged.
            Data = new RewardBundleDatabaseFile
            {
             Data = ConvertJsonToObject<Dictionary<int, RewardBundle>>(jsonString)
            };

            // Verification runs before the load-complete notification. The result is IsLoaded as
            // it stands after both calls.
            VerifyData(TypedData);
            InvokeLoadComplete();
            
            return IsLoaded;
        }
    }
}
