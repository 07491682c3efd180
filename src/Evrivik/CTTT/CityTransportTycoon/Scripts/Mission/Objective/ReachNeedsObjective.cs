/*
 * Accumulates goods delivered toward a needs goal. Each TransportLineResolutionEvents.NeedsUpdated
 * event carrying a NeedsResolveObjectivePayload adds the payload's goodsTransported to
 * CurrentAmount when the payload matches the mission's GoalFilter. The amount is built up from
 * increments rather than reread from a city-wide value, so deliveries reported before Start or
 * after Stop are never counted. InitializeObjective is not overridden here.
 */
using System;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Common.Events;
using Evrivik.CTTT.CityTransportTycoon.Scripts.GeneratedEnums;
using Evrivik.CTTT.CityTransportTycoon.Scripts.GeneratedEnums.Extensions;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Mission.Data;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Mission.Payload;
using Evrivik.Core.Events;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Mission.Objective
{
	public class ReachNeedsObjective : MissionObjective
	{
		private readonly Type[] relayEventTypes = new Type[]
		{
			typeof(TransportLineResolutionEvents)
		};

		public ReachNeedsObjective(MissionObjectiveData data) : base(data)
		{
		}

		public override void HandleEvent(IComparable gameEvent, object data)
		{
			if (gameEvent is TransportLineResolutionEvents)
			{
				switch ((TransportLineResolutionEvents)gameEvent)
				{
					case TransportLineResolutionEvents.NeedsUpdated:
						// Payloads of any other type are ignored without error.
						if (data != null && data is NeedsResolveObjectivePayload)
						{
							var payload = data as NeedsResolveObjectivePayload;
							var hasProgress = false;
							// Matching is tried in order: a None filter accepts every payload,
							// then the depot's transport family converted to a goal filter, then
							// the payload's resource type.
							if (Data.GoalFilter == MissionGoalFilterEnum.None)
							{
								hasProgress = true;
							}
							else if(payload.depot != null && payload.depot.StaticData != null && Data.GoalFilter == payload.depot.StaticData.TransportFamily.ToMissionGoalFilter())
							{
								// This branch is reached only when the payload's depot and its
								// static data are present and its transport family converts to the
								// goal filter.
								hasProgress = true;
							}
							else
							{
								// Commuters accepts both Workers and Shoppers, so one shopper
								// delivery can advance both a Commuters goal and a Shoppers goal.
								// Filters not listed here leave hasProgress false.
								switch (Data.GoalFilter)
								{
									case MissionGoalFilterEnum.BuildingMaterials:
										hasProgress = payload.resourceType == ResourceTypeEnum.BuildingMaterials;
										break;
									case MissionGoalFilterEnum.Commuters:
										hasProgress = payload.resourceType == ResourceTypeEnum.Workers || payload.resourceType == ResourceTypeEnum.Shoppers;
										break;
									case MissionGoalFilterEnum.Electronics:
										hasProgress = payload.resourceType == ResourceTypeEnum.Electronics;
										break;
									case MissionGoalFilterEnum.Fashion:
										hasProgress = payload.resourceType == ResourceTypeEnum.Fashion;
										break;
									case MissionGoalFilterEnum.Food:
										hasProgress = payload.resourceType == ResourceTypeEnum.Food;
										break;
									case MissionGoalFilterEnum.Goods:
										hasProgress = payload.resourceType == ResourceTypeEnum.Goods;
										break;
									case MissionGoalFilterEnum.Shoppers:
										hasProgress = payload.resourceType == ResourceTypeEnum.Shoppers;
										break;
									case MissionGoalFilterEnum.Tourists:
										hasProgress = payload.resourceType == ResourceTypeEnum.Tourists;
										break;
									case MissionGoalFilterEnum.Workers:
										hasProgress = payload.resourceType == ResourceTypeEnum.Workers;
										break;
								}
							}
							if (hasProgress)
							{
								// For example, a Food goal at 120 that receives a Food payload
								// with goodsTransported 30 moves to 150.
								CurrentAmount += payload.goodsTransported;
							}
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
	}
}
