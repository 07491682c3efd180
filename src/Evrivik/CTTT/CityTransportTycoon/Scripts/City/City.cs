using System;
using System.Collections;

using Copper.Module.ViewManagerSystem;

using Evrivik.CTTT.CityTransportTycoon.Scripts.Audio;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Camera;
using Evrivik.CTTT.CityTransportTycoon.Scripts.City.Buildings;
using Evrivik.CTTT.CityTransportTycoon.Scripts.City.Paths;
using Evrivik.CTTT.CityTransportTycoon.Scripts.City.TransportLines;
using Evrivik.CTTT.CityTransportTycoon.Scripts.City.Sectors;
using Evrivik.CTTT.CityTransportTycoon.Scripts.City.Sectors.Highlight;
using Evrivik.CTTT.CityTransportTycoon.Scripts.City.Sectors.InfoPanel;
using Evrivik.CTTT.CityTransportTycoon.Scripts.City.Stats;
using Evrivik.CTTT.CityTransportTycoon.Scripts.City.Terra;
using Evrivik.CTTT.CityTransportTycoon.Scripts.City.Terra.TileSystem;
using Evrivik.CTTT.CityTransportTycoon.Scripts.City.Vehicles;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Common.Events;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData;
using Evrivik.CTTT.CityTransportTycoon.Scripts.PayoffManager;
using Evrivik.CTTT.CityTransportTycoon.Scripts.PlayerModule;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Utils;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Mission;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Tutorial;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Views.Dialogs;

using Evrivik.Core;
using Evrivik.Core.Debugging;
using Evrivik.Core.ApplicationState;
using Evrivik.Core.Events;
using Evrivik.Core.Audio;
using Evrivik.Core.SaveSystem;
using Evrivik.Core.Singleton;
using Evrivik.Core.Social.Playfab;
using Evrivik.Core.Types;

using Evrivik.Core.Utils;

using PlayFab;
using PlayFab.ClientModels;

using UnityEngine;

