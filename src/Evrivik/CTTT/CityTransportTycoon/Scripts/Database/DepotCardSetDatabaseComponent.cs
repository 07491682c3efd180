/*
 * Loads a list of DepotCardSetData from the DepotCardSets JSON file into a
 * DepotCardSetDatabaseFile wrapper.
 */
using System;
using System.Collections.Generic;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData.Card;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Database;
using Evrivik.Core.Database;
using Evrivik.Core.SaveSystem;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Database
{
    public class DepotCardSetDatabaseComponent : BaseDatabaseComponent
    {
        public DepotCardSetDatabaseComponent() : base(true)
        {
        }

        public override string                                        Filename      => $"DepotCardSets";
        /// <summary>
        /// Reading this when Data is null or is not a DepotCardSetDatabaseFile throws
        /// NullReferenceException, because the as-cast yields null.
        /// </summary>
        public List<DepotCardSetData> TypedData => (Data as DepotCardSetDatabaseFile).Data;
        public override LoadType                                      LoadType      => LoadType.JSON;
        protected override System.Type                                DataType      => typeof(Dictionary<string, DepotCardSetData>);

        public override bool LoadFromJSON(string jsonString)
        {
            // A new wrapper replaces the previous one on every load, so nothing from an earlier
            // list carries over.
            Data = new DepotCardSetDatabaseFile
            {
             Data = ConvertJsonToObject<List<DepotCardSetData>>(jsonString)
            };

            // The list is verified before load completion is announced. The returned value is
            // IsLoaded as left by those calls.
            VerifyData(TypedData);
            InvokeLoadComplete();
            
            return IsLoaded;
        }
    }
}
