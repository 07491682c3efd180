/*
 * Tells the save system how the entity collection is stored: its file name, save type key, JSON
 * loading and target type. LoadFromJSON converts the JSON into EntityCollectionSaveData and
 * reports success only when the result is not null.
 */
using Evrivik.Core.SaveSystem;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.SaveData.World;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Enums;
using System;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.City {

    public class EntityCollectionSaveComponent : BaseSaveComponent {
        public override string SaveFileName => "World-Entities.gd";
        public override IComparable SaveType => Scripts.Enums.SaveType.WorldEntities;
        public override LoadType LoadType => LoadType.JSON;
        protected override Type SaveFileType => typeof(EntityCollectionSaveData);

        public override bool LoadFromJSON(string jsonString) {
            SaveData = ConvertJsonToObject<EntityCollectionSaveData>(jsonString);

            return (SaveData != null);
        }
    }
}
