/*
 * Tracks the city's environment value for a pollution goal. Initialization seeds the amount from
 * SatisfactionTracker.EnvironmentValue. While registered for CityStatsEvent, each
 * EnvironmentChanged event rereads that value into CurrentAmount.
 */
using System;
using Evrivik.CTTT.CityTransportTycoon.Scripts.City;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Common.Events;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Mission.Data;
using Evrivik.CTTT.CityTransportTycoon.Scripts.GeneratedEnums;
using Evrivik.Core.Events;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Mission.Objective
{
	public class ReachPollutionObjective : MissionObjective
	{
		private readonly Type[] relayEventTypes = new Type[]
		{
			typeof(CityStatsEvent)
		};

		public ReachPollutionObjective(MissionObjectiveData data) : base(data)
		{
		}

		public override void HandleEvent(IComparable gameEvent, object data)
		{
			if (gameEvent is CityStatsEvent)
			{
				switch ((CityStatsEvent)gameEvent)
				{
					case CityStatsEvent.EnvironmentChanged:
						// Only a Pollution goal reacts to the event. With any other goal
						// CurrentAmount keeps the environment value it was seeded with at
						// initialization.
						if (Data.Goal == MissionGoalEnum.Pollution)
						{
							CurrentAmount = CityManager.CityStats.SatisfactionTracker.EnvironmentValue;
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
			InitializeCurrentAmount(CityManager.CityStats.SatisfactionTracker.EnvironmentValue);
			base.InitializeObjective();
		}
	}
}