using Evrivik.CTTT.CityTransportTycoon.Scripts.Views.MessageOfTheDay;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Inventory;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Particles;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Bubbles;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Views.Constants;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.City
{
	/// <summary>
	/// Singleton class used for holding all data for a given city.
	/// Takes care of creating the city, shutting down systems and disposing when application quits.
	/// </summary>
	public class City : BaseSingleton<City>, IEventObserver
	{
		#region private variables
		/// <summary>
		/// Input mode manager
		/// </summary>
		private InputModeManager inputModeManager;

		#endregion private variables

		#region public properties
		/// <summary>
		/// A value indicating whether the transport lines have resolved if their paths are valid
		/// </summary>
		public bool InitialLinesResolutionCompleted { get; set; }

		/// <summary>
		/// The collection of tiles that make up the city
		/// </summary>
		public CityTileCollection TileCollection { get; set; }

		/// <summary>
		/// Manager that renders transport lines
		/// </summary>
		public TransportLineRendererManager TransportLineRendererManager { get; set; }

		/// <summary>
		/// The sector manager for this city
		/// </summary>
		public SectorManager SectorManager { get; private set; }

		/// <summary>
		/// The selection manager for this city
		/// </summary>
		public SelectionManager SelectionManager { get; private set; }

		/// <summary>
		/// The collection of entities for this city
		/// </summary>
		public EntityCollection EntityCollection { get; private set; }

		/// <summary>
		/// The path manager for this city
		/// </summary>
		public PathNetworkManager PathManager { get; private set; }

		/// <summary>
		/// The vehicle type for this city
		/// </summary>
		public VehicleCollection VehicleCollection { get; private set; }

		/// <summary>
		/// The transport network manager for this city
		/// </summary>
		public TransportationNetworkManager TransportNetworkManager { get; private set; }
		#endregion public properties

		#region save data
		/// <summary>
		/// Whether the save files have been loaded
		/// </summary>
		private bool saveFilesLoaded;
		#endregion save data

		#region relay events
		/// <summary>
		/// An array of the events we're registering to with the relay
		/// </summary>
		private readonly Type[] relayEventTypes = new Type[]
		{
			typeof(ApplicationStateEvent),
			typeof(GameEvent),
			typeof(SaveEvent),
			typeof(TransportLineResolutionEvents)
		};
		#endregion relay evenets

		#region IEventObserver implementation

		/// <summary>
		/// Event handler for all events registered with the handler.
		/// </summary>
		/// <param name="gameEvent">The event received by the handler.</param>
		/// <param name="data">Any supplemental data provided by the event.</param>
		public void HandleEvent(IComparable gameEvent, object data)
		{
			if (gameEvent is ApplicationStateEvent)
			{
				ApplicationStateEvent applicationStateEvent = (ApplicationStateEvent)gameEvent;
				switch (applicationStateEvent)
				{
					case ApplicationStateEvent.ApplicationQuit:
						break;
				}
			}
			else if (gameEvent is GameEvent)
			{
				GameEvent applicationEvent = (GameEvent)gameEvent;
				switch (applicationEvent)
				{
					case GameEvent.DoKillAsyncOperations:
						KillAsyncSystems();
						break;
				}
			}
			else if (gameEvent is SaveEvent)
			{
				// Save loading falls back in order: service, then local, then new games. Each
				// completion carries a bool success, and a failure starts the next source.
				// saveFilesLoaded turns true on the first success, which ends the first wait in
				// Initialize; if all three fail it stays false and that wait does not end.
				switch ((SaveEvent)gameEvent)
				{
					//Load request from SaveService returned
					case SaveEvent.ServiceLoadComplete:
						// data must be a boxed bool; null or any other type throws on the cast.
						saveFilesLoaded = (bool)data;
						if (saveFilesLoaded == false)
						{
							SaveSystem.TryLoadLocal();
						}
						break;

					case SaveEvent.LocalLoadComplete:
						saveFilesLoaded = (bool)data;
						if (saveFilesLoaded == false)
						{
							SaveSystem.LoadNewGames();
						}
						break;

					case SaveEvent.NewGamesLoadComplete:
						saveFilesLoaded = (bool)data;
						if (saveFilesLoaded == false)
						{
							DebugTools.LogError("Failed to create new save games!  There is no fallback after this.");
						}
						break;
				}
			}
			else if (gameEvent is TransportLineResolutionEvents)
			{
				TransportLineResolutionEvents transportLineResolutionEvents = (TransportLineResolutionEvents)gameEvent;
				switch (transportLineResolutionEvents)
				{
					case TransportLineResolutionEvents.ResolvedLines:
						// Set by the resolution system; this ends the second wait loop in
						// Initialize.
						InitialLinesResolutionCompleted = true;
						break;
				}
			}
		}
		#endregion IEventObserver implementation

		/// <summary>
		/// Used to create a city.  Handles separation of IO construction and simulation runtime processing
		/// </summary>
		public IEnumerator Initialize()
		{
			// Registered first so the save completion events raised after LoadSaves are received.
			EventRelay.Register(this, relayEventTypes);
			// Reset so the wait below needs a ResolvedLines event from this run.
			InitialLinesResolutionCompleted = false;

			// Setup Tiles
			TileCollection = new CityTileCollection(CityManager.CitySettings.CitySize);

			// Setup Entities
			EntityCollection = new EntityCollection();

			// Setup Sectors
			SectorManager = new SectorManager();

			// Setup selection
			SelectionManager = new SelectionManager();
			// Setup Paths
			PathManager = new PathNetworkManager();

			VehicleCollection = new VehicleCollection();

			TransportNetworkManager = new TransportationNetworkManager();

			PlayerModule.Player.Setup();

			//Initialize singletons for game
			MissionSystem.Instance.Initialize();
			PackInventoryManager.Instance.Initialize();
			CardInventoryManager.Instance.Initialize();
			
			// While a login is still in progress, loading and the message of the day wait for
			// LoginSuccess; otherwise both start now and LoadSaves picks service or local loading
			// from the login state.
			if (PlayfabManager.Instance.IsLoggedIn == false && 
			    PlayfabManager.Instance.IsAttemptingLogin == true)
			{
				PlayfabManager.Instance.LoginSuccess += LoadSaves;
				PlayfabManager.Instance.LoginSuccess += GetMessageOfTheDay;
			}
			else
			{
				LoadSaves();
				GetMessageOfTheDay();
			}

			// Polls every half second; do-while means at least one wait even when the saves are
			// already loaded.
			do
			{
				yield return new WaitForSeconds(0.5f);
			}
			while (saveFilesLoaded == false);

			//Initialize after loaded save games
			inputModeManager = new InputModeManager();

			// Generate Tile Rendering
			TileCollection.GenerateAndInitializeCityTileCollection();

			//Create loaded entities
			EntityCollection.CreateLoadedEntities();

			// Initialize sectors
			SectorManager.Initialize();

			// Initialize vehicles
			VehicleCollection.Initialize();

			// Generate and initialize entity transport lines
			EntityCollection.InitializeTransportLines();

			// Wait until the transport lines have resolved their paths
			do
			{
				// The update runner is not registered yet, so the resolution system is ticked by
				// hand here every 0.1 seconds.
				TransportLineResolutionSystem.Update();
				yield return new WaitForSeconds(0.1f);
			}
			while (InitialLinesResolutionCompleted == false);

			// Challenge sectors, satisfaction stats and company value depend on created entities
			// and resolved lines, so they come after the wait.
			SectorManager.InitializeChallengeSectors();
			CityManager.CityStats.SatisfactionTracker.InitializeEntityDependantStats();

			CityManager.CityStats.CompanyValueCalculator.Initialize();

			// Now that we've resolved the visual state of all the lines
			// Allow the congestion system to spawn vehicles
			CongestionSystem.EnableSpawning = true;
			// Spawning is enabled first so the decoration vehicles can actually spawn.
			CongestionSystem.UpdateDecorationVehicles();
			
			// Initialize The Player
			PlayerModule.Player.Initialize();

			// Initialize The Payoff Manager
			PayoffManager.PayoffManager.Instance.Initialize();

			// Mission system must be initialized after Player
			MissionSystem.Instance.InitializeMissionSystem();

			// Initialize the transport line renderer manager so it can begin to handle line rendering
			TransportLineRendererManager = new TransportLineRendererManager();

			// Save the city, because we're ready for this data
			SaveCity();

			//Begin automatic city saving
			StartAutoSaveTimer();

			// Registered last, once the city is fully built; KillAsyncSystems undoes this.
			RegisterCitySystemsToUpdateRunner();
		}

		/// <summary>
		/// Called to kick off loading the local, or service save files.
		/// </summary>
		public void LoadSaves()
		{
			// Removing the handler keeps a later LoginSuccess from loading saves again; removing a
			// handler that was never added does nothing.
			PlayfabManager.Instance.LoginSuccess -= LoadSaves;
			
			if (PlayfabManager.Instance.IsLoggedIn == true)
			{
				TryLoadSavedGames();
			}
			else
			{
				DoNotLoadSavedGames();
			}
		}

		/// <summary>
		/// Destroys and cleans up the City object
		/// </summary>
		public override void DestroySingleton()
		{
			// Dispose runs before the base teardown so the city's systems are released first.
			Dispose();

			base.DestroySingleton();
		}

		/// <summary>
		/// Used to show popup (when user entered when there is no internet connection)
		/// and reset game.
		/// </summary>
		/// <param name="gameDialog">The dialog data to show</param>
		public void ShowPopupAndResetGame(GameDialogData gameDialog)
		{
			// A null dialog is only logged; it is still passed to AddView.
			if (gameDialog == null)
			{
				DebugTools.LogError("Localization not initialized yet so \"No Internet Connection\" dialog can't get its contents");
			}

			ViewManager.Instance.AddView(View.GameDialog, gameDialog);

			//Game must be reseted after popup, otherwise PopupView can be disposed unexpectedly
			if (CityManager.GameLoadedAndInitialized == true)
			{
				// Before the game has finished loading only the popup is shown; the reset happens
				// only after.
				GameManager.ResetGame();
			}
		}

		#region CityManagement
		/// <summary>
		/// Registers city systems to always updat, even on edit mode.
		/// </summary>
		private void RegisterCitySystemsToUpdateRunner()
		{
			UpdateRunner.Register(TransportLineResolutionSystem.Update);
			UpdateRunner.Register(CoinGenerationSystem.Update);
			UpdateRunner.Register(TileRendererManager.Update);
			UpdateRunner.Register(CongestionSystem.Update);
		}

		/// <summary>
		/// Unregisters city systems to always updat, even on edit mode.
		/// </summary>
		private void UnregisterCitySystemsToUpdateRunner()
		{
			UpdateRunner.Unregister(TransportLineResolutionSystem.Update);
			UpdateRunner.Unregister(CoinGenerationSystem.Update);
			UpdateRunner.Unregister(TileRendererManager.Update);
			UpdateRunner.Unregister(CongestionSystem.Update);
		}

		/// <summary>
		/// Loads the local, or web save file
		/// </summary>
		private void TryLoadSavedGames()
		{
			SaveSystem.TryLoadFromService();
		}

		/// <summary>
		/// Method called if we're not loading saved games from the service
		/// </summary>
		private void DoNotLoadSavedGames()
		{
			SaveSystem.DoNotTryLoadFromService();
		}

		/// <summary>
		/// Disposes and cleans up the loaded city data
		/// </summary>
		private void Dispose()
		{
			// Unregister from the relay event handler
			EventRelay.Unregister(this, relayEventTypes);

			// KillAsyncSystems may already have run on DoKillAsyncOperations; StopAutoSaveTimer
			// null-checks, so running it twice is allowed.
			KillAsyncSystems();

			if(SoundBank.LoadedSoundBank != null && 
				SoundBank.LoadedSoundBank.WorldAmbience != null)
			{
				AudioManager.Instance.StopAudioClip(SoundBank.LoadedSoundBank.WorldAmbience);
			}

			// Cleanup tiles
			if (TileCollection != null)
			{
				TileCollection.Dispose();
				TileCollection = null;
			}

			// Cleanup lines
			if (TransportLineRendererManager != null)
			{
				TransportLineRendererManager.Dispose();
				TransportLineRendererManager = null;
			}

			// Cleanup entities
			if (EntityCollection != null)
			{
				EntityCollection.Dispose();
				EntityCollection = null;
			}
			PlayerModule.Player.Dispose();
			CityManager.CityStats.Dispose();
			SectorInfoPanelManager.Destroy();
			CoinGenerationSystem.Destroy();
			ParticleManager.Destroy();
			CardInventoryManager.Instance.Destroy();
			MissionSystem.DestroyInstance();
			PayoffManager.PayoffManager.DestroyInstance();
			HighlightPanelPool.DestroyPool();
			
			inputModeManager.Destroy();

			SectorManager.Destroy();
			VehicleCollection.Destroy();
		}
		#endregion CityManagement

		#region Optimizations
		/// <summary>
		/// All the game's asynchronous or perpetual systems should be shutdown in this method
		/// This will keep the game from crashing as asynchronous systems attempt to access deleted objects
		/// or other systems without their harness.
		/// </summary>
		private void KillAsyncSystems()
		{
			// Autosave and update-runner callbacks stop first, so nothing scheduled calls into the
			// city after this.
			StopAutoSaveTimer();

			UnregisterCitySystemsToUpdateRunner();

			// Kill the transport line resolution coroutine async system
			TransportLineResolutionSystem.KillCoroutine();

			//Stop all Congested Traffic from (much as we can) interferring with the transition to editMode
			CongestionSystem.KillCoroutines();

			//Clean up the audio objects
			AudioManager.Instance.CleanupAudioObjects();
		}
		#endregion Optimizations

		#region motd
		/// <summary>
		/// Gets the motd
		/// </summary>
		private void GetMessageOfTheDay()
		{
			PlayfabManager.Instance.GetMessageOfTheDay(
				OnGetMessageOfTheDaySuccess,
				OnGetMessageOfTheDayFailure);
		}

		/// <summary>
		/// Gets the success response from the playfab service
		/// </summary>
		/// <param name="result">The result from this service</param>
		private void OnGetMessageOfTheDaySuccess(GetTitleNewsResult result)
		{
			MessageOfTheDayManager.Instance.ProcessMessages(result, ShowTutorial);
		}

		/// <summary>
		/// Gets the failure response from the playfab service
		/// </summary>
		/// <param name="error">The error result from this service</param>
		private void OnGetMessageOfTheDayFailure(PlayFabError error)
		{
			// A failed news request still shows the tutorial, so the tutorial does not depend on
			// that service.
			ShowTutorial();
		}

		/// <summary>
		/// Show tutorial if needed after overlay is activated
		/// </summary>
		private void ShowTutorial()
		{
			CoroutineRunner.RunCoroutine(WaitForUIAndTriggerAction(TutorialManager.Instance.Resume));
		}

		/// <summary>
		/// Wait until the UI has started to spawn and fire callback
		/// </summary>
		/// <param name="action">Parameterless function call to execute</param>
		/// <returns>Coroutine handling this process</returns>
		private IEnumerator WaitForUIAndTriggerAction(Action action)
		{
			// Checks once per frame until the stats HUD is active; there is no timeout.
			while (ViewManager.Instance.IsActiveView(View.CityStatsHUDView) == false)
			{
				yield return new WaitForEndOfFrame();
			}

			action.SafeInvoke();
		}
		#endregion

		#region autosave
		/// <summary>
		/// A timer that autosaves the city at a set interval
		/// </summary>
		private Evrivik.Core.Time.Timer autoSaveTimer;

		/// <summary>
		/// The amount of seconds between saves
		/// </summary>
		private const float AUTO_SAVE_TIME = 30f;

		/// <summary>
		/// Starts the autosave timer
		/// </summary>
		public void StartAutoSaveTimer()
		{
			if (autoSaveTimer == null)
			{
				// The null check keeps a second call from starting a second timer.
				autoSaveTimer = Evrivik.Core.Time.Timer.Start(AUTO_SAVE_TIME, null, -1, SaveCity);
			}
		}

		/// <summary>
		/// Stops the autosave timer
		/// </summary>
		public void StopAutoSaveTimer()
		{
			if (autoSaveTimer != null)
			{
				autoSaveTimer.Stop();

				// Cleared so a later StartAutoSaveTimer can start a fresh timer.
				autoSaveTimer = null;
			}
		}

		/// <summary>
		/// Saves the city in its current state
		/// </summary>
		private void SaveCity()
		{
			SaveSystem.SaveAll();
		}
		#endregion
	}
}
