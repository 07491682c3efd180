/*
 * Loads CityVehicleData entries keyed by int from the VehicleDecor JSON file into a dictionary
 * wrapped in a DecorationVehicleDatabaseFile.
 */
using System;
using System.Collections.Generic;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData.Vehicles;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Database;
using Evrivik.Core.Database;
using Evrivik.Core.SaveSystem;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Database
{
    public class CityVehicleDatabaseComponent : BaseDatabaseComponent
    {
        public CityVehicleDatabaseComponent() : base(true)
        {
        }

        public override string                                  Filename => $"VehicleDecor";
        /// <summary>
        /// If Data is null or is not a DecorationVehicleDatabaseFile, the as-cast gives null and
        /// reading .Data throws NullReferenceException.
        /// </summary>
        public Dictionary<int, CityVehicleData> TypedData => (Data as DecorationVehicleDatabaseFile).Data;
        public override LoadType                                LoadType => LoadType.JSON;
        protected override System.Type                          DataType => typeof(CityVehicleData);

        public override bool LoadFromJSON(string jsonString)
        {
            // Each load replaces Data with a new wrapper, so entries from an earlier load are not
            // kept.
            Data = new DecorationVehicleDatabaseFile
            {
             Data = ConvertJsonToObject<Dictionary<int, CityVehicleData>>(jsonString)
            };

            // Verification runs before listeners are told the load finished. The result is
            // IsLoaded after both calls.
            VerifyData(TypedData);
            InvokeLoadComplete();
            
            return IsLoaded;
        }
    }
}
