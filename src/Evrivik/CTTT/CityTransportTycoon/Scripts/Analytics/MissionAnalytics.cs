/*
 * Records one analytics event per claimed or skipped mission. The event carries the mission's id,
 * difficulty, skip flag and XP reward, any coin or credit rewards looked up through the game
 * database, and then the shared super parameters. Its events arrive through
 * CityAnalyticsWrapper.HandleEvent.
 */
namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Analytics
{
	using DeltaDNA;
	using GameEvent = DeltaDNA.GameEvent;
	using GeneratedEnums;
	using Evrivik.Core.Singleton;
	using Evrivik.CTTT.CityTransportTycoon.Scripts.Common.Events;
	using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData;
	using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData.Rewards;
	using Evrivik.CTTT.CityTransportTycoon.Scripts.Mission;

	public class MissionAnalytics
	{
		private SequentialEventHandler sequentialEventHandler;

		public MissionAnalytics(SequentialEventHandler sequentialEventHandler)
		{
			this.sequentialEventHandler = sequentialEventHandler;
		}

		public void ProcessMissionActionEvent(MissionEvent gameEvent, object data)
		{
			// Payloads that are not Mission are dropped, and other mission events record nothing.
			if (data != null && data is Mission)
			{
				Mission mission = data as Mission;

				switch (gameEvent)
				{
					case MissionEvent.MissionClaimed:
						// Claimed and skipped missions are recorded under the same event id and
						// differ only in mission_skip.
						this.MissionAnalyticsHandler(CityAnalyticsEventIDs.MISSION_COMPLETE, mission, false);
						break;
					case MissionEvent.MissionSkipped:
						this.MissionAnalyticsHandler(CityAnalyticsEventIDs.MISSION_COMPLETE, mission, true);
						break;
				}
			}
		}

		private void MissionAnalyticsHandler(string eventId, Mission mission, bool skipped)
		{
			var gameEvent = new GameEvent(eventId);
			gameEvent.AddParam("mission_id", mission.StaticData.Id);
			gameEvent.AddParam("mission_difficulty", (int) mission.StaticData.Difficulty);
			gameEvent.AddParam("mission_skip", skipped);

			gameEvent.AddParam("xp_earned", mission.StaticData.Reward.RewardXp);

			// The reward bundle holds reward uids. Each uid is resolved to a reward, and
			// unresolved uids are skipped. Only coin and credit rewards become parameters; any
			// other reward type is ignored.
			RewardBundle rewardBundle =
				BaseSingleton<GameDatabase>.Instance.GetRewardBundleByUid(mission.StaticData.Reward.RewardId);
			for (int i = 0; i < rewardBundle.rewards.Length; i++)
			{
				var gainedReward = BaseSingleton<GameDatabase>.Instance.GetRewardByUid(rewardBundle.rewards[i]);
				if (gainedReward != null)
				{
					if (gainedReward.type == RewardTypeEnum.Coin)
					{
						gameEvent.AddParam("coins_earned", gainedReward.value);
					}
					else if (gainedReward.type == RewardTypeEnum.Credit)
					{
						gameEvent.AddParam("credits_earned", gainedReward.value);
					}
				}
			}

			CityAnalyticsWrapper.AddSuperParams(ref gameEvent);

			DDNA.Instance.RecordEvent(gameEvent);
		}
	}
}
