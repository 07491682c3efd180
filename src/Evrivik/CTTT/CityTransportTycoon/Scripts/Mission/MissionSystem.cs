/*
 * Chooses, runs and persists the player's missions. Every mission in the game database becomes a
 * Mission object, indexed by key and grouped into pools by difficulty. At most one mission per
 * difficulty is active, and these are held in the save component. Active missions are updated
 * continually; any mission that fails is replaced by a weighted random pick from the valid
 * missions of its difficulty, and a claimed or skipped mission grants its rewards and is replaced
 * the same way. Saves happen on progress events, after each new selection and on a timer.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Evrivik.CTTT.CityTransportTycoon.Scripts.GeneratedEnums;
using Evrivik.Core.Events;
using Evrivik.Core.Debugging;
using Evrivik.Core.SaveSystem;
using Evrivik.Core.Singleton;
using Evrivik.Core.Time;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Common.Events;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.SaveData.Mission;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData.Mission;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData.Rewards;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Enums;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Inventory;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Mission.Data;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Mission.Objective;
using static Evrivik.CTTT.CityTransportTycoon.Scripts.PlayerModule.Player;
using Evrivik.CTTT.CityTransportTycoon.Scripts.RewardsSystem;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Utils;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Mission
{
    public class MissionSystem : BaseSingleton<MissionSystem>, ISerializedModule<BaseSaveComponent>, IEventObserver
    {
        /// <summary>
        /// Period handed to Timer.Start for auto-saving.
        /// </summary>
        private const int AutoSaveTimerInterval = 15;

        /// <summary>
        /// Event types registered in InitializeMissionSystem and unregistered in DestroySingleton;
        /// HandleEvent reacts to one case of each.
        /// </summary>
        private readonly Type[] relayEventTypes =
            {typeof(GameEvent), typeof(MissionEvent)};

        private Timer autoSaveTimer;
        /// <summary>
        /// Every database mission, keyed by its database key; the pool lists and the active slots
        /// hold these same instances.
        /// </summary>
        private Dictionary<int, Mission> missions = new Dictionary<int, Mission>();
        private Dictionary<DifficultyEnum, List<Mission>> missionsByDifficulty = new Dictionary<DifficultyEnum, List<Mission>>();
        /// <summary>
        /// Scratch list, refilled by UpdatePotentialMissionList before each roll.
        /// </summary>
        private List<Mission> potentialMissions = new List<Mission>();
        private MissionSystemSaveComponent saveComponent;

        public MissionSystem()
        {
            saveComponent = new MissionSystemSaveComponent();
        }

        public ReadOnlyCollection<Mission> Missions => missions.Values.ToList().AsReadOnly();

        /// <summary>
        /// Holds at most one entry per difficulty, since the underlying dictionary is keyed by
        /// difficulty.
        /// </summary>
        public ReadOnlyCollection<Mission> ActiveMissions => saveComponent.ActiveMissions.Values.ToList().AsReadOnly();

        /// <summary>
        /// Forwards to the save component; the setter swaps in a new set, as ActivateLoadedMissions
        /// does on load.
        /// </summary>
        public HashSet<int> CompletedMissions
        {
            get => saveComponent.CompletedMissions;
            set => saveComponent.CompletedMissions = value;
        }

        public MissionSystemSaveData SaveData => saveComponent.SaveData as MissionSystemSaveData;

        /// <summary>
        /// True when an active mission has completed and is still waiting to be claimed, since
        /// completed missions stay active until OnMissionClaimed replaces them.
        /// </summary>
        public bool HasCompletedMissions
        {
            get
            {
                foreach (var mission in ActiveMissions)
                {
                    if (mission.HasCompleted)
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        BaseSaveComponent ISerializedModule<BaseSaveComponent>.SaveComponent => saveComponent;

        public void HandleEvent(IComparable gameEvent, object data)
        {
            if (gameEvent is GameEvent)
            {
                switch ((GameEvent) gameEvent)
                {
                    // Stops the per-frame updates and the auto-save timer, but event registration
                    // stays in place until DestroySingleton.
                    case GameEvent.DoKillAsyncOperations:
                        UpdateRunner.Unregister(UpdateActiveMissions);
                        KillTimer();
                        break;
                }
            }
            else if (gameEvent is MissionEvent)
            {
                switch ((MissionEvent) gameEvent)
                {
                    // Any change in objective progress is saved at once.
                    case MissionEvent.MissionProgressChanged:
                        SaveSystem.Save(Enums.SaveType.Missions);
                        break;
                }
            }
        }

        public Mission GetMission(int missionID)
        {
            if (!missions.ContainsKey(missionID))
            {
                return null;
            }

            return missions[missionID];
        }

        /// <summary>
        /// Builds every mission before touching saved state, because ActivateLoadedMissions looks
        /// missions up by id. A save with active missions restores them; otherwise one mission is
        /// picked for each difficulty that has a non-empty pool. Events, updates and the auto-save
        /// timer start only after that. Calling this twice makes missions.Add throw on the repeated
        /// keys.
        /// </summary>
        public void InitializeMissionSystem()
        {
            Initialize();
            InitializeMissions();

            if (SaveData.ActiveMissions.Count > 0)
            {
                ActivateLoadedMissions(SaveData);
            }
            else
            {
                // For example, if only two difficulties have missions in the database, exactly two
                // missions become active.
                foreach (DifficultyEnum enumValue in Enum.GetValues(typeof(DifficultyEnum)))
                {
                    var dataAvailable = missionsByDifficulty.TryGetValue(enumValue, out var missionsAvailable);
                    if (dataAvailable && missionsAvailable.Count > 0)
                    {
                        SelectNextMission(enumValue, null);
                    }
                }
            }
            
            EventRelay.Register(this, relayEventTypes);
            UpdateRunner.Register(UpdateActiveMissions);
            StartAutoSaveTimer();
        }

        public void InitializeMissions()
        {
            foreach (var entry in BaseSingleton<GameDatabase>.Instance.MissionDatabase)
            {
                // Each mission starts in the NotStarted state, with its own objective built from
                // the static objective data.
                MissionData newMissionData = new MissionData(entry.Value);
                Mission newMission = new Mission
                {
                    StaticData = newMissionData,
                    CurrentState = MissionState.NotStarted,
                    Objective = MissionObjectiveFactory.CreateObjective(newMissionData.Objectives),
                };

                missions.Add(entry.Key, newMission);
                
                // Also populate the Mission System's "Mission Pools" by difficulty
                if (!missionsByDifficulty.ContainsKey(newMissionData.Difficulty))
                {
                    missionsByDifficulty.Add(newMissionData.Difficulty, new List<Mission>());
                }
                
                missionsByDifficulty[newMissionData.Difficulty].Add(newMission);
            }
        }

        /// <summary>
        /// Stopping first keeps the objective from being started twice when the mission is already
        /// running. Start stamps the current time and sets InProgress and IsNew. The mission then
        /// takes over its difficulty's slot, and whatever mission held that slot is not stopped
        /// here.
        /// </summary>
        public void SetMissionActive(Mission mission)
        {
            mission.Stop();
            mission.Start();
            saveComponent.ActiveMissions[mission.StaticData.Difficulty] = mission;
        }

        /// <summary>
        /// Saved ids missing from the database are logged and skipped. Progress, state, start time
        /// and IsNew are applied after SetMissionActive, because Start overwrites them. A save
        /// without a start time restarts the full timer from now. The completed set is replaced by
        /// a copy of the saved list.
        /// </summary>
        private void ActivateLoadedMissions(MissionSystemSaveData systemSaveData)
        {
            foreach (var missionSaveData in systemSaveData.ActiveMissions)
            {
                if (!missions.ContainsKey(missionSaveData.ID))
                {
                    DebugTools.LogError($"Corrupted Save for Missions with ID {missionSaveData.ID}");

                    continue;
                }

                Mission mission = missions[missionSaveData.ID];
                SetMissionActive(mission);

                mission.Objective.CurrentAmount = missionSaveData.CurrentAmount;
                mission.Objective.GoalAmount = missionSaveData.GoalAmount;
                mission.CurrentState = missionSaveData.CurrentState;
                mission.SetStartandCompleteTime(missionSaveData.StartedTime != null
                    ? missionSaveData.StartedTime.DateTime
                    : TimeManager.Instance.CurrentTime);
                mission.IsNew = missionSaveData.IsNew;
            }

            CompletedMissions = new HashSet<int>(systemSaveData.CompletedMissions);
        }

        /// <summary>
        /// Records a finished mission as completed unless it failed, then rolls a replacement among
        /// the other valid missions of that difficulty and saves. An empty pool returns before
        /// anything is recorded, and if no candidate passes IsValid the slot keeps its current
        /// mission.
        /// </summary>
        private void SelectNextMission(DifficultyEnum difficulty, Mission completedMission)
        {
            // If we don't have data saved for this difficulty, just exit
            if (!missionsByDifficulty.ContainsKey(difficulty) || missionsByDifficulty[difficulty].Count <= 0) return;

            if (completedMission != null && !completedMission.HasFailed)
                CompletedMissions.Add(completedMission.StaticData.Id);
            
            UpdatePotentialMissionList(difficulty, completedMission);
            
            Mission nextMission = WeightedRandomRoll(potentialMissions);
            
            if (nextMission == null)
            {
                DebugTools.LogError("No potential mission found; this should not happen normally.");
                return;
            }
            
            SetMissionActive(nextMission);
            SaveSystem.Save(SaveType.Missions);
        }

        /// <summary>
        /// Sums the weights, rolls a float between 0 and that total, and walks the candidates,
        /// returning the first whose running sum reaches the roll. With weights 10, 30 and 60, a
        /// roll of 25 passes 10 and stops at 40, so the second candidate is chosen. A roll of
        /// exactly 0 returns the first candidate whatever its weight, and an empty list ends in the
        /// logged null.
        /// </summary>
        private Mission WeightedRandomRoll(List<Mission> potentialMissions)
        {
            float currentWeight = 0;
            
            foreach(var potentialMission in potentialMissions)
            {
                currentWeight += potentialMission.StaticData.Weight;
            }
            
            float randomNumber = Random.Range(0, currentWeight);
            
            currentWeight = 0;
            
            foreach(var potentialMission in potentialMissions)
            {
                currentWeight += potentialMission.StaticData.Weight;
                if (currentWeight >= randomNumber)
                {
                    return potentialMission;
                }
            }
            
            DebugTools.LogError("This shouldn't happen we should always have at least one potential mission to do!");
            
            return null;
        }

        /// <summary>
        /// A mission qualifies only if it is live, the player's level lies inside its inclusive
        /// level range, its prerequisite mission is among the completed ids and its required card
        /// is owned; a negative prerequisite or card id skips that check.
        /// </summary>
        private bool IsValid(Mission mission)
        {
            int playerLevel = PlayerLevel.CurrentLevelData.currentLevel;

            if (!mission.StaticData.IsLive)
            {
                return false;
            }

            if (playerLevel < mission.StaticData.Requirements.MinPlayerLevel ||
                playerLevel > mission.StaticData.Requirements.MaxPlayerLevel)
            {
                return false;
            }

            if (mission.StaticData.Requirements.FinishedMissionId >= 0 &&
                !CompletedMissions.Contains(mission.StaticData.Requirements.FinishedMissionId))
            {
                return false;
            }

            if (mission.StaticData.Requirements.OwnedCardId >= 0 &&
                BaseSingleton<CardInventoryManager>.Instance.GetOwnedCardById(mission.StaticData.Requirements.OwnedCardId) == null)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Registered with UpdateRunner. Failed missions are gathered first and replaced after the
        /// loop, so the active dictionary that SelectNextMission writes into is not modified while
        /// it is being enumerated. The list is allocated only when a mission fails. Completed
        /// missions are left in place until they are claimed.
        /// </summary>
        public void UpdateActiveMissions()
        {
            List<Mission> updatedMissions = null;

            foreach (var kvPair in saveComponent.ActiveMissions)
            {
                Mission activeMission = kvPair.Value;
                activeMission.Update();

                if (activeMission.HasFailed)
                {
                    if (updatedMissions == null)
                    {
                        updatedMissions = new List<Mission>();
                    }

                    updatedMissions.Add(activeMission);
                }
            }

            if (updatedMissions != null)
            {
                foreach (var m in updatedMissions)
                {
                    SelectNextMission(m.StaticData.Difficulty, m);
                }
            }
        }

        /// <summary>
        /// Reverses InitializeMissionSystem: it unregisters events and updates, kills the timer,
        /// stops every mission and clears all mission state before disposing the save component.
        /// </summary>
        public override void DestroySingleton()
        {
            EventRelay.Unregister(this, relayEventTypes);
            UpdateRunner.Unregister(UpdateActiveMissions);
            KillTimer();

            foreach (var m in missions)
            {
                m.Value.Stop();
            }

            missions.Clear();
            missionsByDifficulty.Clear();
            SaveData.ActiveMissions.Clear();

            CompletedMissions.Clear();

            saveComponent.Dispose();
        }

        /// <summary>
        /// Unknown ids do nothing. Otherwise the bundle and XP are granted, the same difficulty
        /// gets a new mission with the claimed one recorded as completed unless it failed, and the
        /// payoff sequence is triggered last.
        /// </summary>
        public void OnMissionClaimed(int missionId)
        {
            if (missions.TryGetValue(missionId, out var missionToClaim))
            {
                // Scans the mission's reward bundle for a card pack, so the analytics event is
                // sent at most once per claim.
                int[] rewards = BaseSingleton<GameDatabase>.Instance.GetRewardBundleByUid(missionToClaim.StaticData.Reward.RewardId).rewards;
                
                for (int i = 0; i < rewards.Length; i++)
                {
                    Reward reward = BaseSingleton<GameDatabase>.Instance.GetRewardByUid(rewards[i]);
                    if (reward.type == RewardTypeEnum.CardPack)
                    {
                        EventRelay.Dispatch(AnalyticEvents.CardPackFromMission);
                        break;
                    }
                }
                
                RewardsSystem.RewardsSystem.AwardRewardBundle(missionToClaim.StaticData.Reward.RewardId);
                PlayerLevel.AddXp(missionToClaim.StaticData.Reward.RewardXp);
                
                SelectNextMission(missionToClaim.StaticData.Difficulty, missionToClaim);
                
                EventRelay.Dispatch(PayoffEvents.TriggerPayoffSequence);
            }
        }

        /// <summary>
        /// A skip grants the same rewards and replacement as a claim.
        /// </summary>
        public void OnMissionSkipped(int missionId)
        {
            OnMissionClaimed(missionId);
        }

        /// <summary>
        /// Saves immediately and also serves as the timer's own callback, so each expiry saves
        /// again. An existing timer is restarted only when it is no longer active.
        /// </summary>
        private void StartAutoSaveTimer()
        {
            // save now
            SaveSystem.Save(Enums.SaveType.Missions);

            if (autoSaveTimer == null)
            {
                autoSaveTimer = Timer.Start(AutoSaveTimerInterval, StartAutoSaveTimer);
            }
            else if (!autoSaveTimer.IsActive)
            {
                autoSaveTimer.Restart();
            }
        }

        /// <summary>
        /// The reference is cleared only for an active timer; an inactive timer is kept and later
        /// restarted by StartAutoSaveTimer.
        /// </summary>
        private void KillTimer()
        {
            if (autoSaveTimer != null && autoSaveTimer.IsActive)
            {
                autoSaveTimer.Stop();
                autoSaveTimer = null;
            }
        }

        /// <summary>
        /// Candidates are all missions in the difficulty's pool that pass IsValid, except the one
        /// just finished (compared by reference), so a finished mission is never picked again
        /// straight away.
        /// </summary>
        private void UpdatePotentialMissionList(DifficultyEnum difficulty, Mission completedMission)
        {
            potentialMissions.Clear();
            for (int i = 0; i < missionsByDifficulty[difficulty].Count; i++)
            {
                if (missionsByDifficulty[difficulty][i] != completedMission && IsValid(missionsByDifficulty[difficulty][i]))
                {
                    potentialMissions.Add(missionsByDifficulty[difficulty][i]);
                }
            }
        }
    }
}
