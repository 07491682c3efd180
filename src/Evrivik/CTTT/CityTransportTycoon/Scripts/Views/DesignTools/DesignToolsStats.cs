/*
 * Fills a debug panel with city counts, tile usage and memory figures, lets the four satisfaction
 * weights be edited, and exports the stats as JSON. Awake reads the shared CityManager stats and
 * settings once into the labels and input fields. It also writes the memory figures into
 * DebugCityStats, so an export includes them. Weight edits go straight back into
 * CityManager.CitySettings when a field finishes editing. Rendering figures are computed only when
 * OnCalculateRendering is called. Export writes the text to a file and hands the same text to the
 * export dialog view.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Evrivik.CTTT.CityTransportTycoon.Scripts.City;
using Copper.Module.ViewManagerSystem;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Utils;
using TinyJSON;
using UnityEngine.Profiling;
using UnityEngine;
using UnityEngine.UI;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Views.Constants;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Views.DesignTools
{
    public class DesignToolsStats : MonoBehaviour
    {
        #region Constants
        /// <summary>
        /// Joined as SaveFolder/City-Stats.gd and then combined with Application.persistentDataPath
        /// in OnExportStatsClicked.
        /// </summary>
        private const string CITY_STATS_PATH = "SaveFolder/";
        private const string CITY_STATS_NAME = "City-Stats.gd";
        #endregion

        #region Variables

        [Header("Entities fields")]
        [SerializeField] private Text totalDepot;
        [SerializeField] private Text totalRCIT;
        [SerializeField] private Text totalResidential;
        [SerializeField] private Text totalCommercial;
        [SerializeField] private Text totalIndustrial;
        [SerializeField] private Text totalTouristic;
        [SerializeField] private Text totalParks;
        [SerializeField] private Text totalLandmarks;
        [SerializeField] private Text totalEntity;

        [Header("Other fields")]
        [SerializeField] private Text totalRoadTiles;
        [SerializeField] private Text totalOccupiedTiles;
        [SerializeField] private Text occupiedTilesPercent;
        [SerializeField] private Text fpsText;

        /// <summary>
        /// Unlike the Text labels above, these are editable: the value shown comes from
        /// CitySettings, and an ended edit is parsed and written back by the matching On...Edit
        /// handler.
        /// </summary>
        [Header("Satisfaction fields")] 
        [SerializeField] private InputField Environment;
        [SerializeField] private InputField Popularity;
        [SerializeField] private InputField Coverage;
        [SerializeField] private InputField UnfulfilledResource;

        [Header("Rendering fields")] 
        [SerializeField] private Text worldTrisText;
        [SerializeField] private Text worldVertsText;
        [SerializeField] private Text cameraTrisText;
        [SerializeField] private Text cameraVertsText;
        [SerializeField] private Text drawCallText;
        [Header("Export Stats button")] 
        [SerializeField] private Button exportStatsButton;

        #endregion

        #region Unit Methods
        /// <summary>
        /// Awake runs once per instance, so every label is a snapshot taken when the panel first
        /// wakes and is not refreshed by later enables.
        /// </summary>
        private void Awake()
        {
            SetValue();
        }

        /// <summary>
        /// Listeners are added here and removed in OnDisable with the same method references, so
        /// disabling and re-enabling the panel never stacks duplicate handlers.
        /// </summary>
        private void OnEnable()
        {
            exportStatsButton.onClick.AddListener(OnExportStatsClicked);
            Environment.onEndEdit.AddListener(OnEnvironmentWeightEdit);
            Popularity.onEndEdit.AddListener(OnPopularityWeightEdit);
            Coverage.onEndEdit.AddListener(OnCoverageWeightEdit);
            UnfulfilledResource.onEndEdit.AddListener(OnUnfulfilledResourceEdit);
        }

        private void OnDisable()
        {
            exportStatsButton.onClick.RemoveListener(OnExportStatsClicked);
            Environment.onEndEdit.RemoveListener(OnEnvironmentWeightEdit);
            Popularity.onEndEdit.RemoveListener(OnPopularityWeightEdit);
            Coverage.onEndEdit.RemoveListener(OnCoverageWeightEdit);
            UnfulfilledResource.onEndEdit.RemoveListener(OnUnfulfilledResourceEdit);
        }
        #endregion
        #region Methods
        private void SetValue()
        {
            var cityStats = CityManager.CityStats;
            totalDepot.text = cityStats.TotalDepots.ToString();
            totalRCIT.text = cityStats.TotalRCIT.ToString();
            totalResidential.text = cityStats.TotalResidential.ToString();
            totalCommercial.text = cityStats.TotalCommercial.ToString();
            totalIndustrial.text = cityStats.TotalIndustrial.ToString();
            totalTouristic.text = cityStats.TotalTouristic.ToString();
            totalParks.text = cityStats.TotalParks.ToString();
            totalLandmarks.text = cityStats.TotalLandmarks.ToString();
            totalEntity.text = cityStats.TotalCityEntities.ToString();

            totalRoadTiles.text = cityStats.InfrastructureTilesCount.ToString();
            totalOccupiedTiles.text = cityStats.OccupiedTilesCount.ToString();
            // Printed with the default float ToString, so no rounding or percent sign is added
            // here.
            occupiedTilesPercent.text = cityStats.OccupiedTilesPercentage.ToString();

            Environment.text = CityManager.CitySettings.EnvironmentWeight.ToString();
            Popularity.text = CityManager.CitySettings.PopularityWeight.ToString();
            Coverage.text = CityManager.CitySettings.CoverageWeight.ToString();
            UnfulfilledResource.text = CityManager.CitySettings.UnfulfilledResourceWeight.ToString();
    
            // Allocated memory is the part in use; reserved memory is the total the engine has
            // claimed, so reserved is at least as large.
            var usedMemory = Profiler.GetTotalAllocatedMemoryLong();
            var heapSize = Profiler.GetTotalReservedMemoryLong();

            var monoMemoryHasBeenUsed = Profiler.GetMonoUsedSizeLong() > 0;

            var usedMonoMemory = Profiler.GetMonoUsedSizeLong();
            // When the Mono used size reads 0, the Mono heap figure is replaced by the managed GC
            // total, read without forcing a collection.
            var monoHeapSize = monoMemoryHasBeenUsed ? Profiler.GetMonoHeapSizeLong() : System.GC.GetTotalMemory(false);

            CityManager.DebugCityStats.MemoryUsage = usedMemory;
            CityManager.DebugCityStats.MemoryUsageReserved = heapSize;

            CityManager.DebugCityStats.MonoMemoryUsage = usedMonoMemory;
            CityManager.DebugCityStats.MonoMemoryUsageReserved = monoHeapSize;

            // Runs last, once the other labels are filled, and completes one frame later.
            StartCoroutine(SetFPSLabelValue());
        }

        /// <summary>
        /// Waits one frame before reading fpsText, then strips the first five characters and stores
        /// the remainder both in the label and as DebugCityStats.FPS. For example, a label reading
        /// "abcde42.5" becomes "42.5" and FPS 42.5. Substring throws if the label is shorter than
        /// five characters, and float.Parse throws FormatException if the remainder is not a number
        /// in the current culture.
        /// </summary>
        private IEnumerator SetFPSLabelValue()
        {
            yield return null;
            fpsText.text = fpsText.text.Substring(5);
            CityManager.DebugCityStats.FPS = float.Parse(fpsText.text);
        }
        #endregion

        #region Methods to hook up events
        /// <summary>
        /// No listener for this is added in this class. It asks DebugCityStats to recompute first,
        /// then copies the fresh triangle, vertex and draw-call counts into the labels.
        /// </summary>
        public void OnCalculateRendering()
        {
            CityManager.DebugCityStats.CalculateRenderingStats();
            var rendering = CityManager.DebugCityStats;
            worldTrisText.text = rendering.WorldTris.ToString();
            worldVertsText.text = rendering.WorldVerts.ToString();
            cameraTrisText.text = rendering.CameraTris.ToString();
            cameraVertsText.text = rendering.CameraVerts.ToString();
            drawCallText.text = rendering.DrawCalls.ToString();  
        }

        /// <summary>
        /// Each weight handler uses float.Parse with the current culture. Text that does not parse
        /// throws FormatException, and the weight keeps its previous value.
        /// </summary>
        private void OnEnvironmentWeightEdit(string fieldValue)
        {
            CityManager.CitySettings.EnvironmentWeight = float.Parse(fieldValue);
        }

        private void OnPopularityWeightEdit(string fieldValue)
        {
            CityManager.CitySettings.PopularityWeight = float.Parse(fieldValue);
        }

        private void OnCoverageWeightEdit(string fieldValue)
        {
            CityManager.CitySettings.CoverageWeight = float.Parse(fieldValue);
        }

        private void OnUnfulfilledResourceEdit(string fieldValue)
        {
            CityManager.CitySettings.UnfulfilledResourceWeight = float.Parse(fieldValue);
        }

        private void OnExportStatsClicked()
        {
            // The two dumps are joined with no separator, so the result is two JSON texts back to
            // back rather than one document.
            string text = JSON.Dump(CityManager.CityStats);
            text += JSON.Dump(CityManager.DebugCityStats);

            var fileName = CITY_STATS_NAME;
            var path = CITY_STATS_PATH + fileName;
            // Gives persistentDataPath/SaveFolder/City-Stats.gd. The SaveFolder directory must
            // already exist, because WriteAllText does not create directories.
            var finalPath = Path.Combine(Application.persistentDataPath, path);

            // Overwrites any previous export at the same path.
            File.WriteAllText(finalPath, text);

            // The dialog receives the exact text that was written to disk.
            ViewManager.Instance.AddView(View.DesignToolsExportDialog, text);
        }
        #endregion
    }
}
