/*
 * Holds a string-to-string table for one language. The table is loaded from a JSON file whose name
 * is the language value given to the constructor.
 */
using System;
using System.Collections.Generic;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Database;
using Evrivik.Core.SaveSystem;

namespace Evrivik.Core.Database
{
    public class LocalizationDatabaseComponent : BaseDatabaseComponent
    {
        private readonly string language;

        /// <summary>
        /// The component registers itself with DatabaseLoader on construction. It also seeds an
        /// empty dictionary, so TypedData returns an empty table before any JSON is loaded instead
        /// of throwing.
        /// </summary>
        public LocalizationDatabaseComponent(string language) : base(false)
        {
            this.language = language;
            DatabaseLoader.RegisterDatabaseComponent(this);
            Data = new LocalizationDatabaseFile
            {
             Data = new Dictionary<string, string>()
            };
        }

        public override string                     Filename => language;
        public Dictionary<string, string> TypedData => (Data as LocalizationDatabaseFile).Data;
        protected override System.Type             DataType => typeof(Dictionary<string, string>);
        public override LoadType                   LoadType => LoadType.JSON;

        public override bool LoadFromJSON(string jsonString)
        {
            // A load replaces the whole dictionary. Keys from the seeded or earlier table are not
            // merged with the new ones.
            Data = new LocalizationDatabaseFile
            {
                Data = ConvertJsonToObject<Dictionary<string, string>>(jsonString)
            };

            // The new table is verified before load completion is announced. The result is
            // IsLoaded after both calls.
            VerifyData(TypedData);
            InvokeLoadComplete();
            
            return IsLoaded;
        }
    }
}
