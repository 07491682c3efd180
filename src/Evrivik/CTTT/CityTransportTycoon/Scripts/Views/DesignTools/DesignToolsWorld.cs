/*
 * Shows a debug panel for world-building settings and the road-editing switch. The fields are
 * filled once from CityManager.CitySettings and the ContentAvailabilityManager singleton. Each
 * ended edit is parsed and written straight back into the same shared settings object. Listeners
 * are attached while the panel is enabled and detached when it is disabled. The map-section
 * toggles are serialized here, but this class adds no listeners to them.
 */
using Evrivik.Core.ContentAvailabilityManager;
using Evrivik.CTTT.CityTransportTycoon.Scripts.City;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Utils;
using Copper.Module.ViewManagerSystem;
using Evrivik.Core.Singleton;
using UnityEngine;
using UnityEngine.UI;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Views.Constants;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Views.DesignTools
{
    public class DesignToolsWorld : MonoBehaviour
    {
        #region VariablesToggle
        [Header("World Settings")]
        [SerializeField] private InputField mapSize;
        [SerializeField] private InputField maxBuildingSize;
        [SerializeField] private InputField footprintHeight;
        [SerializeField] private InputField transportLinesHeight;
        [SerializeField] private InputField buildingMoveHeight;

        [SerializeField] private Toggle roadEditingToggle;

        [Header("Map Sections")]
        [SerializeField] private Toggle eastSectionToggle;
        [SerializeField] private Toggle middleSectionToggle;
        [SerializeField] private Toggle northEastSectionToggle;
        [SerializeField] private Toggle northWestSectionToggle;
        [SerializeField] private Toggle southSectionToggle;
        [SerializeField] private Toggle southWestSectionToggle;
        #endregion



        #region Unit Methods
        /// <summary>
        /// Runs once per instance, so the fields show the settings as they were when the panel
        /// first woke.
        /// </summary>
        private void Awake()
        {
            SetInitialValue();
        }

        /// <summary>
        /// Paired with OnDisable using the same handler references, so enabling the panel
        /// repeatedly does not register handlers twice.
        /// </summary>
        private void OnEnable()
        {
            AddWorldSettingsListeners();   
        }

        private void OnDisable()
        {
            RemoveWorldSettingslisteners();
        }
        #endregion


        #region Methods
        private void SetInitialValue()
        {
            SetWorldSettingsInitialValue();
        }

        private void SetWorldSettingsInitialValue()
        {
            mapSize.text = CityManager.CitySettings.CitySize.ToString();
            maxBuildingSize.text = CityManager.CitySettings.MaxBuildingSize.ToString();
            footprintHeight.text = CityManager.CitySettings.FootprintHeight.ToString();
            transportLinesHeight.text = CityManager.CitySettings.TransportLinesHeight.ToString();
            buildingMoveHeight.text = CityManager.CitySettings.BuildingMoveHeight.ToString();

            // Setting isOn in Awake, before OnEnable attaches the listener, does not trigger
            // OnToggleRoadEditing.
            roadEditingToggle.isOn = BaseSingleton<ContentAvailabilityManager>.Instance.DebugEnableRoadEditing;
        }

        private void AddWorldSettingsListeners()
        {
            mapSize.onEndEdit.AddListener(MapSize);
            maxBuildingSize.onEndEdit.AddListener(MaxBuildingSize);
            footprintHeight.onEndEdit.AddListener(FootprintHeight);
            transportLinesHeight.onEndEdit.AddListener(TransportLinesHeight);
            buildingMoveHeight.onEndEdit.AddListener(BuildingMoveHeight);

            roadEditingToggle.onValueChanged.AddListener(OnToggleRoadEditing);
        }

        private void RemoveWorldSettingslisteners()
        {
            mapSize.onEndEdit.RemoveListener(MapSize);
            maxBuildingSize.onEndEdit.RemoveListener(MaxBuildingSize);
            footprintHeight.onEndEdit.RemoveListener(FootprintHeight);
            transportLinesHeight.onEndEdit.RemoveListener(TransportLinesHeight);
            buildingMoveHeight.onEndEdit.RemoveListener(BuildingMoveHeight);

            roadEditingToggle.onValueChanged.RemoveListener(OnToggleRoadEditing);
        }

        #region Events
        /// <summary>
        /// Map size and max building size use int.Parse. For example, "64" becomes 64, while "64.5"
        /// or an empty field throws FormatException and leaves the setting unchanged.
        /// </summary>
        private void MapSize(string fieldText)
        {
            CityManager.CitySettings.CitySize = int.Parse(fieldText);
        }

        private void MaxBuildingSize(string fieldText)
        {
            CityManager.CitySettings.MaxBuildingSize = int.Parse(fieldText);
        }

        /// <summary>
        /// The three height handlers use float.Parse with the current culture, so the decimal
        /// separator must match the device locale.
        /// </summary>
        private void FootprintHeight(string fieldText)
        {
            CityManager.CitySettings.FootprintHeight = float.Parse(fieldText);
        }

        private void TransportLinesHeight(string fieldText)
        {
            CityManager.CitySettings.TransportLinesHeight = float.Parse(fieldText);
        }

        private void BuildingMoveHeight(string fieldText)
        {
            CityManager.CitySettings.BuildingMoveHeight = float.Parse(fieldText);
        }

        /// <summary>
        /// Stores the flag on the singleton and passes the same bool to the tile-map visibility
        /// view. AddOrUpdateView is used so that the view is created the first time and updated
        /// after that.
        /// </summary>
        private void OnToggleRoadEditing(bool isOn)
        {
            BaseSingleton<ContentAvailabilityManager>.Instance.DebugEnableRoadEditing = isOn;
            ViewManager.Instance.AddOrUpdateView(View.TileMapVisibilityView, isOn);
        }
        #endregion
        #endregion
    }
}
