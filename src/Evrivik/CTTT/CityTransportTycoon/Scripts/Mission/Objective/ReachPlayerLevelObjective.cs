/*
 * Tracks the player's level. Initialization seeds the amount from the current level data, and
 * while the objective is started, each OnLevelUp callback sets CurrentAmount to the new level.
 */
using UnityEngine;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Mission.Data;
using static Evrivik.CTTT.CityTransportTycoon.Scripts.PlayerModule.Player;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Mission.Objective
{
	public class ReachPlayerLevelObjective : MissionObjective
	{
		public ReachPlayerLevelObjective(MissionObjectiveData data) : base(data)
		{
		}

		public override void Start()
		{
			base.Start();
			Core.Player.PlayerLevel.OnLevelUp += SetLevel;
		}

		public override void Stop()
		{
			Core.Player.PlayerLevel.OnLevelUp -= SetLevel;
			base.Stop();
		}

		protected override void InitializeObjective()
		{
			InitializeCurrentAmount(PlayerLevel.CurrentLevelData.currentLevel);
			base.InitializeObjective();
		}

		private void SetLevel(int level)
		{
			// The int level converts implicitly to float, so Mathf.Round returns the same whole
			// value as a float.
			CurrentAmount = Mathf.Round(level);
		}
	}
}
