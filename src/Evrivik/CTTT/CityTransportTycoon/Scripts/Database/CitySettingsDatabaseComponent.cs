/*
 * Loads one CitySettingsData object from the CitySettingsData JSON file, whose top level is an
 * array of such objects.
 */
using System;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData.Settings;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Database;
using Evrivik.Core.Database;
using Evrivik.Core.SaveSystem;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Database
{
    public class CitySettingsDatabaseComponent : BaseDatabaseComponent
    {
        public CitySettingsDatabaseComponent() : base(true)
        {
        }

        public override string       Filename      => $"CitySettingsData";
        /// <summary>
        /// This cast has no wrapper behind it, so it returns null instead of throwing when Data is
        /// not a CitySettingsData.
        /// </summary>
        public CitySettingsData TypedData => Data as CitySettingsData;
        public override LoadType     LoadType      => LoadType.JSON;
        protected override Type      DataType      => typeof(CitySettingsData);

        public override bool LoadFromJSON(string jsonString)
        {
            var data = ConvertJsonToObject<CitySettingsData[]>(jsonString);
            // Only the first element is kept and the rest are ignored. An empty array throws
            // IndexOutOfRangeException, and a null result throws NullReferenceException, both
            // before Data is assigned.
            Data = data[0];

            VerifyData(TypedData);
            InvokeLoadComplete();
            
            return IsLoaded;
        }
    }
}
