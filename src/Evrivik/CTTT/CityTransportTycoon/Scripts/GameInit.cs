/*
 * Boots the game once and drives loading, soft reset and reloading of the City scene from an
 * object kept alive across scene loads. Awake sets up core systems, shows the splash view and
 * starts BeginLoad, which runs a chain of coroutines: permanent systems and PlayFab login,
 * database and localization loading, a wait for an internet connection, an additive City scene
 * load, then game system creation ending in the Overview input mode. Each stage raises
 * currentLoadingStep, which UpdateLoadingView turns into a progress fraction for the loading view
 * until CityManager.GameLoadedAndInitialized is set. The splash view closes only after its timer
 * has run and a connection is reported, and its closing opens the loading view. A DoGameSoftReset
 * event tears down the game systems and the City scene but keeps the permanent and data systems,
 * then reloads the scene through the same connection wait.
 */
using System;
using System.Collections;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Analytics;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Audio;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Bubbles;
using Evrivik.CTTT.CityTransportTycoon.Scripts.City;
using static Evrivik.CTTT.CityTransportTycoon.Scripts.City.CityManager;
using Evrivik.CTTT.CityTransportTycoon.Scripts.City.Infrastructure;
using Evrivik.CTTT.CityTransportTycoon.Scripts.City.Sectors.InfoPanel;
using Evrivik.CTTT.CityTransportTycoon.Scripts.City.InputModes;
using Evrivik.CTTT.CityTransportTycoon.Scripts.City.Paths;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Common;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Common.Events;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Connection;
using Evrivik.CTTT.CityTransportTycoon.Scripts.ContentAvailability;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData.Settings;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Database;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Enums;
using Evrivik.CTTT.CityTransportTycoon.Scripts.FX;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Particles;
using Evrivik.CTTT.CityTransportTycoon.Scripts.RewardsSystem;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Social;
using Evrivik.CTTT.CityTransportTycoon.Scripts.StoreModule;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Utils;
using Evrivik.CTTT.CityTransportTycoon.Scripts.VideoServices;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Views.Dialogs;
using Copper.Module.ViewManagerSystem;
using Evrivik.Core.ApplicationState;
using Evrivik.Core.Audio;
using Evrivik.Core.Command;
using Evrivik.Core.ConnectionMonitor;
using Evrivik.Core.ContentAvailabilityManager;
using Evrivik.Core.Data;
using Evrivik.Core.Database;
using Evrivik.Core.Debugging;
using Evrivik.Core.Dispatcher;
using Evrivik.Core.Events;
using Evrivik.Core.HelpshiftImplementation;
using Evrivik.Core.InputSystem;
using Evrivik.Core.L10N;
using Evrivik.Core.SaveSystem;
using Evrivik.Core.Singleton;
using Evrivik.Core.Social.Playfab;
using Evrivik.Core.Time;
using Evrivik.Core.Utils;
using DG.Tweening;
using SaveSystem = Evrivik.Core.SaveSystem.SaveSystem;
using UnityEngine;
using UnityEngine.SceneManagement;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Views.Constants;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts
{
    public class GameInit : MonoBehaviour, IEventObserver
    {
        /// <summary>
        /// Equals the number of progress increments on a full load: 1 set in BeginLoad, three in
        /// InitializePermanentSystems before the network step and one after it, one after
        /// localization, one in StartLoadingGameScene and one in OnSceneLoadComplete, so progress
        /// reaches 8/8 = 1.0 once the City scene has loaded.
        /// </summary>
        private const int MAX_LOADING_STEPS = 8;

        [SerializeField]
        private ViewRegistrar _registrar;
        [SerializeField]
        private Canvas _viewManagerCanvas;

        /// <summary>
        /// Delay handed to the Timer in ShowSplashScreen before TryCloseSplash runs; the splash
        /// still stays up until a connection is reported.
        /// </summary>
        [SerializeField]
        private float splashTimeout = 4.0f;
        
        [SerializeField]
        private bool getDatabaseFromCloud;


        [Space]
        [SerializeField]
        private bool showDesignViewOnLaunch;

    
        /// <summary>
        /// Set by OnDatabaseLoadFinished and polled every 0.1 seconds by LoadDataSystems.
        /// </summary>
        private bool isDatabaseLoaded;
        /// <summary>
        /// Progress counter read by UpdateLoadingView and ShowLoadingView as currentLoadingStep /
        /// MAX_LOADING_STEPS, e.g. step 5 gives 0.625.
        /// </summary>
        private int currentLoadingStep;

        private bool splashTimerDone;

        /// <summary>
        /// Event types registered with EventRelay in InitializePermanentSystems; HandleEvent casts
        /// what arrives to GameEvent without checking.
        /// </summary>
        private readonly Type[] relayEventTypes =
        {
            typeof(GameEvent),
        };

        /// <summary>
        /// Returns a constant false rather than the serialized showDesignViewOnLaunch, so boot
        /// always starts BeginLoad directly and the splash always hands over to the loading view
        /// instead of DesignToolsView.
        /// </summary>
        private bool ShowDesignViewOnLaunch
        {
            get { return false; }
        }
        /// <summary>
        /// Returns a constant true rather than the serialized getDatabaseFromCloud; LoadDataSystems
        /// passes it to DatabaseLoaderHandler.
        /// </summary>
        private bool GetDatabaseFromCloud
        {
            get { return true; }
        }
        /// <summary>
        /// Kept as a field so OnDatabaseLoadFinished can unsubscribe from it.
        /// </summary>
        private DatabaseLoaderHandler dbLoaderHandler;

        private void Awake()
        {
            // Keeps this object alive across the City scene loads and unloads, so it still
            // receives DoGameSoftReset and runs the splash coroutine.
            DontDestroyOnLoad(gameObject);

            Boot();
        }

        public void HandleEvent(IComparable gameEvent, object data)
        {
            // Any GameEvent other than DoGameSoftReset is ignored.
            switch ((GameEvent) gameEvent)
            {
                case GameEvent.DoGameSoftReset:
                    SoftReset();
                    break;
            }
        }

        //System creation and Initialization
        private void Boot()
        {
            DoBootSequence();
        }

        /// <summary>
        /// InitializeCoreSystems must run before ShowSplashScreen, since it links the ViewManager
        /// to its canvas and registers the views that AddView(View.SplashView) needs.
        /// </summary>
        private void DoBootSequence()
        {
            //Do core systems first
            InitializeCoreSystems();

            //Create splash screen view
            ShowSplashScreen();
            
            // Always true, so loading runs alongside the splash and progress may already be above
            // 1/8 when the loading view first appears.
            if (!ShowDesignViewOnLaunch)
            {
                //Start loading
                CoroutineRunner.RunCoroutine(BeginLoad());
            }
        }

        /// <summary>
        /// Locks world input, clears all views and shows the splash before teardown; the City scene
        /// is then reloaded via OnSceneUnloadComplete and WaitForInternetConnection without
        /// rerunning BeginLoad, so permanent and data systems stay as loaded.
        /// </summary>
        private void SoftReset()
        {
            EventRelay.Dispatch(CityStateEvent.ChangeState, InputModeId.WorldLocked);
            ViewManager.Instance.RemoveAllViews();
            ShowSplashScreen();
            
            // Clears the serialized field, which the ShowDesignViewOnLaunch property does not
            // read.
            showDesignViewOnLaunch = false;
            BeginUnload();
        }
        
        //All permanent systems aka don't get destroyed between game reboots
        private IEnumerator InitializePermanentSystems()
        {
            //register event listeners early
            EventRelay.Register(this, relayEventTypes);
            
            // Each yield return null gives up one frame before the counter advances.
            yield return null; //give it some time
            currentLoadingStep++;
            
            InitializeUnityApplicationSettings();
            yield return null;
            currentLoadingStep++;
            
            InitializePlugins();
            yield return null;
            currentLoadingStep++;
            
            // Only the hard-coded dialog descriptors are set up here; the rest follow in
            // LoadDataSystems once localization has loaded.
            GameDialogDescriptors.InitializeHardCodedDescriptors();
            
            BaseSingleton<ConnectionManager>.InstantiateAndInitialize();
            // Yielding the started coroutine holds this one until
            // InitializeNetworkDependentSystems finishes, including its PlayFab login wait.
            yield return CoroutineRunner.RunCoroutine(InitializeNetworkDependentSystems());
            currentLoadingStep++;
            
            Settings.LoadSettings<UserSettingsData>();
            DesignSettings.LoadSettings();
            DebugSystem.InstantiateAndCreate();
        }

        private void InitializeUnityApplicationSettings()
        {
            Application.targetFrameRate = 30; //limit the FPS
            Input.simulateMouseWithTouches = false; //turn off mouse support for old touch system hopefully works.
            Screen.sleepTimeout = SleepTimeout.NeverSleep; //makes it so the phone dont fall asleep when playing game
        }

        private void InitializePlugins()
        {
            //DOTween init
            DOTween.Init(true, false, LogBehaviour.ErrorsOnly) //Load DOTween with recycling on, safe mode off and only errors logged
                .SetCapacity(100, 10);      //Initial capacity of 100 tweeners and 10 sequences
        }

        private void InitializeCoreSystems()
        {
            ViewManagerInitialization();

            // Discards the first callback and sends the second to DebugTools.LogError.
            EventRelay.SetDebugFunctions(msg => {}, msg => DebugTools.LogError(msg));
            ApplicationStateMonitor.Initialize();
            // Supplies TimeManager's clock as a function returning the current UTC time.
            TimeManager.Initialize(() => DateTime.UtcNow);
            BaseSingleton<CommandCenter>.InstantiateAndInitialize();
        }

        private IEnumerator InitializeNetworkDependentSystems()
        {
            yield return null;

            BaseSingleton<PlayfabManager>.Instance.Initialize(new PlayFabRequestDispatcher());
            // Polls IsLoggedIn once per frame with no limit, so boot waits here until PlayFab
            // reports a login.
            while (!BaseSingleton<PlayfabManager>.Instance.IsLoggedIn)
            {
                yield return null;
            }

            // The database and save services are registered here, so they are in place before
            // BeginLoad starts LoadDataSystems and its database load.
            DatabaseLoader.RegisterService(new PlayFabDatabaseService(new[] {"VersionInfo", "DatabaseVersion", DatabaseLoader.PLATFORM_MIN_VERSION}));
            yield return null;

            SaveSystem.RegisterService(new PlayFabSaveService());
            yield return null;
            
            BaseSingleton<CityAnalyticsWrapper>.InstantiateAndInitialize();
            
            BaseSingleton<HelpshiftManager>.InstantiateAndInitialize();
            
            BaseSingleton<VideoServiceManager>.InstantiateAndInitialize();

            BaseSingleton<SocialPlatformManager>.InstantiateAndInitialize();

            FPSGuard.InstantiateAndCreate();
        }
        
        private void ViewManagerInitialization()
        {
            ViewManager.Instance.LinkCanvas(_viewManagerCanvas);
            ViewManager.Instance.RegisterViews(_registrar);
            // Of the three debug callbacks only the last logs, through DebugTools.LogError.
            ViewManager.Instance.SetDebugMethods(msg => {}, msg => {}, msg => DebugTools.LogError(msg));
        }
        
        //
        //  Load
        //
        private IEnumerator BeginLoad()
        {
            // Starts the counter at 1 and launches UpdateLoadingView, which runs alongside the
            // whole load.
            currentLoadingStep = 1;

            CoroutineRunner.RunCoroutine(UpdateLoadingView());

            yield return CoroutineRunner.RunCoroutine(InitializePermanentSystems());
            // Started only after InitializePermanentSystems completes, and not awaited.
            CoroutineRunner.RunCoroutine(LoadDataSystems());
        }
        
        private void OnSceneUnloadComplete(Scene scene)
        {
            // Reacts only to City; the handler removes itself, so each unload needs a fresh
            // subscription from AsyncUnloadGameScene. It then frees assets and memory and restarts
            // the connection wait that leads to reloading City.
            if (scene.name.Equals("City"))
            {
                SceneManager.sceneUnloaded -= OnSceneUnloadComplete;
      
                Resources.UnloadUnusedAssets();
                GC.Collect();
                CoroutineRunner.RunCoroutine(WaitForInternetConnection());
            }
        }

        //
        //  Load data systems
        //
        private IEnumerator LoadDataSystems()
        {
            dbLoaderHandler = new DatabaseLoaderHandler(GetDatabaseFromCloud);
            dbLoaderHandler.Load(OnDatabaseLoadFinished);
            
            // Checks the flag every 0.1 seconds; the do-while waits at least once even if the load
            // has already finished.
            do
            {
                yield return new WaitForSeconds(0.1f);
            } while (!isDatabaseLoaded);
            
            BaseSingleton<Localization>.Instance.Initialize();
            // Waits frame by frame so the dialog descriptors below are set up only after the
            // language has loaded.
            while (BaseSingleton<Localization>.Instance.IsLoadingLanguage)
            {
                yield return null;
            }
            GameDialogDescriptors.InitializeGameDialogDescriptors();
            
            currentLoadingStep++;
            yield return null;

            InitializeBuildingAssets();
            yield return null;

            InitializeDatabases();
            yield return null;

            // Fired and not awaited; this coroutine ends while WaitForInternetConnection carries
            // on to the scene load.
            CoroutineRunner.RunCoroutine(WaitForInternetConnection());
        }

        private void OnDatabaseLoadFinished()
        {
            // Removes itself from the handler's event and sets the flag that LoadDataSystems
            // polls.
            dbLoaderHandler.DatabaseLoadFinished -= OnDatabaseLoadFinished;
            isDatabaseLoaded = true;
        }
        
        //
        //  Unload data systems
        //
        private void UnloadDataSystems()
        {
            // Destroys databases before building assets, the reverse of LoadDataSystems, which
            // creates building assets first.
            DestroyDatabases();
            DestroyBuildingAssets();
        }
        
        private void DestroyDatabases()
        {
            //destroy databases
            GameDatabase.Instance.DestroyDatabases();
            GameDatabase.Instance.ClearDatabaseComponents();
        }

        //
        //  Start Game Scene
        //      Wait for Internet Connection
        //      Load Game Scene
        //      Load Game Systems
        //      Transit To World
       
        private IEnumerator WaitForInternetConnection()
        {
            // Polls the last connection check result every 0.1 seconds.
            while (!BaseSingleton<ConnectionMonitor>.Instance.GetLastInternetConnectionCheckResult())
            {
                yield return new WaitForSeconds(0.1f);
            }
            StartLoadingGameScene();
        }
        
        private void StartLoadingGameScene()
        {
            // Subscribes before starting the load so OnSceneLoadComplete sees City's sceneLoaded
            // event; LoadSceneMode.Additive keeps the scene holding this object loaded.
            SceneManager.sceneLoaded += OnSceneLoadComplete;
            currentLoadingStep++;
            BaseSingleton<PlayfabManager>.Instance.Login();
            SceneManager.LoadSceneAsync("City", LoadSceneMode.Additive);
        }

        //
        //  Unload Game Scene
        //      Unload Game Systems
        //      Dispose unused assets
        //      Unload Game Scene
        //      Wait for Internet Connection

        private IEnumerator AsyncUnloadGameScene()
        {
            // Subscribes first so OnSceneUnloadComplete catches City's sceneUnloaded event, which
            // triggers the reload.
            SceneManager.sceneUnloaded += OnSceneUnloadComplete;
            var asyncLoad = SceneManager.UnloadSceneAsync("City");
            while (!asyncLoad.isDone)
            {
                // Yielding the AsyncOperation suspends until the unload finishes.
                yield return asyncLoad;
            }
            Resources.UnloadUnusedAssets();
            GC.Collect();
        }

        private void OnSceneLoadComplete(Scene scene, LoadSceneMode loadSceneMode)
        {
            // Ignores sceneLoaded for any other scene; the handler unsubscribes only once City
            // arrives.
            if (scene.name.Equals("City"))
            {
                SceneManager.sceneLoaded -= OnSceneLoadComplete; //unsubscribe from the event
                // With City active, objects created from here on go into it rather than into the
                // scene holding this object.
                SceneManager.SetActiveScene(scene);

                // Step 8 of 8 on a first load, so the loading view shows 1.0 while game systems
                // initialize.
                currentLoadingStep++;
                CoroutineRunner.RunCoroutine(Initialize());
            }
        }

        private void BeginUnload()
        {
            CoroutineRunner.RunCoroutine(UnloadGameSystems());
        }
        
        private IEnumerator Initialize()
        {
            InitializeContentAvailabilityManager();
            yield return null;
            
            // Yielding the nested IEnumerator runs InitializeGameSystems, including City's own
            // initialization, to completion before continuing.
            yield return InitializeGameSystems();

            // Reads City's tile collection size, so it must run after InitializeGameSystems has
            // initialized City.
            CityCamera.SetBoundingBox2D(City.City.Instance.TileCollection.CollectionSize);
            yield return null;

            Copper.Module.ViewManagerSystem.ViewManager.Instance.AddView(View.SwipeParticleView);   
            Copper.Module.ViewManagerSystem.ViewManager.Instance.AddView(View.CityStatsHUDView);
            GC.Collect();
            yield return null;

            //reset if the internet connection was lost while loading
            while (!BaseSingleton<ConnectionMonitor>.Instance.GetLastInternetConnectionCheckResult())
            {
                // The loop body runs at most once: if the last connection check failed, SoftReset
                // tears everything down and this coroutine stops before GameLoadedAndInitialized
                // is set.
                SoftReset();
                yield break;
            }
            
            // Setting this ends UpdateLoadingView's loop and makes ShowLoadingView skip adding the
            // loading view.
            CityManager.GameLoadedAndInitialized = true;
            
            //create singletons that depend on everything else to work
            BaseSingleton<Store>.InstantiateAndInitialize();

            //make sure input is ok
            InputSystem.HoldThreshold = CitySettings.HoldThreshold;
            InputSystem.HoldInterval = CitySettings.HoldInterval;
            
            
            //Transit to World
            EventRelay.Dispatch(CityStateEvent.ChangeState, InputModeId.Overview);
            // Waits one frame after switching to Overview before removing the loading view.
            yield return null;
            
            Copper.Module.ViewManagerSystem.ViewManager.Instance.RemoveView(View.InterstitialLoadingView);
        }

        private IEnumerator UnloadGameSystems()
        {
            // Cleared first so ShowLoadingView will add the loading view again after the reset
            // splash closes.
            CityManager.GameLoadedAndInitialized = false;
            EventRelay.Dispatch(GameEvent.DoKillAsyncOperations, null);
            // Listeners are asked to stop async work, then given a frame before the systems are
            // destroyed.
            yield return null;

            ShutdownGameSystems();
            DestroyContentAvailabilityManager();

            // The scene unload is started, not awaited; its completion continues in
            // OnSceneUnloadComplete.
            CoroutineRunner.RunCoroutine(AsyncUnloadGameScene());
        }

        private void InitializeDatabases()
        {
            //initialize databases
            GameDatabase.Instance.InitializeDatabases();
        }

        private void InitializeContentAvailabilityManager()
        {
            BaseSingleton<ContentAvailabilityManager>.InstantiateAndInitialize();
            // The condition factory is set right after creation and before RegisterGameData.
            BaseSingleton<ContentAvailabilityManager>.Instance.SetConditionFactory(new CTTT_UnlockConditionFactory());
            ContentAvailabilityManagerInitializer.RegisterGameData();
        }
        
        private void DestroyContentAvailabilityManager()
        {
            BaseSingleton<ContentAvailabilityManager>.DestroyInstance();
        }
        
        private void InitializeBuildingAssets()
        {
            Common.ScriptableObjects.RCITBuildingAssets.Initialize();
        }

        private void DestroyBuildingAssets()
        {
            Common.ScriptableObjects.RCITBuildingAssets.Destroy();
        }

        private IEnumerator InitializeGameSystems()
        {
            // Audio is set up first; ShutdownGameSystems destroys the AudioManager last.
            CityAudio.Initialize();
            AudioManager.Instance.Initialize();

            //cache the curves so they arent generate on each path initialization at runtime
            PathCurveRepository.Initialize();
            
            //create singletons
            BaseSingleton<InfrastructureStats>.InstantiateAndInitialize();
            BaseSingleton<TransportLineEditor>.InstantiateAndInitialize();
            BaseSingleton<DepotProblemPanelManager>.InstantiateAndInitialize();
            BaseSingleton<HomingObjectManager>.InstantiateAndInitialize();
            
            //Sector info panel needs to be created so it listens
            //to InfrastructureChange
            SectorInfoPanelManager.Initialize();
            
            //bubble coin generation system
            CoinGenerationSystem.Initialize();

            //particle manager
            ParticleManager.Initialize();
            
            // Yields City's own initialization so the rewards system starts only once City has
            // finished.
            yield return BaseSingleton<City.City>.Instance.Initialize();
            
            RewardsSystem.RewardsSystem.InitializeRewardsSystem();
        }


        private void ShutdownGameSystems()
        {
            // Teardown starts with the rewards system and City, the last two systems
            // InitializeGameSystems creates.
            RewardsSystem.RewardsSystem.DestroyRewardSystem();
            BaseSingleton<City.City>.DestroyInstance();
            ParticleManager.Destroy();
            BaseSingleton<DepotProblemPanelManager>.DestroyInstance();
            
            CoinGenerationSystem.Destroy();
            
            //sector info panel is an event observer
            SectorInfoPanelManager.Destroy();
            
            BaseSingleton<TransportLineEditor>.DestroyInstance();
            BaseSingleton<InfrastructureStats>.DestroyInstance();
            
            //clear path curve repository
            PathCurveRepository.Destroy();

            AudioManager.DestroyManagerInstance();
        }


        //
        //  Splash View that shows first
        //      Wait until we hit the time and an internet connection
        //      Switch to loading view
        //

        private void ShowSplashScreen()
        {
            // Reset on every splash; TryCloseSplash sets it.
            splashTimerDone = false;

            // Subscribed on each splash and unsubscribed in ShowLoadingView, so each splash cycle
            // adds and removes one handler.
            ViewManager.Instance.onViewClosed += OnViewClosed;
            ViewManager.Instance.AddView(View.SplashView);

            // When splashTimeout elapses, the Timer calls TryCloseSplash.
            Evrivik.Core.Time.Timer.Start(splashTimeout, TryCloseSplash, 0, null);
        }

        private void TryCloseSplash()
        {
            splashTimerDone = true;
            // Uses this MonoBehaviour's StartCoroutine rather than CoroutineRunner, so the
            // coroutine runs on this persistent object.
            StartCoroutine(CloseSplashWhenConnected());
        }

        private IEnumerator CloseSplashWhenConnected()
        {
            // With ShowDesignViewOnLaunch false, this waits only for a successful connection
            // check, polled every 0.1 seconds.
            while (!ShowDesignViewOnLaunch && !BaseSingleton<ConnectionMonitor>.Instance.GetLastInternetConnectionCheckResult())
            {
                yield return new WaitForSeconds(0.1f);
            }
            //Remove splash view. This also triggers loading, see OnViewClosed
            ViewManager.Instance.RemoveView(View.SplashView);
        }
        
        //
        //  Loading View
        //
        
        private void OnViewClosed(IComparable ID)
        {
            // Closing the splash opens the loading view; closing DesignToolsView opens it and
            // starts BeginLoad, the load DoBootSequence skips in design mode.
            if (ID.Equals(View.SplashView))
            {
                if (!ShowDesignViewOnLaunch)
                {
                    ShowLoadingView();
                }
                else
                {
                    ViewManager.Instance.AddView(View.DesignToolsView);                    
                }
            }
            else if (ID.Equals(View.DesignToolsView))
            {
                ShowLoadingView();
                CoroutineRunner.RunCoroutine(BeginLoad());
            }
        }

        private IEnumerator UpdateLoadingView()
        {
            while (!CityManager.GameLoadedAndInitialized)
            {
                if (ViewManager.Instance.IsActiveView(View.InterstitialLoadingView))
                {
                    // E.g. step 6 gives 6 / 8 = 0.75; the float cast avoids integer division,
                    // which would show 0 until the last step.
                    ViewManager.Instance.UpdateView(View.InterstitialLoadingView, (float)currentLoadingStep/ MAX_LOADING_STEPS);
                }
                yield return null;
            }
        }

        private void ShowLoadingView()
        {
            // Skipped once the game is loaded, so a splash that closes after loading adds no
            // loading view.
            if (!CityManager.GameLoadedAndInitialized)
            {
                ViewManager.Instance.AddView(View.InterstitialLoadingView, (float)currentLoadingStep/MAX_LOADING_STEPS);
            }
            // Unsubscribes in both cases, matching the subscription in ShowSplashScreen.
            ViewManager.Instance.onViewClosed -= OnViewClosed;
        }
    }
}
