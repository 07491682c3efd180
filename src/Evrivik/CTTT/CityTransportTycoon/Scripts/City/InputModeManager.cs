/*
 * Owns the game's input modes and switches between them in response to relayed city state events.
 * The constructor registers for CityStateEvent, builds one instance per mode id and starts in
 * WorldLocked. HandleEvent turns ChangeState events into ChangeMode calls and opens the design
 * tools or settings view for the other two events. CurrentMode and the mode map are static, so
 * they are shared by every instance and can be read without one.
 */
using System;
using System.Collections.Generic;
using Copper.Module.ViewManagerSystem;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Common.Events;
using Evrivik.CTTT.CityTransportTycoon.Scripts.City.InputModes;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Enums;
using Evrivik.Core.Events;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Views.Constants;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.City
{
    public class InputModeManager : IEventObserver
    {
        public InputModeManager()
        {
            EventRelay.Register(this, relayEventTypes);
            CreateModes();

            // WorldLocked becomes current without EnterMode being called on it, yet the first
            // ChangeMode still calls its ExitMode.
            CurrentMode = modesMap[InputModeId.WorldLocked];
        }
        
        /// <summary>
        /// The Current Input Mode of the Game
        /// </summary>
        public static BaseInputMode CurrentMode { get; private set; }
        /// <summary>
        /// Field initializers run before the constructor body, so this array is already set when
        /// the constructor registers with it.
        /// </summary>
        private readonly Type[] relayEventTypes = { typeof(CityStateEvent) };

        /// <summary>
        /// A Dictionary to Access each Mode through their ID
        /// </summary>
        private static Dictionary<InputModeId, BaseInputMode> modesMap;

        /// <summary>
        /// Check for Events Triggered Externally
        /// </summary>
        public void HandleEvent(IComparable gameEvent, object data)
        {
            if (gameEvent is CityStateEvent) // Event Will Always be City State Event
            {
                switch ((CityStateEvent)gameEvent)
                {
                    case CityStateEvent.ChangeState:
                        // ChangeState data is either an InputModeIdWithData carrying extra data or
                        // a boxed InputModeId; any other data fails the cast below.
                        if (data is InputModeIdWithData)
                        {
                            var modeWithData = (InputModeIdWithData) data;
                            ChangeMode(modeWithData.modeId, modeWithData.data);
                        }
                        else
                        {
                            ChangeMode((InputModeId) data);    
                        }
                        break;
                    case CityStateEvent.OpenDesignToolsView:
                        // City stats are recounted before the view is added, and the percentage is
                        // counted after the two tile counts.
                        CityManager.CityStats.CountInfrastructureTiles();
                        CityManager.CityStats.CountOccupiedTiles();
                        CityManager.CityStats.CountOccupiedTilesPercentage();
                        ViewManager.Instance.AddView(View.DesignToolsView, null);
                        break;
                    case CityStateEvent.OpenSettingsView:
                        ViewManager.Instance.AddView(View.SettingsView, null);
                        break;
                }
            }
        }

        public void Destroy()
        {
            // Unregisters the same event types that the constructor registered.
            EventRelay.Unregister(this, relayEventTypes);
        }

        /// <summary>
        /// Change the Current Mode of the Game by calling Exit and Enter on each Individual Mode
        /// </summary>
        public void ChangeMode(InputModeId mode, object data = null)
        {
            // The old mode exits before the swap so its cleanup runs first. An id missing from the
            // map throws KeyNotFoundException after ExitMode has already run. Changing to the
            // current id exits and re-enters the same instance.
            CurrentMode.ExitMode();
            CurrentMode = modesMap[mode];
            CurrentMode.EnterMode(data);
        }

        private void CreateModes()
        {
            var tempMap = new Dictionary<InputModeId, BaseInputMode>();

            tempMap.Add(InputModeId.Overview, new OverviewInputMode(InputModeId.Overview));
            tempMap.Add(InputModeId.WorldLocked, new WorldLockedInputMode(InputModeId.WorldLocked));
            tempMap.Add(InputModeId.Infrastructure, new InfrastructureInputMode(InputModeId.Infrastructure));
            tempMap.Add(InputModeId.SelectBuilding, new SelectBuildingInputMode(InputModeId.SelectBuilding));
            tempMap.Add(InputModeId.Building, new BuildingInputMode(InputModeId.Building));
            tempMap.Add(InputModeId.TransportLine, new TransportLinesInputMode(InputModeId.TransportLine));
            tempMap.Add(InputModeId.Heatmap, new HeatmapInputMode(InputModeId.Heatmap));

            // The map is built completely before it is assigned, and each new manager replaces the
            // shared map with fresh mode instances.
            modesMap = tempMap;
        }
    }
}
