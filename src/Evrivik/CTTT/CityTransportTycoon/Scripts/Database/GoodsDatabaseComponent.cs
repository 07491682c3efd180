/*
 * Loads GoodsData entries keyed by int from the Goods JSON file into a dictionary wrapped in a
 * GoodsDatabaseFile.
 */
using System;
using System.Collections.Generic;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.SaveData.Goods;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Database;
using Evrivik.Core.Database;
using Evrivik.Core.SaveSystem;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Database
{
    public class GoodsDatabaseComponent : BaseDatabaseComponent
    {
        public GoodsDatabaseComponent() : base(true)
        {
        }

        public override string                                      Filename      => $"Goods";
        /// <summary>
        /// Accessing this while Data is null or is not a GoodsDatabaseFile throws
        /// NullReferenceException, because the as-cast yields null.
        /// </summary>
        public Dictionary<int, GoodsData> TypedData => (Data as GoodsDatabaseFile).Data;
        public override LoadType                                    LoadType      => LoadType.JSON;
        protected override System.Type                              DataType      => typeof(Dictionary<int, GoodsData>);

        public override bool LoadFromJSON(string jsonString)
        {
            // The wrapper is rebuilt on each load, so goods from a previous load are not kept.
            Data = new GoodsDatabaseFile
            {
             Data = ConvertJsonToObject<Dictionary<int, GoodsData>>(jsonString)
            };

            // The dictionary is verified before listeners hear the load finished. The result is
            // IsLoaded after both calls.
            VerifyData(TypedData);
            InvokeLoadComplete();
            
            return IsLoaded;
        }
    }
}
