/*
 * Saved progress of a single mission: a current amount measured against a goal amount, along with
 * state flags, a difficulty and a start time.
 */
namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Data.SaveData.Mission
{
    using Evrivik.Core.SaveSystem;
    using Evrivik.CTTT.CityTransportTycoon.Scripts.Enums;
    using Evrivik.CTTT.CityTransportTycoon.Scripts.GeneratedEnums;
    using Evrivik.CTTT.CityTransportTycoon.Scripts.TinyJsonClasses;
    using TinyJSON;

    public class MissionSaveData : ISerializedData
    {
        /// <summary>
        /// Every property keeps its default here. The amounts are zero, the flags are false and
        /// StartedTime is null until the caller assigns them.
        /// </summary>
        public MissionSaveData()
        {
        }

        [Include]
        public int ID
        {
            get;
            set;
        }

        [Include]
        public float CurrentAmount
        {
            get;
            set;
        }

        [Include]
        public float GoalAmount
        {
            get;
            set;
        }

        [Include]
        public MissionState CurrentState
        {
            get;
            set;
        }

        [Include]
        public bool IsComplete
        {
            get;
            set;
        }

        [Include]
        public bool IsNew
        {
            get;
            set;
        }

        [Include]
        public DifficultyEnum Difficulty
        {
            get;
            set;
        }

        /// <summary>
        /// The start time is held as a TinyJsonDateTime rather than as a System.DateTime.
        /// </summary>
        [Include]
        public TinyJsonDateTime StartedTime
        {
            get;
            set;
        }
    }
}
