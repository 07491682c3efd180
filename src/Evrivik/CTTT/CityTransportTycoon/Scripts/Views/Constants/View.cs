/*
 * Maps each view name to a fixed int id, so views are referred to by a named number instead of a
 * literal. The ids are signed 32-bit values spread over the whole int range, negative ones
 * included, and all 33 are distinct, so no two names resolve to the same id.
 */
namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Views.Constants
{
    public static class View
    {
        /// <summary>
        /// Being const, each id is compiled into every place that uses it; a new view needs a value
        /// that collides with none listed here.
        /// </summary>
        public const int SplashView = -1172624948;
        public const int InterstitialLoadingView = 1384888085;
        public const int GameDialog = -2113874950;
        public const int OverviewHUDView = 1873208419;
        public const int DesignToolsView = -2033762590;
        public const int DesignToolsExportDialog = 256499033;
        public const int InfrastructureHUDView = 1541390585;
        public const int TransportLinesHUDView = 668552678;
        public const int BuildingsHUDView = 1313148701;
        public const int VehiclesHUDView = -1684732075;
        public const int InfopanelView = 944588219;
        public const int CityStatsHUDView = -847018040;
        public const int ProfilerToolsView = -1780671209;
        public const int CardOpening = 973834248;
        public const int MissionView = -1243794895;
        public const int StoreView = -598970618;
        public const int HeatmapHUDView = 460148048;
        public const int GameWarningMessageView = -1367863870;
        public const int RCITInfoPanelView = 1269630975;
        public const int CardUpgradeView = 1185691025;
        public const int CardDetailsView = 997722807;
        public const int SettingsView = 698742152;
        public const int DepotInfoPanelView = -1208513529;
        public const int LevelupCeremony = -299165535;
        public const int HintAssetView = -1373930802;
        public const int BetaTutorialDialog = -1385885578;
        public const int RCITBuildingsDebugView = 1374228053;
        public const int MessageOfTheDayView = -857621138;
        public const int DepotsAndBuildingsHUDView = -1783294059;
        public const int SwipeParticleView = -1459117304;
        public const int VehiclesListView = 1756302741;
        public const int CardLibraryView = -912447683;
        public const int TileMapVisibilityView = 383910526;
    }
}
