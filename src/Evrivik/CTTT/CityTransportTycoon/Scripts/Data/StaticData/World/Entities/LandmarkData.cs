/*
 * Static landmark definition that adds a building type and a city boost to EntityData, saves as
 * LandmarkSaveData and builds its asset path from the landmark folder.
 */
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.SaveData.World.Entities;
using Evrivik.CTTT.CityTransportTycoon.Scripts.GeneratedEnums;
using System;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData.World.Entities
{
    public class LandmarkData : EntityData
    {
        private const string LANDMARK_ASSET_PATH = "City/Landmarks/";

        [TinyJSON.Include]
        public BuildingTypeEnum BuildingType { get; private set; }

        [TinyJSON.Include]
        public int CityBoost { get; private set; }

        public override Type SaveDataType { get { return typeof(LandmarkSaveData); } }

        public override string GetAssetPath()
        {
            // The path is the landmark folder plus fi; with fi set to Tower the path is
            // City/Landmarks/Tower.
            return LANDMARK_ASSET_PATH + this.fi;
        }
    }
}
