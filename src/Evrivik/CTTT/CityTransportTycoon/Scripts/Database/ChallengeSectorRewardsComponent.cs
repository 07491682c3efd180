/*
 * Loads the challenge sector reward entries from the ChallengeMaxLevelRewards JSON file into a
 * list wrapped in a ChallengeSectorRewardsFile.
 */
using System;
using System.Collections.Generic;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData.Sector;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Database;
using Evrivik.Core.Database;
using Evrivik.Core.SaveSystem;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Database
{
    public class ChallengeSectorRewardsComponent : BaseDatabaseComponent
    {
        public ChallengeSectorRewardsComponent() : base(true)
        {
        }

        public override string       Filename      => $"ChallengeMaxLevelRewards";
        /// <summary>
        /// The as-cast yields null when Data holds no ChallengeSectorRewardsFile, and the .Data
        /// access then throws NullReferenceException.
        /// </summary>
        public List<ChallengeSectorRewardsData> TypedData => (Data as ChallengeSectorRewardsFile).Data;
        public override LoadType     LoadType      => LoadType.JSON;
        protected override Type      DataType      => typeof(List<ChallengeSectorRewardsData>);

        public override bool LoadFromJSON(string jsonString)
        {
            Data = new ChallengeSectorRewardsFile
            {
             Data = ConvertJsonToObject<List<ChallengeSectorRewardsData>>(jsonString)
            };

            // Verification runs on the new list before load-complete listeners are notified. The
            // method returns IsLoaded as it stands after both calls.
            VerifyData(TypedData);
            InvokeLoadComplete();
            
            return IsLoaded;
        }
    }
}
