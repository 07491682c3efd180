/*
 * Tracks the city's global satisfaction value. Initialization seeds the amount from
 * SatisfactionTracker.GlobalValue. While registered for CityStatsEvent, any environment,
 * popularity or coverage change rereads that value into CurrentAmount.
 */
using System;
using Evrivik.CTTT.CityTransportTycoon.Scripts.City;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Common.Events;
using Evrivik.CTTT.CityTransportTycoon.Scripts.GeneratedEnums;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Mission.Data;
using Evrivik.Core.Events;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Mission.Objective
{
	public class ReachGlobalSatisfactionObjective : MissionObjective
	{
		private readonly Type[] relayEventTypes = new Type[]
		{
			typeof(CityStatsEvent)
		};

		public ReachGlobalSatisfactionObjective(MissionObjectiveData data) : base(data)
		{
		}

		public override void HandleEvent(IComparable gameEvent, object data)
		{
			if (gameEvent is CityStatsEvent)
			{
				switch ((CityStatsEvent)gameEvent)
				{
					case CityStatsEvent.EnvironmentChanged:
					case CityStatsEvent.PopularityChanged:
					case CityStatsEvent.CoverageChanged:
						// The reread applies only when the mission goal is Satisfaction; for any
						// other goal these three events leave CurrentAmount unchanged after the
						// initial seed.
						if (Data.Goal == MissionGoalEnum.Satisfaction)
						{
							CurrentAmount = CityManager.CityStats.SatisfactionTracker.GlobalValue;
						}
						break;
				}
			}
		}

		public override void Start()
		{
			base.Start();
			EventRelay.Register(this, relayEventTypes);
		}

		public override void Stop()
		{
			EventRelay.Unregister(this, relayEventTypes);
			base.Stop();
		}

		protected override void InitializeObjective()
		{
			InitializeCurrentAmount(CityManager.CityStats.SatisfactionTracker.GlobalValue);
			base.InitializeObjective();
		}
	}
}
