/*
 * Loads MapSectionsData entries keyed by int from the MapSections JSON file into a dictionary
 * wrapped in a MapSectionsDatabaseFile.
 */
using System;
using System.Collections.Generic;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.SaveData.MapSections;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Database;
using Evrivik.Core.Database;
using Evrivik.Core.SaveSystem;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Database
{
    public class MapSectionsDatabaseComponent : BaseDatabaseComponent
    {
        public MapSectionsDatabaseComponent() : base(true)
        {
        }

        public override string                                  Filename      => $"MapSections";
        /// <summary>
        /// Reading this while Data is null or is not a MapSectionsDatabaseFile throws
        /// NullReferenceException, because the as-cast gives null.
        /// </summary>
        public Dictionary<int, MapSectionsData> TypedData => (Data as MapSectionsDatabaseFile).Data;
        public override LoadType                                LoadType      => LoadType.JSON;
        protected override System.Type                          DataType      =>
            typeof(Dictionary<int, MapSectionsData>);

        public override bool LoadFromJSON(string jsonString)
        {
            // Each load swaps in a new wrapper, so sections from an earlier load are not merged
            // in.
            Data = new MapSectionsDatabaseFile
            {
             Data = ConvertJsonToObject<Dictionary<int, MapSectionsData>>(jsonString)
            };

            // The sections are verified before listeners are notified. The result is IsLoaded as
            // left by both calls.
            VerifyData(TypedData);
            InvokeLoadComplete();
            
            return IsLoaded;
        }
    }
}
