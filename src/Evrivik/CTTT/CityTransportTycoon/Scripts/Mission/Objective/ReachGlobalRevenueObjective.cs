/*
 * Tracks total revenue across every depot in the city. CountObjective sums each depot's displayed
 * revenue and passes the total to InitializeCurrentAmount. It runs once at initialization and
 * again on each DepotEvent.RevenueUpdated received while registered. The event payload is ignored,
 * because each update triggers a full re-sum.
 */
using System;
using System.Collections.ObjectModel;
using Evrivik.CTTT.CityTransportTycoon.Scripts.City;
using Evrivik.CTTT.CityTransportTycoon.Scripts.City.Buildings;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Common.Events;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Mission.Data;
using Evrivik.Core.Events;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Mission.Objective
{
	public class ReachGlobalRevenueObjective : MissionObjective
	{
		private readonly Type[] relayEventTypes = new Type[]
		{
			typeof(DepotEvent)
		};

		public ReachGlobalRevenueObjective(MissionObjectiveData data) : base(data)
		{
		}

		public override void HandleEvent(IComparable gameEvent, object data)
		{
			if (gameEvent is DepotEvent)
			{
				switch ((DepotEvent)gameEvent)
				{
					case DepotEvent.RevenueUpdated:
						CountObjective();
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
			CountObjective();
			base.InitializeObjective();
		}

		private void CountObjective()
		{
			int revenue = 0;
			ReadOnlyCollection<Depot> depotsList = City.City.Instance.EntityCollection.Depots;
			// With no depots the total stays 0. For example, displayed revenues of 100, 250 and 0
			// give 350.
			foreach (var depot in depotsList)
			{
				revenue += depot.SaveData.GetDisplayedRevenue();
			}
			InitializeCurrentAmount(revenue);
		}
	}
}
