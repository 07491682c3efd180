/*
 * Loads an array of UpgradeData from the CitySettingsData JSON file and keeps it wrapped in a
 * CardParamterDatabaseFile.
 */
using System;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData.Card;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Database;
using Evrivik.Core.Database;
using Evrivik.Core.SaveSystem;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Database
{
    public class CitySettingDatabaseComponent : BaseDatabaseComponent
    {
        public CitySettingDatabaseComponent() : base(true)
        {
        }

        public override string       Filename      => $"CitySettingsData";
        /// <summary>
        /// If Data is null or is not a CardParamterDatabaseFile, the cast gives null and reading
        /// .Data throws NullReferenceException.
        /// </summary>
        public UpgradeData[] TypedData => (Data as CardParamterDatabaseFile).Data;
        public override LoadType     LoadType      => LoadType.JSON;
        protected override Type      DataType      => typeof(UpgradeData[]);

        public override bool LoadFromJSON(string jsonString)
        {
            Data = new CardParamterDatabaseFile
            {
             Data = ConvertJsonToObject<UpgradeData[]>(jsonString)
            };

            // The new array is verified first and listeners are notified second. The returned flag
            // is IsLoaded after both steps.
            VerifyData(TypedData);
            InvokeLoadComplete();
            
            return IsLoaded;
        }
    }
}
