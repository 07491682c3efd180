/*
 * Loads the BuildingLimit JSON, a list of player-level and limit rows, into a dictionary from
 * player level to building limit. It stores that dictionary in a BuildingLimitDatabaseFile,
 * verifies it and signals completion.
 */
using Evrivik.Core.Database;
using Evrivik.Core.SaveSystem;
using System;
using System.Collections.Generic;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Database
{
    public class BuildingLimitDatabaseComponent : BaseDatabaseComponent
    {
        public BuildingLimitDatabaseComponent() : base(true) { }

        public override string Filename { get { return "BuildingLimit"; } }

        public Dictionary<int, int> TypedData { get { return (this.Data as BuildingLimitDatabaseFile).Data; } }

        public override LoadType LoadType { get { return LoadType.JSON; } }

        protected override Type DataType { get { return typeof(Dictionary<int, int>); } }

        public override bool LoadFromJSON(string jsonString)
        {
            List<BuildingLimitData> listData = ConvertJsonToObject<List<BuildingLimitData>>(jsonString);

            // Create the dictionnary with the key defined as the player level and the value the building limit.
            Dictionary<int, int> dict = new Dictionary<int, int>();

            // Duplicate levels keep the last row: rows {1, 5} and {1, 8} leave level 1 mapped to
            // 8. An empty list gives an empty dictionary.
            for(int i=0; i<listData.Count; i++)
            {
                dict[listData[i].PlayerLevel] = listData[i].Limit;
            }

            this.Data = new BuildingLimitDatabaseFile
            {
                Data = dict
            };

            // Data is assigned before verification because TypedData reads through it. IsLoaded is
            // read from the base class after these calls.
            VerifyData<Dictionary<int, int>>(this.TypedData);
            InvokeLoadComplete();

            return IsLoaded;
        }

        /// <summary>
        /// Row shape of the JSON array before it is turned into the level-to-limit dictionary.
        /// </summary>
        [Serializable]
        protected class BuildingLimitData
        {
            public int PlayerLevel;
            public int Limit;
        }
    }
}
