/*
 * Flat record for one mission row as exported, read and written by TinyJSON. Every property
 * carries [Include], and nothing here checks or links the values.
 */
using System;
using TinyJSON;
using Evrivik.CTTT.CityTransportTycoon.Scripts.GeneratedEnums;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData.Mission
{
    /// <summary>
    /// Unlike the other records, it does not derive from BaseData and declares its own uid.
    /// </summary>
    [Serializable]
    public class MissionExportData
    {
        [Include]
        public int uid { get; set; }

        [Include]
        public bool isLive { get; set; }

        [Include]
        public MissionTypeEnum type { get; set; }

        [Include]
        public DifficultyEnum difficulty { get; set; }

        [Include]
        public int weight { get; set; }

        [Include]
        public int timer { get; set; }

        [Include]
        public bool Repeatable { get; set; }

        [Include]
        public int pLevel { get; set; }

        [Include]
        public int pLevelMax { get; set; }

        [Include]
        public int finshedMission { get; set; }

        [Include]
        public int ownCard { get; set; }

        [Include]
        public MissionActionEnum missionAction { get; set; }

        [Include]
        public CapacityTypeEnum capacityType { get; set; }

        [Include]
        public string missionActionLocId { get; set; }

        [Include]
        public MissionGoalEnum missionGoal { get; set; }

        [Include]
        public MissionGoalFilterEnum missionGoalFilter { get; set; }

        [Include]
        public int setSpecific { get; set; }

        /// <summary>
        /// Two counter slots follow, each a CounterTypeEnum with a float value. minimumGoal sits
        /// between the second type and its value but is a separate integer.
        /// </summary>
        [Include]
        public CounterTypeEnum counterType0 { get; set; }

        [Include]
        public float counterValue0 { get; set; }

        [Include]
        public CounterTypeEnum counterType1 { get; set; }

        [Include]
        public int minimumGoal { get; set; }

        [Include]
        public float counterValue1 { get; set; }

        [Include]
        public int rewardID { get; set; }

        [Include]
        public int rewardXp { get; set; }

        /// <summary>
        /// isSkipable and skipValue are stored side by side, but nothing in this class ties them
        /// together.
        /// </summary>
        [Include]
        public bool isSkipable { get; set; }

        [Include]
        public int skipValue { get; set; }
    }
}
