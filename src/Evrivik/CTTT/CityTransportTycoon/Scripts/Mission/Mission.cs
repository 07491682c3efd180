/*
 * Holds one mission's runtime state and drives its timer and objective. Start stamps the start
 * time, derives the deadline from the static minutes value and starts the objective. Update,
 * called repeatedly through the mission system's update runner, refreshes the remaining time,
 * fails an overdue non-tutorial mission, and marks a finished objective as completed while
 * announcing it once.
 */
using System;
using Evrivik.CTTT.CityTransportTycoon.Scripts.GeneratedEnums;
using Evrivik.Core.Events;
using Evrivik.Core.Time;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Common.Events;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.SaveData.Mission;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Enums;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Mission.Objective;
using Evrivik.CTTT.CityTransportTycoon.Scripts.TinyJsonClasses;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Mission
{
    public class Mission
    {
        public Mission()
        {
            // Created up front because SetStartandCompleteTime writes into this object rather than
            // replacing it.
            StartedTime = new TinyJsonDateTime();
        }

        public TinyJsonDateTime StartedTime { get; set; }

        public DateTime EndTime { get; set; }

        /// <summary>
        /// Goes negative once the deadline has passed.
        /// </summary>
        public TimeSpan RemainingTime { get; private set; }

        public MissionObjective Objective { get; set; }

        public Data.MissionData StaticData { get; set; }

        public MissionState CurrentState { get; set; }

        public bool IsNew { get; set; }

        public bool HasCompleted => CurrentState == MissionState.Completed;

        public bool HasFailed => CurrentState == MissionState.Failed;

        public void Start()
        {
            SetStartandCompleteTime(TimeManager.Instance.CurrentTime);
            CurrentState = MissionState.InProgress;
            Objective.Start();
            // IsNew is saved and restored along with the mission.
            IsNew = true;
        }

        public void Update()
        {
            RemainingTime = EndTime - TimeManager.Instance.CurrentTime;

            if (StaticData.Type != MissionTypeEnum.Tutorial)
                if (TimeManager.Instance.CurrentTime > EndTime && CurrentState == MissionState.InProgress)
                {
                    CurrentState = MissionState.Failed;
                    Objective.Stop();
                }

            // The state test keeps the completion event from firing again on later updates.
            if (Objective.IsComplete && CurrentState != MissionState.Completed)
            {
                CurrentState = MissionState.Completed;
                Objective.Stop();
                EventRelay.Dispatch(MissionEvent.MissionCompleted, this);
            }
        }

        public void Stop()
        {
            Objective.Stop();
        }

        public void SetStartandCompleteTime(DateTime startTime)
        {
            StartedTime.DateTime = startTime;
            // A 30 minute mission started at 10:00 ends at 10:30.
            EndTime = StartedTime.DateTime.AddMinutes(StaticData.TimeToComplete);
        }
    }
}
