/*
 * Loads StoreBannerData entries keyed by int from the ShopBanner JSON file into a dictionary
 * wrapped in a StoreBannerDatabaseFile.
 */
using System;
using System.Collections.Generic;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData.Card;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Database;
using Evrivik.Core.Database;
using Evrivik.Core.SaveSystem;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Database
{
    public class StoreBannerDatabaseComponent : BaseDatabaseComponent
    {
        public StoreBannerDatabaseComponent() : base(true)
        {
        }

        public override string Filename => $"ShopBanner";

        /// <summary>
        /// Reading this while Data is null or is not a StoreBannerDatabaseFile throws
        /// NullReferenceException, because the as-cast yields null.
        /// </summary>
        public Dictionary<int, StoreBannerData> TypedData => (Data as StoreBannerDatabaseFile).Data;

        public override LoadType LoadType => LoadType.JSON;

        protected override Type DataType => typeof(Dictionary<int, StoreBannerData>);

        public override bool LoadFromJSON(string jsonString)
        {
            // Each load swaps in a new wrapper, so banners from a previous load are discarded.
            Data = new StoreBannerDatabaseFile
            {
             Data = ConvertJsonToObject<Dictionary<int, StoreBannerData>>(jsonString)
            };

            // Verification comes before load completion is announced. The returned flag is
            // IsLoaded after both steps.
            VerifyData(TypedData);
            InvokeLoadComplete();
            
            return IsLoaded;
        }
    }
}
