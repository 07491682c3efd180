/*
 * Parses the CardPackData JSON into an int-keyed dictionary of card packs. It wraps the dictionary
 * in a CardPackDatabaseFile, verifies it and calls InvokeLoadComplete, after which TypedData
 * exposes the dictionary.
 */
using Evrivik.Core.Database;
using Evrivik.Core.SaveSystem;
using System;
using System.Collections.Generic;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData.Pack;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Database
{
    public class CardPackDatabaseComponent : BaseDatabaseComponent
    {
        public CardPackDatabaseComponent() : base(true) { }

        public override string Filename { get { return "CardPackData"; } }

        /// <summary>
        /// Reads through Data, so it is usable only once LoadFromJSON has set the wrapper.
        /// </summary>
        public Dictionary<int, CardPackData> TypedData { get { return (this.Data as CardPackDatabaseFile).Data; } }

        public override LoadType LoadType { get { return LoadType.JSON; } }

        protected override Type DataType { get { return typeof(Dictionary<int, CardPackData>); } }

        public override bool LoadFromJSON(string jsonString)
        {
            // Keys come straight from the JSON object, with no rebuilding step, unlike the
            // building-limit loader.
            this.Data = new CardPackDatabaseFile
            {
                Data = ConvertJsonToObject<Dictionary<int, CardPackData>>(jsonString)
            };

            VerifyData<Dictionary<int, CardPackData>>(this.TypedData);
            InvokeLoadComplete();

            return IsLoaded;
        }
    }
}
