/*
 * Holds the live sectors grouped by building type and turns them into SectorManagerSaveData for
 * the "Sectors.gd" JSON save file. Loading only deserializes the JSON into SaveData.
 * UpdateSaveData works the other way, rebuilding the saved sector list from the live Sectors
 * dictionary, and it does nothing until the component is loaded.
 */
using System;
using System.Collections.Generic;
using Evrivik.Core.Utils;
using Evrivik.Core.SaveSystem;
using Evrivik.CTTT.CityTransportTycoon.Scripts.City.Buildings;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.SaveData.Sector;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Enums;
using Evrivik.CTTT.CityTransportTycoon.Scripts.GeneratedEnums;
using Evrivik.CTTT.CityTransportTycoon.Scripts.GeneratedEnums.Comparers;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.City.Sectors
{
    public class SectorManagerSaveComponent : BaseSaveComponent
    {
        /// <summary>
        /// Keyed by building type through BuildingTypeComparer. Each value is a sorted collection
        /// of that type's sectors, which other code fills through the Sectors getter.
        /// </summary>
        private readonly Dictionary<BuildingTypeEnum, SortedCollection<Sector>> sectors;

        public SectorManagerSaveComponent()
        {
            sectors = new Dictionary<BuildingTypeEnum, SortedCollection<Sector>>(new
                BuildingTypeComparer());
        }

        public override string SaveFileName
        {
            get { return "Sectors.gd"; }
        }

        public override IComparable SaveType
        {
            get { return Scripts.Enums.SaveType.Sectors; }
        }

        protected override Type SaveFileType
        {
            get { return typeof(SectorManagerSaveData); }
        }

        public Dictionary<BuildingTypeEnum, SortedCollection<Sector>> Sectors
        {
            get { return sectors; }
        }

        public override LoadType LoadType
        {
            get { return LoadType.JSON; }
        }

        public override bool LoadFromJSON(string jsonString)
        {
            SaveData = ConvertJsonToObject<SectorManagerSaveData>(jsonString);
            // A null result from the JSON conversion reports failure to the caller.
            return SaveData != null;
        }

        public override void UpdateSaveData()
        {
            base.UpdateSaveData();

            if (!IsLoaded)
            {
                return;
            }

            var sectorManagerSaveData = SaveData as SectorManagerSaveData;
            // The list is cleared first so that repeated saves rebuild it rather than append
            // duplicate sector entries.
            sectorManagerSaveData.Sectors.Clear();

            // Sectors of every building type are flattened into one list. Each entry sets only its
            // Buildings list, which holds the entityInstanceID of each building in the sector, in
            // the sector's own order.
            foreach (var keyPair in Sectors)
            {
                foreach (Sector sector in keyPair.Value)
                {
                    var buildingInstanceIDs = new List<int>();
                    foreach (RCITBuilding building in sector.Buildings)
                    {
                        buildingInstanceIDs.Add(building.SaveData.entityInstanceID);
                    }

                    sectorManagerSaveData.Sectors.Add(new SectorSaveData
                    {
                        Buildings = buildingInstanceIDs
                    });
                }
            }
        }
    }
}
