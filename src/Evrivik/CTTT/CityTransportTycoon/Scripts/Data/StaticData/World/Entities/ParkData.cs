/*
 * Static park definition with a city boost and a pollution value, saved as ParkSaveData.
 */
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.SaveData.World.Entities;
using System;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData.World.Entities
{
    public class ParkData : EntityData
    {
        private const string PARK_ASSET_PATH = "City/Parks/";

        [TinyJSON.Include]
        public int CityBoost { get; private set; }

        [TinyJSON.Include]
        public int Pollution { get; private set; }

        public override Type SaveDataType { get { return typeof(ParkSaveData); } }

        public override string GetAssetPath()
        {
            // The path is the parks folder plus the inherited fi value, the same scheme that
            // depots and landmarks use.
            return PARK_ASSET_PATH + this.fi;
        }
    }
}
