/*
 * Starts the analytics and attribution SDKs once the PlayFab login is known, then routes relayed
 * game events into recorded analytics events. Initialize either finishes at once or defers to the
 * login callback. Only that finishing step creates the shared sequential handler and the mission
 * and card handlers and subscribes to the event relay, so no events are handled before login.
 * HandleEvent dispatches by the enum type of each event. Every recorded event is stamped with the
 * same super parameters by AddSuperParams, which the other analytics classes also call. A tutorial
 * step counter is kept in player prefs across sessions.
 */
namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Analytics
{
	using System;
	using DeltaDNA;
	using GameEvent = DeltaDNA.GameEvent;
	using Evrivik.Core.Events;
	using Evrivik.Core.Singleton;
	using Evrivik.Core.Social.Playfab;
	using Evrivik.CTTT.CityTransportTycoon.Scripts.Common.Events;
	using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData;
	using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData.Pack;
	using static Evrivik.CTTT.CityTransportTycoon.Scripts.PlayerModule.Player;
	using PlayFab;
	using UnityEngine;
    using Evrivik.Core.SaveSystem;
    using Evrivik.CTTT.CityTransportTycoon.Scripts.GeneratedEnums;

    public class CityAnalyticsWrapper : BaseSingleton<CityAnalyticsWrapper>, IEventObserver
	{
		public const string ENVIRONMENT_KEY = "YOUR_DELTADNA_ENVIRONMENT_KEY";
		public const string COLLECT_URL = "https://collect-placeholder.deltadna.net/collect/api";
		public const string ENGAGE_URL = "https://engage-placeholder.deltadna.net";

		private const string APPS_FLYER_DEV_KEY = "YOUR_APPSFLYER_DEV_KEY";
		private const string APPS_FLYER_APP_ID = "YOUR_APPSFLYER_APP_ID";
		
		private MissionAnalytics missionAnalytics;
		private CardAnalytics cardAnalytics;

		private SequentialEventHandler sequentialEventHandler;

		//Was Playfab Service set up?
		private bool waitingForPlayfabLogin;

		//Tutorial Counter
		private const string TUTORIAL_COUNTER_KEY = "TutorialCounter";
		/// <summary>
		/// Number of tutorial steps recorded so far, across sessions; it is loaded from player
		/// prefs at start and written after every step and on destroy.
		/// </summary>
		private int tutorialCounter;

		//Game events
		private readonly Type[] relayEventTypes = new Type[]
		{
			typeof(MissionEvent),
			typeof(CardActionEvent),
			typeof(AnalyticEvents),
			typeof(SaveEvent)
		};

		// ReSharper disable once MemberCanBePrivate.Global
		public CityAnalyticsWrapper()
		{
		}

		/// <summary>
		/// Appends the parameters shared by every event. total_xp_earned adds the banked total to
		/// the XP of the current level, so 500 total and 40 current report 540.
		/// </summary>
		public static void AddSuperParams(ref GameEvent gameEvent)
		{
			//SuperParameters
			//-Level of the player;
			gameEvent.AddParam("player_level", PlayerLevel.CurrentLevelData.currentLevel);

			//Total XP of the player (sum of all XP);
			gameEvent.AddParam("total_xp_earned", PlayerLevel.CurrentLevelData.totalXp + PlayerLevel.CurrentLevelData.currentXP);

			//App version (build version from App/Bundle Store)
			gameEvent.AddParam("app_version", Application.version);

            // -Database version
            gameEvent.AddParam("database_version", BaseSingleton<GameDatabase>.Instance.Version);

            // -Environment
			var sharedSettings = PlayFabSettings.GetSharedSettingsObject();
            gameEvent.AddParam("environment", sharedSettings.CurrentEnvironment.EnvironmentId);
		}

		public override void Initialize()
		{
			// Turns off the SDK's automatic new-player and game-started events; app starts are
			// recorded by AppStartHandler after a successful save load instead.
			DDNA.Instance.Settings.OnFirstRunSendNewPlayerEvent = false;
			DDNA.Instance.Settings.OnInitSendGameStartedEvent = false;

			//Set client version
			DDNA.Instance.ClientVersion = UnityEngine.Application.version;

			// If login already happened, finish now. Otherwise defer to the login event and set
			// the flag, so the finishing step removes its own subscription and runs only once.
			if (BaseSingleton<PlayfabManager>.Instance.IsLoggedIn)
			{
				FinishInitializationAndStart();
			}
			else
			{
				BaseSingleton<PlayfabManager>.Instance.LoginSuccess += FinishInitializationAndStart;
				waitingForPlayfabLogin = true;
			}

			base.Initialize();
		}

		public void FinishInitializationAndStart()
		{
			// The SDK is started with the PlayFab id as the user id, which is why this step waits
			// for login.
			DDNA.Instance.StartSDK(ENVIRONMENT_KEY, COLLECT_URL, ENGAGE_URL,
				BaseSingleton<PlayfabManager>.Instance.PlayFabId);

			//Create our sequential event handler
			this.sequentialEventHandler = new SequentialEventHandler();

			//Create our domain handlers
			this.missionAnalytics = new MissionAnalytics(this.sequentialEventHandler);
			// The handlers must exist before the relay registration below, since HandleEvent calls
			// into them directly.
			this.cardAnalytics = new CardAnalytics(this.sequentialEventHandler);

			//Register for listening the leveling up
			Evrivik.Core.Player.PlayerLevel.OnLevelUp += OnLevelup;

			// Begin listening for events from the EventRelay class
			EventRelay.Register(this, this.relayEventTypes);

			// Defaults to 0 when nothing was saved, so the first recorded tutorial step reports
			// step_counter 0.
			tutorialCounter = PlayerPrefs.GetInt(TUTORIAL_COUNTER_KEY, 0);

			if (waitingForPlayfabLogin)
			{
				BaseSingleton<PlayfabManager>.Instance.LoginSuccess -= FinishInitializationAndStart;
				waitingForPlayfabLogin = false;
			}

			// Initialize appflyer
			InitializeAppsFlyer(BaseSingleton<PlayfabManager>.Instance.PlayFabId);
        }

		public override void DestroySingleton()
		{
			// Saves the counter, stops the SDK and removes the relay and level-up subscriptions;
			// the handlers are nulled so they are no longer reachable.
			this.missionAnalytics = null;
			this.cardAnalytics = null;
			this.sequentialEventHandler = null;
			PlayerPrefs.SetInt(TUTORIAL_COUNTER_KEY, tutorialCounter);
			DDNA.Instance.StopSDK();
			EventRelay.Unregister(this, this.relayEventTypes);
			Evrivik.Core.Player.PlayerLevel.OnLevelUp -= OnLevelup;
			base.DestroySingleton();
		}

		/// <summary>
		/// Dispatches by the runtime enum type. Save events are passed on only with a bool payload,
		/// which is read as the success flag, and other event types are ignored.
		/// </summary>
		public void HandleEvent(IComparable gameEvent, object data)
		{
			if (gameEvent is MissionEvent)
			{
				this.missionAnalytics.ProcessMissionActionEvent((MissionEvent) gameEvent, data);
			}
			else if (gameEvent is CardActionEvent)
			{
				this.cardAnalytics.ProcessCardActionEvent((CardActionEvent) gameEvent, data);
			}
			else if (gameEvent is AnalyticEvents)
			{
				ProcessAnalyticsEvents((AnalyticEvents)gameEvent, data);
			}
			else if (gameEvent is SaveEvent && data != null && data is bool)
			{
				ProcessSaveEvents((SaveEvent)gameEvent, (bool)data);
			}
		}

		#region Process Events

		private void InitializeAppsFlyer(string playerId)
		{
			// Ties attribution data to the same PlayFab id used for the analytics SDK.
			AppsFlyer.setCustomerUserID(playerId);
			AppsFlyer.setAppsFlyerKey(APPS_FLYER_DEV_KEY);
			AppsFlyer.setAppID(APPS_FLYER_APP_ID);
		}

		private void ProcessAnalyticsEvents(AnalyticEvents gameEvent, object data)
		{
			switch (gameEvent)
			{
				// Completed and skipped openings end the same sequential event and differ only in
				// the skip flag; payloads that are not CardPackData leave the event open.
				case AnalyticEvents.CardOpeningComplete:
					if (data != null && data is CardPackData)
					{
						CardPackData cardPack = data as CardPackData;
						this.cardAnalytics.CardOpeningEndHandler(cardPack, false);
					}

					break;
				case AnalyticEvents.CardOpeningSkipped:
					if (data != null && data is CardPackData)
					{
						CardPackData cardPack = data as CardPackData;
						this.cardAnalytics.CardOpeningEndHandler(cardPack, true);
					}

					break;
				// All four pack sources start the opening event, and CardOpeningStartHandler maps
				// each one to its source string.
				case AnalyticEvents.CardPackFromShop:
				case AnalyticEvents.CardPackFromMission:
				case AnalyticEvents.CardPackFromVideo:
                case AnalyticEvents.CardPackFromFreeBundle:
                    this.cardAnalytics.CardOpeningStartHandler(gameEvent);
					break;
				case AnalyticEvents.GameError:
					OnGameError((GameErrorPayload) data);
					break;
				case AnalyticEvents.InAppPurchase:
					if (data != null && data is string)
					{
						OnSuccesfulIAP((data as string) ?? string.Empty);
					}

					break;
				case AnalyticEvents.VideoAdsCompleted:
					if (data != null && data is VideoAdPayload)
					{
						OnVideoAdCompleted((VideoAdPayload) data);
					}

					break;
				case AnalyticEvents.VideoAdsCancelled:
					if (data != null && data is VideoAdPayload)
					{
						OnVideoAdCancelled((VideoAdPayload) data);
					}

					break;
				case AnalyticEvents.TutorialStepComplete:
					if (data != null && data is TutorialPayload)
					{
						OnTutorialStepComplete((TutorialPayload) data);
					}

					break;
			}
		}

		private void ProcessSaveEvents(SaveEvent gameEvent, bool success)
		{
            // Failed loads record nothing.
            if (!success)
            {
                return;
            }

			switch (gameEvent)
			{

				// Any of the three successful load completions records an app start, so a session
				// in which more than one of them fires records more than one.
				case SaveEvent.LocalLoadComplete:
				case SaveEvent.NewGamesLoadComplete:
				case SaveEvent.ServiceLoadComplete:
					AppStartHandler();
					break;
			}
		}

		private void AppStartHandler()
		{
			var gameEvent = new GameEvent(CityAnalyticsEventIDs.APP_START);
			gameEvent.AddParam("appstart_from", "from_springboard");
			// first_time comes from the PlayFab new-player flag, not from the SDK's first-run
			// setting disabled in Initialize.
			gameEvent.AddParam("first_time", BaseSingleton<PlayfabManager>.Instance.IsNewPlayer);
			CityAnalyticsWrapper.AddSuperParams(ref gameEvent);

			DDNA.Instance.RecordEvent(gameEvent);
		}

		/// <summary>
		/// Subscribed to the core PlayerLevel.OnLevelUp in FinishInitializationAndStart; newLevel
		/// is the level reached.
		/// </summary>
		private void OnLevelup(int newLevel)
		{
			var gameEvent = new GameEvent(CityAnalyticsEventIDs.ON_PLAYER_LEVELUP);
			gameEvent.AddParam("level", newLevel);

			//Add super params
			CityAnalyticsWrapper.AddSuperParams(ref gameEvent);

			DDNA.Instance.RecordEvent(gameEvent);
		}

		private void OnGameError(GameErrorPayload errorPayload)
		{
			var gameEvent = new GameEvent(CityAnalyticsEventIDs.GAME_ERROR);

			//Add the error code
			gameEvent.AddParam("game_error_code", (int) errorPayload.errorCode);

			//Add the error details
			if (!string.IsNullOrEmpty(errorPayload.errorDetails))
			{
				gameEvent.AddParam("game_error_details", errorPayload.errorDetails);
			}

			//Add super params
			CityAnalyticsWrapper.AddSuperParams(ref gameEvent);

			DDNA.Instance.RecordEvent(gameEvent);
		}

		private void OnSuccesfulIAP(string productId)
		{
			var gameEvent = new GameEvent(CityAnalyticsEventIDs.IAP_PURCHASE);

			gameEvent.AddParam("product_id", productId);

			//Add super params
			CityAnalyticsWrapper.AddSuperParams(ref gameEvent);

			DDNA.Instance.RecordEvent(gameEvent);
		}

		private void OnVideoAdCompleted(VideoAdPayload payload)
		{
			var gameEvent = new GameEvent(CityAnalyticsEventIDs.VIDEO_ADS_COMPLETED);
			// All three payload fields are sent as they are; cardpack_id is included even when the
			// ad was not started from a card opening.
			gameEvent.AddParam("videoadsstart_from", payload.videoAdsStartFrom);
			gameEvent.AddParam("videoads_network", payload.videoAdsNetwork);
			gameEvent.AddParam("cardpack_id", payload.cardpackId);

			//Add super params
			CityAnalyticsWrapper.AddSuperParams(ref gameEvent);

			DDNA.Instance.RecordEvent(gameEvent);
		}

		private void OnVideoAdCancelled(VideoAdPayload payload)
		{
			var gameEvent = new GameEvent(CityAnalyticsEventIDs.VIDEO_ADS_CANCELLED);
			// Cancelled ads report only the network, not where the ad started.
			gameEvent.AddParam("videoads_network", payload.videoAdsNetwork);

			//Add super params
			CityAnalyticsWrapper.AddSuperParams(ref gameEvent);

			DDNA.Instance.RecordEvent(gameEvent);
		}

		private void OnTutorialStepComplete(TutorialPayload payload)
		{
			var gameEvent = new GameEvent(CityAnalyticsEventIDs.TUTORIAL_FUNNEL);
			gameEvent.AddParam("tutosequence_id", payload.tutoSequenceID);
			gameEvent.AddParam("tutostep_id", payload.tutoStepID);

			// The counter is read before it is incremented, so steps are numbered from 0: with a
			// stored 3, this step reports 3 and 4 is saved.
			gameEvent.AddParam("step_counter", tutorialCounter);

			CityAnalyticsWrapper.AddSuperParams(ref gameEvent);

			DDNA.Instance.RecordEvent(gameEvent);

			tutorialCounter += 1;
			// Written to prefs after every step, not only on destroy.
			PlayerPrefs.SetInt(TUTORIAL_COUNTER_KEY, tutorialCounter);
		}

		#endregion
	}
}
