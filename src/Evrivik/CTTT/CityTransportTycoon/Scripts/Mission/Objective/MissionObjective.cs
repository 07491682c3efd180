/*
 * Holds mission progress against a goal and acts as an IEventObserver whose default event handling
 * does nothing. Start resets progress to zero and derives GoalAmount from the first counter
 * settings; the CurrentAmount setter caps progress at that goal, and IsComplete compares the two.
 * A second target, GoalCriteria, comes from the protected helpers, which Start does not call.
 */
using System;
using Evrivik.CTTT.CityTransportTycoon.Scripts.GeneratedEnums;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Mission.Data;
using Evrivik.Core.Debugging;
using Evrivik.Core.Events;
using UnityEngine;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Mission.Objective {
    public class MissionObjective : IEventObserver {
        private float currentAmount;
        public MissionObjectiveData Data { get; private set; }

        public float GoalAmount { get; set; }
        public float GoalCriteria { get; set; }

        public float CurrentAmount {
            get { return currentAmount; }
            // With a GoalAmount of 10, setting 12 stores 10; before a goal is derived GoalAmount
            // is 0, so any positive write stores 0.
            set { currentAmount = Mathf.Min(value, GoalAmount); }
        }

        public bool IsComplete {
            // Mathf.Approximately lets tiny float rounding still count as reaching the goal, and a
            // GoalAmount of 0 counts as complete at once.
            get { return CurrentAmount > GoalAmount | Mathf.Approximately(CurrentAmount, GoalAmount); }
        }

        public MissionObjective(MissionObjectiveData data) {
            Data = data;
        }

        /// <summary>
        /// Writes the field directly and bypasses the cap, because Start calls this before
        /// GoalAmount is derived.
        /// </summary>
        public void InitializeCurrentAmount(float amount) {
            currentAmount = amount;
        }

        public virtual void HandleEvent(IComparable gameEvent, object data) { }

        public virtual void Start() {
            InitializeCurrentAmount(0);
            InitializeObjective();
        }

        public virtual void Stop() { }

        protected virtual void InitializeObjective() {
            // When called from Start, CurrentAmount is 0 here. CurrentFlat then yields
            // CounterAmount0, and MaxOwnedRatio yields ceil(0) = 0 and falls back to
            // MinimumGoalForMaxOwnedRatio; unlisted counter types leave GoalAmount as it was.
            if (Data.CounterType0 == CounterTypeEnum.FlatAmount) {
                GoalAmount = Data.CounterAmount0;
            } else if (Data.CounterType0 == CounterTypeEnum.CurrentFlat) {
                GoalAmount = CurrentAmount + Data.CounterAmount0;
            } else if (Data.CounterType0 == CounterTypeEnum.MaxOwnedRatio) {
                GoalAmount = Mathf.Ceil(CurrentAmount * Data.CounterAmount0);
                if (GoalAmount <= 0) {
                    GoalAmount = Data.MinimumGoalForMaxOwnedRatio;
                }
            } else if (Data.CounterType0 == CounterTypeEnum.RandomNotPlaced) {
                DebugTools.LogError("CounterTypeEnum.RandomNotPlaced has not been implemented yet!");
                GoalAmount = 0f;
            }
        }

        protected virtual void InitializeExtraObjective() {
            if (Data.CounterAmount1 != 0) {
                // CurrentFlat and MaxOwnedRatio build on the GoalCriteria already stored, e.g. 7
                // with a ratio of 0.5 becomes ceil(3.5) = 4.
                if (Data.CounterType1 == CounterTypeEnum.FlatAmount) {
                    GoalCriteria = Data.CounterAmount1;
                } else if (Data.CounterType1 == CounterTypeEnum.CurrentFlat) {
                    GoalCriteria += Data.CounterAmount1;
                } else if (Data.CounterType1 == CounterTypeEnum.MaxOwnedRatio) {
                    GoalCriteria = Mathf.Ceil(GoalCriteria * Data.CounterAmount1);
                    if (GoalCriteria <= 0) {
                        GoalCriteria = Data.MinimumGoalForMaxOwnedRatio;
                    }
                }
            } else if (Data.CounterType1 == CounterTypeEnum.RandomNotPlaced) {
                DebugTools.LogError("CounterTypeEnum.RandomNotPlaced has not been implemented yet!");
                GoalCriteria = 0f;
            }
        }

        /// <summary>
        /// Sorts the caller's list in place and stores its median, averaging the two middle values
        /// with integer division. For FlatAmount it first pads with zeros or drops the smallest
        /// values so that CounterAmount0 values remain, e.g. [5,1,9,7] with 3 gives [5,7,9] and 7,
        /// and [8,2] with 4 gives [0,0,2,8] and (0+2)/2 = 1.
        /// </summary>
        protected void SetStartingExtraGoal(System.Collections.Generic.List<int> candidates) {
            if (candidates.Count == 0) {
                GoalCriteria = 0f;
                return;
            }

            if (Data.CounterType0 == CounterTypeEnum.FlatAmount) {
                int toRemove = candidates.Count - (int) Data.CounterAmount0;

                if (toRemove < 0) {
                    int adjust = -toRemove;
                    candidates.AddRange(new System.Collections.Generic.List<int>(new int[adjust]));
                }

                candidates.Sort();
                
                if (toRemove > 0) {
                    candidates.RemoveRange(0, toRemove);
                }

            } else {
                candidates.Sort();
            }

            int mid1 = (candidates.Count - 1) / 2;
            int mid2 = candidates.Count / 2;
            int median = (candidates[mid1] + candidates[mid2]) / 2;
            GoalCriteria = median;
        }
    }
}
