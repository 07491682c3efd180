/*
 * Tracks how many depots of the goal's transport family have displayed revenue at or above
 * GoalCriteria. Initialization first hands every depot's displayed revenue to
 * SetStartingExtraGoal. It then counts by passing GoalCriteria, cast to int, as the revenue to
 * test. Later, each DepotEvent.RevenueUpdated event supplies one revenue value, and a full recount
 * runs only when that value reaches GoalCriteria.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Evrivik.CTTT.CityTransportTycoon.Scripts.City;
using Evrivik.CTTT.CityTransportTycoon.Scripts.City.Buildings;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Common.Events;
using Evrivik.CTTT.CityTransportTycoon.Scripts.GeneratedEnums.Extensions;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Mission.Data;
using Evrivik.Core.Events;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Mission.Objective
{
	public class ReachRevenueObjective : MissionObjective
	{
		private readonly Type[] relayEventTypes = new Type[]
		{
			typeof(DepotEvent)
		};

		public ReachRevenueObjective(MissionObjectiveData data) : base(data)
		{
		}

		public override void HandleEvent(IComparable gameEvent, object data)
		{
			if (gameEvent is DepotEvent)
			{
				switch ((DepotEvent)gameEvent)
				{
					case DepotEvent.RevenueUpdated:
						var revenue = (int)data;
						CountObjective(revenue);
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
			InitializeExtraObjective();
			CountObjective((int)GoalCriteria);
			base.InitializeObjective();
		}

		protected override void InitializeExtraObjective()
		{
			List<int> depotsRevenue = new List<int>();
			ReadOnlyCollection<Depot> depotsList = City.City.Instance.EntityCollection.Depots;
			foreach (var depot in depotsList)
			{
				// Every depot contributes here, regardless of GoalFilter.
				depotsRevenue.Add(depot.SaveData.GetDisplayedRevenue());
			}
			SetStartingExtraGoal(depotsRevenue);
			base.InitializeExtraObjective();
		}

		private void CountObjective(int newRevenue)
		{
			// This gate uses the event's single revenue value. With GoalCriteria 500, an update of
			// 300 leaves CurrentAmount as it was, while 600 recounts all depots.
			if (newRevenue >= GoalCriteria)
			{
				int revenue = 0;
				ReadOnlyCollection<Depot> depotsList =
					City.City.Instance.EntityCollection.Depots;
				foreach (var depot in depotsList)
				{
					// Each qualifying depot adds 1, so the result is a depot count, not a revenue
					// sum.
					if (Data.GoalFilter == depot.StaticData.TransportFamily.ToMissionGoalFilter() &&
						depot.SaveData.GetDisplayedRevenue() >= (int)GoalCriteria)
					{
						++revenue;
					}
				}
				InitializeCurrentAmount(revenue);
			}
		}
	}
}
