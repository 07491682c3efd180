/*
 * Holds the mission system's live state, which is one active mission per difficulty plus the ids
 * of completed missions, and converts it to and from MissionSystemSaveData stored as JSON. Loading
 * deserializes the file and refreshes each saved start time. Saving rebuilds the save lists from
 * the live missions every time.
 */
using System;
using System.Collections.Generic;
using Evrivik.CTTT.CityTransportTycoon.Scripts.GeneratedEnums;
using Evrivik.Core.Debugging;
using Evrivik.Core.SaveSystem;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.SaveData.Mission;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Mission
{
	public class MissionSystemSaveComponent : BaseSaveComponent
	{
		
		private Dictionary<DifficultyEnum, Mission> activeMissions = new Dictionary<DifficultyEnum, Mission>();
		private HashSet<int> completedMissions = new HashSet<int>();

		public override string SaveFileName => "Missions.gd";

		public override IComparable SaveType => Enums.SaveType.Missions;

		protected override Type SaveFileType => typeof(MissionSystemSaveData);

		public Dictionary<DifficultyEnum, Mission> ActiveMissions => activeMissions;

		public HashSet<int> CompletedMissions
		{
			get => completedMissions;
			set => completedMissions = value;
		}

		public override LoadType LoadType => LoadType.JSON;

		public override bool LoadFromJSON(string jsonString)
		{
			SaveData = ConvertJsonToObject<MissionSystemSaveData>(jsonString);
			
			if (SaveData is MissionSystemSaveData missionSaveData)
			{
				foreach (var activeMissionSave in missionSaveData.ActiveMissions)
				{
					if (activeMissionSave.StartedTime != null)
					{
						// Refreshes the start time object so that MissionSystem can read its
						// DateTime when it restores missions.
						activeMissionSave.StartedTime.UpdateDateTime();
					}
				}
			}
			
			return (SaveData != null);
		}

		public override void UpdateSaveData()
		{
			base.UpdateSaveData();

			// Unlike the pack inventory component, an unloaded component simply skips the rebuild
			// here.
			if (!IsLoaded) return;
			MissionSystemSaveData missionSaveData = SaveData as MissionSystemSaveData;
			// Clearing first makes each save a full snapshot, so missions that are no longer
			// active drop out.
			missionSaveData.ActiveMissions.Clear();
			missionSaveData.CompletedMissions.Clear();
			
			foreach (var dm in ActiveMissions)
			{
				Mission mission = dm.Value;
				if (mission.StartedTime != null)
				{
					// Called on the start time before it is written, just as UpdateDateTime is
					// called after it is read.
					mission.StartedTime.UpdateFields();
				}
				
				missionSaveData.ActiveMissions.Add(new MissionSaveData
				{
					CurrentAmount = mission.Objective.CurrentAmount,
					CurrentState = mission.CurrentState,
					GoalAmount = mission.Objective.GoalAmount,
					ID = mission.StaticData.Id,
					IsComplete = mission.Objective.IsComplete,
					Difficulty = mission.StaticData.Difficulty,
					StartedTime = mission.StartedTime,
					IsNew = mission.IsNew,
				});
			}

			// The set is copied into a fresh list, whose order follows HashSet enumeration.
			missionSaveData.CompletedMissions = new List<int>(completedMissions);
		}

		public override void LoadFromService(Action callback)
		{
			throw new NotImplementedException();
		}
	}
}
