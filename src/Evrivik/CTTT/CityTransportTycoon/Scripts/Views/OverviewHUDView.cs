/*
 * Runs the city overview HUD: it wires its buttons to open other views and switch the city input
 * mode through EventRelay, and it reacts to card pack, mission and store events. Completed
 * missions reported while MissionView is closed go into a queue, which Update drains one at a time
 * into a widget shown for a fixed interval while this HUD is the active view. The queue is created
 * and the event registration is made in Awake, so both exist before OnEnable adds the button
 * listeners and Update starts polling. OnDisable removes the same listeners, hides the widget and
 * stops coroutines.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Copper.Module.ViewManagerSystem;
using Evrivik.Core.Events;
using Evrivik.Core.Singleton;
using Evrivik.Core.Time;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Common.Events;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Common.ScriptableObjects;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData.Card;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Enums;
using Evrivik.CTTT.CityTransportTycoon.Scripts.GeneratedEnums;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Inventory;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Mission;
using Evrivik.CTTT.CityTransportTycoon.Scripts.VideoServices;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Views.Dialogs;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Views.UI;
using UnityEngine;
using UnityEngine.UI;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Views.Constants;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Views
{
	public class OverviewHUDView : BaseView, IEventObserver
	{
		/// <summary>
		/// Seconds the mission-complete widget stays visible before ShowMissionCompleteWidget hides
		/// it again.
		/// </summary>
		public const float MISSION_WIDGET_SHOW_INTERVAL = 10;

		[Header("Left Elements")]
		[SerializeField]
		private Button socialButton;
		[SerializeField]
		private Button achievementsButton;
		[SerializeField]
		private Button missionButton;
		[SerializeField]
		private GameObject missionCompleteCheckmark;
		
		[Header("Right Elements")]
		[SerializeField]
		private Button storeButton;
		[SerializeField]
		private GameObject storeNotificationBadge;
		[SerializeField]
		private Button packButton;
		[SerializeField]
		private Button watchVideoButton;
				
		[Header("Bottom Elements")]
		[SerializeField]
		private Button transportLinesButton;
		[SerializeField]
		private Button infrastructureButton;
		[SerializeField]
		private Button buildingsButton;
		[SerializeField]
		private Button depotsAndBuildingsButton;		
		[SerializeField]
		private Button missionsButton;
		[SerializeField]
		private Button heatmapButton;
		[SerializeField]
		private MissionCompleteWidget missionCompleteWidget;

		/// <summary>
		/// Filled by HandleEvent on MissionCompleted and drained one entry at a time in Update. It
		/// is emptied when the missions button is pressed or DoKillAsyncOperations arrives.
		/// </summary>
		private Queue<Mission.Mission> missionCompleteQueue;
		/// <summary>
		/// Cooldown component taken from watchVideoButton; it stays null when no timed pack entry
		/// exists or the button has no such component.
		/// </summary>
		private ButtonCooldown videoPackCooldown;

		/// <summary>
		/// Event types passed to EventRelay.Register in Awake so that HandleEvent receives them.
		/// </summary>
		private readonly Type[] relayEventTypes = new Type[]
		{
			typeof(CardPackEvent),
			typeof(MissionEvent),
			typeof(MissionUIEvent),
		};

		private void OnEnable()
		{
			packButton.onClick.AddListener(OnPackButtonPressed);
			watchVideoButton.onClick.AddListener(OnVideoButtonPressed);
			transportLinesButton.onClick.AddListener(OnTransportLinesButtonPressed);
			infrastructureButton.onClick.AddListener(OnInfrastructureButtonPressed);
			buildingsButton.onClick.AddListener(OnBuildingsButtonPressed);
			depotsAndBuildingsButton.onClick.AddListener(OnDepotsAndBuildingsButtonPressed);
			missionsButton.onClick.AddListener(OnMissionsButtonPressed);
			storeButton.onClick.AddListener(OnStoreButtonPressed);
			heatmapButton.onClick.AddListener(OnHeatmapButtonPressed);
			achievementsButton.onClick.AddListener(GameDialogView.DisplayFeatureNotImplementedDialogue);
			socialButton.onClick.AddListener(GameDialogView.DisplayFeatureNotImplementedDialogue);

            // The checkmark starts from MissionSystem's current state rather than from queued
            // events.
            missionCompleteCheckmark.SetActive(MissionSystem.Instance.HasCompletedMissions);
			missionCompleteWidget.OnMissionCompleteWidgetPressed += OnMissionsButtonPressed;
            
			InitializeCooldownButtons();

			// The tutorial step is reported only once the HUD buttons are actually on screen; see
			// SendTutorialHudActiveEvent.
			StartCoroutine(SendTutorialHudActiveEvent());
		}

		private void OnDisable()
		{
			packButton.onClick.RemoveListener(OnPackButtonPressed);
			watchVideoButton.onClick.RemoveListener(OnVideoButtonPressed);
			transportLinesButton.onClick.RemoveListener(OnTransportLinesButtonPressed);
			infrastructureButton.onClick.RemoveListener(OnInfrastructureButtonPressed);
			buildingsButton.onClick.RemoveListener(OnBuildingsButtonPressed);
			depotsAndBuildingsButton.onClick.RemoveListener(OnDepotsAndBuildingsButtonPressed);
			missionsButton.onClick.RemoveListener(OnMissionsButtonPressed);
			storeButton.onClick.RemoveListener(OnStoreButtonPressed);
			achievementsButton.onClick.RemoveListener(GameDialogView.DisplayFeatureNotImplementedDialogue);
			socialButton.onClick.RemoveListener(GameDialogView.DisplayFeatureNotImplementedDialogue);
			heatmapButton.onClick.RemoveListener(OnHeatmapButtonPressed);

			// Unsubscribing is skipped when the widget's event has no handlers at all.
			if(missionCompleteWidget.OnMissionCompleteWidgetPressed != null)
				missionCompleteWidget.OnMissionCompleteWidgetPressed -= OnMissionsButtonPressed;
			// StopAllCoroutines also stops a running ShowMissionCompleteWidget, which would
			// otherwise hide the widget later, so the widget is hidden here instead.
			missionCompleteWidget.gameObject.SetActive(false);
			StopAllCoroutines();
		}

		/// <summary>
		/// Checks at the end of each frame until depotsAndBuildingsButton is active and enabled,
		/// then dispatches HudActive once. The loop keeps running until that happens or coroutines
		/// are stopped.
		/// </summary>
		private IEnumerator SendTutorialHudActiveEvent()
		{
			WaitForEndOfFrame endFrame = new WaitForEndOfFrame();
			while (depotsAndBuildingsButton.isActiveAndEnabled == false)
			{
				yield return endFrame;              
			}
			EventRelay.Dispatch(TutorialStepCompletionEnum.HudActive, "OVERVIEW_HUD");
		}

		private void Awake()
		{
            missionCompleteQueue = new Queue<Mission.Mission>();
			EventRelay.Register(this, relayEventTypes);
		}
		
		private void InitializeCooldownButtons()
		{            
			// Looks up the entry keyed by the reward video ad id. With no entry, the pack and
			// video buttons keep their current state and no cooldown is set.
			TimedPackData timedPackData = null;
			if (GameDatabase.Instance.TimedPackDatabase.ContainsKey(VideoServiceSettings.LoadedData.RewardVideoAdDBId))
			{
				timedPackData = GameDatabase.Instance.TimedPackDatabase[VideoServiceSettings.LoadedData.RewardVideoAdDBId];
			}

			if (timedPackData != null)
			{
				// Exactly one of the two buttons is shown: the pack button when an unopened pack
				// exists, the video button otherwise.
				packButton.gameObject.SetActive(PackInventoryManager.Instance.HasPack());
				watchVideoButton.gameObject.SetActive(!PackInventoryManager.Instance.HasPack());
				videoPackCooldown = watchVideoButton.GetComponent<ButtonCooldown>();
				if (videoPackCooldown != null)
				{
					// The cooldown value is used as seconds. For example, a last viewing at time T
					// with a cooldown of 300 ends the cooldown at T plus five minutes.
					DateTime cooldown = VideoServiceManager.Instance.TransactionMetaData.lastRewardVideoViewing.DateTime + new TimeSpan(0, 0, timedPackData.cooldown);
					videoPackCooldown.SetupCooldown(cooldown, timedPackData.cooldown);
				}
			}

		}

		/// <summary>
		/// Picks a branch by the runtime type of the event id, and each branch reacts only to the
		/// enum values it lists. The data argument is read only for MissionCompleted, where "as"
		/// yields null if it is not a Mission.
		/// </summary>
		public void HandleEvent(IComparable gameEvent, object data)
		{
			if (gameEvent is GameEvent)
			{
				GameEvent gameEventType = (GameEvent)gameEvent;
				switch (gameEventType)
				{
					case GameEvent.DoKillAsyncOperations:
						// Stops any running widget timer and drops the missions still waiting, so
						// no widget appears for them.
						StopAllCoroutines();
						missionCompleteQueue.Clear();
						break;
				}
			}
			else if (gameEvent is CardPackEvent)
			{
				CardPackEvent cardPackEventType = (CardPackEvent)gameEvent;
				switch (cardPackEventType)
				{
					case CardPackEvent.HasPackReadyToOpen:
						packButton.gameObject.SetActive(true);
						watchVideoButton.gameObject.SetActive(false);
						break;
				}
			}
			else if (gameEvent is MissionEvent)
			{
				MissionEvent missionEventType = (MissionEvent)gameEvent;
				switch (missionEventType)
				{
					case MissionEvent.MissionCompleted:
						// Completions that happen while MissionView is open are neither flagged
						// nor queued.
						if (ViewManager.Instance.IsActiveView(View.MissionView) == false)
						{
							missionCompleteCheckmark.SetActive(true);
							missionCompleteQueue.Enqueue(data as Mission.Mission);
						}
						break;
					case MissionEvent.MissionClaimed:
					case MissionEvent.MissionSkipped:
						// The checkmark clears only when no completed missions remain; claiming
						// one of two completed missions leaves it on.
						if (MissionSystem.Instance.HasCompletedMissions == false)
						{
							missionCompleteCheckmark.SetActive(false);
						}
						break;
				}
			}
			else if (gameEvent is StoreEvent)
			{
				StoreEvent storeEvent = (StoreEvent)gameEvent;
				switch (storeEvent)
				{
					case StoreEvent.FreeCardPackAvailable:
						storeNotificationBadge.SetActive(true);
						break;
					case StoreEvent.FreeCardPackCollected:
						storeNotificationBadge.SetActive(false);
						break;
				}
			}
		}

		private void Update() {
            // At most one widget is shown at a time. The next mission is dequeued only when the
            // widget is hidden and this HUD is the active view, so three completions appear one
            // after another for ten seconds each.
            if (missionCompleteQueue.Count > 0 && !missionCompleteWidget.gameObject.activeSelf && ViewManager.Instance.IsActiveView(View.OverviewHUDView)) {
                Mission.Mission mission = missionCompleteQueue.Dequeue();
				StartCoroutine(ShowMissionCompleteWidget(mission));
			}

			// The badge is recomputed every frame from the stored timestamp.
			storeNotificationBadge.SetActive(ShouldShowNotificationBadge());
		}

        /// <summary>
        /// Returns true when PlayerPrefs holds no timestamp, or when the current game time is later
        /// than the stored one. It returns false when the times are equal or the stored time is
        /// later. DateTime.Parse throws on a string it cannot parse.
        /// </summary>
        private bool ShouldShowNotificationBadge()
        {
            if (!PlayerPrefs.HasKey("BetaButtonCooldownTimeStamp"))
            {
                return true;
            }

            var timeStampString = PlayerPrefs.GetString("BetaButtonCooldownTimeStamp");
            var parsedTime = DateTime.Parse(timeStampString);

            if (TimeManager.Instance.CurrentTime > parsedTime)
            {
                return true;
            }

            return false;
        }

        private IEnumerator ShowMissionCompleteWidget(Mission.Mission mission)
        {
			missionCompleteWidget.gameObject.SetActive(true);
			missionCompleteWidget.InitializeView(mission);
			// The widget stays active for the interval. Hiding it afterwards is what lets Update's
			// activeSelf check move on to the next queued mission.
			yield return new WaitForSeconds(MISSION_WIDGET_SHOW_INTERVAL);
			missionCompleteWidget.gameObject.SetActive(false);
		}

		private void OnPackButtonPressed()
		{
			// The same pack object is dispatched for opening and then consumed last, after the
			// button swap and the payoff sequence event.
			CardPack pack = PackInventoryManager.Instance.GetPack();
			EventRelay.Dispatch(PayoffEvents.CardPackOpening, pack);
			
			EventRelay.Dispatch(AnalyticEvents.CardPackFromFreeBundle, null);
			
			// If no pack remains, the video button replaces the pack button.
			if(PackInventoryManager.Instance.HasPack() == false)
			{
				packButton.gameObject.SetActive(false);
				watchVideoButton.gameObject.SetActive(true);
			}

			EventRelay.Dispatch(PayoffEvents.TriggerPayoffSequence, null);
			pack.ConsumePack();
		}

		private void OnVideoButtonPressed()
		{
			EventRelay.Dispatch(VideoServiceEvents.PlayVideoFromHUD, null);
		}

		private void OnMissionsButtonPressed()
		{
			// Opening the mission view also clears the checkmark, hides the widget and discards
			// queued missions. It stops all coroutines, including the tutorial coroutine started
			// in OnEnable.
			ViewManager.Instance.AddView(View.MissionView);	
			EventRelay.Dispatch(CityStateEvent.ChangeState, InputModeId.WorldLocked);

			missionCompleteCheckmark.SetActive(false);

			missionCompleteWidget.gameObject.SetActive(false);
			missionCompleteQueue.Clear();
			StopAllCoroutines();
		}

		private void OnTransportLinesButtonPressed()
		{
			ViewManager.Instance.AddView(View.TransportLinesHUDView);	
			EventRelay.Dispatch(CityStateEvent.ChangeState, InputModeId.SelectBuilding);
		}

		private void OnDepotsAndBuildingsButtonPressed()
		{
			ViewManager.Instance.AddView(View.DepotsAndBuildingsHUDView);	
			EventRelay.Dispatch(CityStateEvent.ChangeState, InputModeId.SelectBuilding);
		}

		private void OnInfrastructureButtonPressed()
		{
			// Only the input mode changes here; no view is added.
			EventRelay.Dispatch(CityStateEvent.ChangeState, InputModeId.Infrastructure);
		}

		private void OnBuildingsButtonPressed()
		{
			// Adds the same view and sets the same input mode as the depots and buildings button.
			ViewManager.Instance.AddView(View.DepotsAndBuildingsHUDView);	
			EventRelay.Dispatch(CityStateEvent.ChangeState, InputModeId.SelectBuilding);
		}

		private void OnStoreButtonPressed()
		{
			ViewManager.Instance.AddView(View.StoreView);
			EventRelay.Dispatch(CityStateEvent.ChangeState, InputModeId.WorldLocked);
		}

		private void OnHeatmapButtonPressed()
		{
			ViewManager.Instance.AddView(View.HeatmapHUDView);
			EventRelay.Dispatch(CityStateEvent.ChangeState, InputModeId.Heatmap);
		}

		public override void UpdateView(object data)
		{
			// Only a bool payload is handled, and it shows or hides the infrastructure button; any
			// other data is ignored.
			if (data is bool)
			{
				infrastructureButton.gameObject.SetActive((bool)data);
			}
		}
	}
}
