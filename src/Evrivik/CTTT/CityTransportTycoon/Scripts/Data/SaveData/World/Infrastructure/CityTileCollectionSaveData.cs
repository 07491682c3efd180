/*
 * Saved city tiles: infrastructure data sized to the city, plus the road and rail path networks.
 * The TinyJSON encode and decode hooks forward to both parts, infrastructure first and then paths,
 * so each can convert between its runtime form and its saved form.
 */
namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Data.SaveData.World.Infrastructure
{
    using Evrivik.CTTT.CityTransportTycoon.Scripts.City;
    using static Evrivik.CTTT.CityTransportTycoon.Scripts.City.CityManager;
    using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.SaveData.Paths;
    using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData;
    using Evrivik.CTTT.CityTransportTycoon.Scripts.Enums;
    using System;
    using TinyJSON;
    using Evrivik.Core.SaveSystem;

    [Serializable]
	public class CityTileCollectionSaveData : ISerializedData
    {
        public CityTileCollectionSaveData()
        {
            // Sized from CitySettings.CitySize, which is reached through the static import of
            // CityManager.
            this.InfrastructureData = new InfrastructureData(CitySettings.CitySize);

            PathData = new PathNetworkManagerSaveData();
        }

        [Include]
        public InfrastructureData InfrastructureData { get; set; }

        [Include]
        public PathNetworkManagerSaveData PathData
        {
            get;
            set;
        }

        #region Before / After Decode and Encode Methods

        [BeforeEncode]
        private void BeforeEncode()
        {
            this.InfrastructureData.BeforeEncode();

            PathData.BeforeEncode();
        }

        [AfterDecode]
        private void AfterDecode()
        {
            this.InfrastructureData.AfterDecode();

            PathData.AfterDecode();
        }
        #endregion
    }
}
