/*
 * Tracks city population for a population goal. The starting amount is read from
 * CityStats.TotalPopulation, and each PopulationChanged event received between Start and Stop
 * rereads it into CurrentAmount.
 */
using System;
using Evrivik.CTTT.CityTransportTycoon.Scripts.City;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Common.Events;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Mission.Data;
using Evrivik.CTTT.CityTransportTycoon.Scripts.GeneratedEnums;
using Evrivik.Core.Events;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Mission.Objective
{
	public class ReachPopulationObjective : MissionObjective
	{
		private readonly Type[] relayEventTypes = new Type[]
		{
			typeof(CityStatsEvent)
		};

		public ReachPopulationObjective(MissionObjectiveData data) : base(data)
		{
		}

		public override void HandleEvent(IComparable gameEvent, object data)
		{
			if (gameEvent is CityStatsEvent)
			{
				switch ((CityStatsEvent)gameEvent)
				{
					case CityStatsEvent.PopulationChanged:
						// Because of this guard, a mission whose goal is not Population ignores
						// later population changes and keeps its initial seed.
						if (Data.Goal == MissionGoalEnum.Population)
						{
							var cityStats = CityManager.CityStats;
							CurrentAmount = cityStats.TotalPopulation;
						}
						break;
				}
			}
		}

		public override void Start()
		{
			base.Start();
			// Registering after base.Start and unregistering before base.Stop keeps event updates
			// inside the base lifecycle.
			EventRelay.Register(this, relayEventTypes);
		}

		public override void Stop()
		{
			EventRelay.Unregister(this, relayEventTypes);
			base.Stop();
		}

		protected override void InitializeObjective()
		{
			InitializeCurrentAmount(CityManager.CityStats.TotalPopulation);
			base.InitializeObjective();
		}
	}
}
