/*
 * Turns card events into analytics records. A card upgrade becomes one event that is recorded at
 * once. A card-pack opening is split into two calls: a start call opens a shared sequential event
 * tagged with the pack's source, and an end call adds the skip flag and records it. The start
 * handler must run before the end handler, because the sequential handler ignores parameters and
 * endings when no event is open.
 */
namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Analytics
{
	using DeltaDNA;
	using GameEvent = DeltaDNA.GameEvent;
	using Evrivik.Core.Singleton;
	using Evrivik.CTTT.CityTransportTycoon.Scripts.Common.Events;
	using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData;
	using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData.Card;
	using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData.Pack;

	public class CardAnalytics
	{
		private SequentialEventHandler sequentialEventHandler;

		public CardAnalytics(SequentialEventHandler sequentialEventHandler)
		{
			this.sequentialEventHandler = sequentialEventHandler;
		}

		public void ProcessCardActionEvent(CardActionEvent gameEvent, object data)
		{
			switch (gameEvent)
			{
				case CardActionEvent.CardUpgraded:
					// Upgrade events whose payload is not CardData are dropped without recording
					// anything.
					if (data != null && data is CardData)
					{
						CardData upgradedCard = data as CardData;
						CardUpgradeHandler(upgradedCard);
					}

					break;
			}
		}

		public void CardOpeningStartHandler(AnalyticEvents gameEvent)
		{
			string cardPackFrom = string.Empty;

			switch (gameEvent)
			{
				case AnalyticEvents.CardPackFromFreeBundle:
					cardPackFrom = "from_freeBundle";
					break;
				case AnalyticEvents.CardPackFromMission:
					cardPackFrom = "from_mission";
					break;
				case AnalyticEvents.CardPackFromShop:
					cardPackFrom = "from_shop";
					break;
				case AnalyticEvents.CardPackFromVideo:
					cardPackFrom = "from_videoAd";
					break;
				// A source not listed here still opens the event, tagged with an error string
				// instead of being ignored.
				default:
					cardPackFrom = "error_unhandled cardpack_from type";
					break;
			}

			// Starting replaces any event still open in the shared handler, so an earlier opening
			// that never ended is discarded unrecorded.
			this.sequentialEventHandler.StartSequentialEvent(CityAnalyticsEventIDs.CARDPACK_OPENING);
			this.sequentialEventHandler.LogSequentialEventParameter("cardpack_from", cardPackFrom);
		}

		public void CardOpeningEndHandler(CardPackData cardPack, bool skipped)
		{
			this.sequentialEventHandler.LogSequentialEventParameter("cardpack_skip", skipped);
			this.sequentialEventHandler.EndSequentialEvent();
		}

		private void CardUpgradeHandler(CardData cardData)
		{
			if (cardData.IsMaxLevel())
			{
				// no one should ever get here but safety is better than sorry
				return;
			}

			var gameEvent = new GameEvent(CityAnalyticsEventIDs.CARD_UPGRADE);
			// The entity id and level reported come from the card's next level, not from the level
			// it held before the upgrade.
			var gottenCardData =
				BaseSingleton<GameDatabase>.Instance.GetCardOfNextLevel(cardData); // Get the new version of card
			gameEvent.AddParam("entity_id", gottenCardData.BaseUid);
			gameEvent.AddParam("card_level", gottenCardData.LevelUid);

			// The cost goes under a key named for its currency, and any other currency adds no
			// cost parameter.
			if (cardData.UpgradeCurrency == GeneratedEnums.CurrencyTypeEnum.Coin)
			{
				gameEvent.AddParam("coins_spent", cardData.UpgradeCost);
			}
			else if (cardData.UpgradeCurrency == GeneratedEnums.CurrencyTypeEnum.Credit)
			{
				gameEvent.AddParam("credits_spent", cardData.UpgradeCost);
			}


			CityAnalyticsWrapper.AddSuperParams(ref gameEvent);
			DDNA.Instance.RecordEvent(gameEvent);
		}
	}
}
