/*
 * Turns one exported mission record into a runtime description grouped by concern: identity and
 * scheduling values, entry requirements, objective settings, and reward and skip options. The
 * constructor copies each exported field exactly once. The smaller classes are plain property bags
 * filled by object initializers and read elsewhere, for example by the mission selector and the
 * objective factory.
 */
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData.Mission;
using Evrivik.CTTT.CityTransportTycoon.Scripts.GeneratedEnums;
using UnityEngine;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Mission.Data
{
    public class MissionData
    {
        public MissionData(MissionExportData data)
        {
            Id = data.uid;
            IsLive = data.isLive;
            Type = data.type;
            Difficulty = data.difficulty;
            Weight = data.weight;
            // Mission.SetStartandCompleteTime adds this value as minutes to the start time to get
            // the deadline.
            TimeToComplete = data.timer;
            Repeatable = data.Repeatable;

            // MissionSystem.IsValid reads these: the level bounds are inclusive, and a negative
            // mission or card id means that requirement is not checked.
            Requirements = new MissionRequirementsData
            {
                MinPlayerLevel = data.pLevel,
                MaxPlayerLevel = data.pLevelMax,
                FinishedMissionId = data.finshedMission,
                OwnedCardId = data.ownCard,
            };

            // MissionObjectiveFactory.CreateObjective builds the mission's objective from this
            // group.
            Objectives = new MissionObjectiveData
            {
                Action = data.missionAction,
                CapacityType = data.capacityType,
                SetSpecific = data.setSpecific,
                CounterType0 = data.counterType0,
                CounterType1 = data.counterType1,
                CounterAmount0 = data.counterValue0,
                CounterAmount1 = data.counterValue1,
                Goal = data.missionGoal,
                GoalFilter = data.missionGoalFilter,
                LocalizationId = data.missionActionLocId,
                MinimumGoalForMaxOwnedRatio = data.minimumGoal,
            };

            // RewardId names the reward bundle awarded when the mission is claimed, and RewardXp
            // is added to the player's level at the same time.
            Reward = new MissionRewardData
            {
                RewardId = data.rewardID,
                RewardXp = data.rewardXp,
            };

            SkipData = new MissionSkipData
            {
                SkipAmount = data.skipValue,
                Skippable = data.isSkipable,
            };
        }
        
        public int Id { get; set; }
        /// <summary>
        /// When false, MissionSystem.IsValid never offers the mission for selection.
        /// </summary>
        public bool IsLive { get; set; }
        /// <summary>
        /// Tutorial missions never fail from timeout in Mission.Update.
        /// </summary>
        public MissionTypeEnum Type { get; set; }
        public DifficultyEnum Difficulty { get; set; }
        /// <summary>
        /// Relative chance in the weighted roll; a mission weighted 30 among candidates totalling
        /// 100 is picked about 30% of the time.
        /// </summary>
        public int Weight { get; set; }
        public int TimeToComplete { get; set; }
        public bool Repeatable { get; set; }
        public MissionRequirementsData Requirements { get; set; }
        public MissionObjectiveData Objectives { get; set; }
        public MissionRewardData Reward { get; set; }
        public MissionSkipData SkipData { get; set; }
    }

    public class MissionObjectiveData
    {
        public MissionObjectiveData()
        {
        }

        public MissionActionEnum Action { get; set; }
        public CapacityTypeEnum CapacityType { get; set; }
        public string LocalizationId { get; set; }
        public MissionGoalEnum Goal { get; set; }
        public MissionGoalFilterEnum GoalFilter { get; set; }
        public int SetSpecific { get; set; }
        public CounterTypeEnum CounterType0 { get; set; }
        public CounterTypeEnum CounterType1 { get; set; }
        public float CounterAmount0 { get; set; }
        public float CounterAmount1 { get; set; }
        public int MinimumGoalForMaxOwnedRatio { get; set; }
    }

    public class MissionRequirementsData
    {
        public MissionRequirementsData()
        {
        }

        /// <summary>
        /// With bounds 5 and 10, levels 5 through 10 pass and levels 4 or 11 fail.
        /// </summary>
        public int MinPlayerLevel { get; set; }
        public int MaxPlayerLevel { get; set; }
        public int FinishedMissionId { get; set; }
        public int OwnedCardId { get; set; }
    }

    public class MissionRewardData
    {
        public MissionRewardData()
        {
        }

        public int RewardId { get; set; }
        public int RewardXp { get; set; }
    }

    public class MissionSkipData
    {
        public MissionSkipData()
        {
        }

        public bool Skippable { get; set; }
        public int SkipAmount { get; set; }
    }
}
