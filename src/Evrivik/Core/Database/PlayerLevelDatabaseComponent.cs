/*
 * Loads the player level table from the JSON file named PlayerLevel into a list of
 * PlayerLevelData, wrapped in a PlayerLevelDatabaseFile.
 */
using System.Collections.Generic;
using Evrivik.Core.Events;
using PlayFab.ClientModels;
using System;
using Evrivik.Core.Player;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Database;
using Evrivik.Core.Debugging;

namespace Evrivik.Core.Database
{
    public class PlayerLevelDatabaseComponent : BaseDatabaseComponent
    {
        public override string Filename
        {
            get { return "PlayerLevel"; }
        }

        public List<PlayerLevelData> TypedData { get { return (Data as PlayerLevelDatabaseFile).Data;} }

        public override SaveSystem.LoadType LoadType { get { return SaveSystem.LoadType.JSON; } }

        protected override Type DataType { get { return typeof(PlayerLevelDatabaseFile); } }

        public PlayerLevelDatabaseComponent() : base(true)
        {

        }

        public override bool LoadFromJSON(string jsonString)
        {
			Data = new PlayerLevelDatabaseFile ()
			{
				Data = ConvertJsonToObject<List<PlayerLevelData>>(jsonString)
			};

			// If the JSON was null or empty, the list is null, so VerifyData clears Data and the
			// method returns false; the completion callbacks run in either case.
			VerifyData(TypedData);

            InvokeLoadComplete();

            return IsLoaded;
        }
    }
}
