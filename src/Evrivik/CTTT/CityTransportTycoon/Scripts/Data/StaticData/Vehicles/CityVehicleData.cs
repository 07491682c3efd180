/*
 * Decor vehicle record whose asset path joins VehicleAssetPath and prefab; for example, prefab Bus
 * gives City/VehicleDecor/Bus. Subclasses may override the folder.
 */
using System;
using TinyJSON;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData.Vehicles
{
    [Serializable]
    public class CityVehicleData : BaseData
    {
        public const string VEHICLES_ASSET_PATH = "City/VehicleDecor/";

        [Include]
        protected string prefab;

        public string Prefab => prefab;

        public virtual string VehicleAssetPath => VEHICLES_ASSET_PATH;

        public string GetAssetPath()
        {
            return VehicleAssetPath + prefab;
        }
    }
}
