/*
 * Saved state of the mission system. Active missions are kept as full MissionSaveData records,
 * while completed ones are kept only as int ids. Both lists start empty, so a fresh save has no
 * missions.
 */
namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Data.SaveData.Mission
{
    using Evrivik.Core.SaveSystem;
    using System.Collections.Generic;
    using TinyJSON;

    public class MissionSystemSaveData : ISerializedData
    {
        public MissionSystemSaveData()
        {
            ActiveMissions = new List<MissionSaveData>();
            CompletedMissions = new List<int>();
        }

        [Include]
        public List<MissionSaveData> ActiveMissions
        {
            get;
            set;
        }

        [Include]
        public List<int> CompletedMissions
        {
            get;
            set;
        }
    }
}
