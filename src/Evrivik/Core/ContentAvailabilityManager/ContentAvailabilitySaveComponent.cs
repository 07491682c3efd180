/*
 * Persists which content items have been unlocked as a JSON list of type-name and ID records,
 * under one save file name that also serves as the save type key. Records are matched on the
 * content's runtime class name plus its Id, so items of different classes can share an Id without
 * clashing.
 */
using Evrivik.Core.SaveSystem;
using System;

namespace Evrivik.Core.ContentAvailabilityManager
{
    public class ContentAvailabilitySaveComponent : BaseSaveComponent
    {
        public const string CARD_INVENTORY_SAVE_FILE_NAME = "ContentAvailability.gd";

        public override string SaveFileName { get { return CARD_INVENTORY_SAVE_FILE_NAME; } }

        public override IComparable SaveType { get { return CARD_INVENTORY_SAVE_FILE_NAME; } }

        protected override Type SaveFileType { get { return typeof(ContentAvailabilitySaveData); } }

        public override LoadType LoadType { get { return LoadType.JSON; } }

        public override bool LoadFromJSON(string jsonString)
        {
            SaveData = ConvertJsonToObject<ContentAvailabilitySaveData>(jsonString);
            return SaveData != null;
        }

        public bool IsContentUnlocked(ILockableContent content)
        {
            // Expects SaveData to hold a ContentAvailabilitySaveData, loaded or newly created;
            // content with no record reads as locked.
            var contentUnlockedList = ((ContentAvailabilitySaveData)SaveData).ContentUnlockedStatusList;
            var contentStruct = new ContentAvailabilitySaveData.SaveDataStruct();
            contentStruct.type = content.GetType().Name;
            contentStruct.ID = content.Id;

            int index = contentUnlockedList.FindIndex(c => c.Equals(contentStruct));
            if(index != -1)
            {
                return contentUnlockedList[index].isUnlocked;
            }

            return false;
        }

        public void UnlockContent(ILockableContent content)
        {
            var contentStruct = new ContentAvailabilitySaveData.SaveDataStruct();
            contentStruct.type = content.GetType().Name;
            contentStruct.ID = content.Id;
            contentStruct.isUnlocked = true;

            var contentUnlockedList = ((ContentAvailabilitySaveData)SaveData).ContentUnlockedStatusList;
            // Find returns a default struct with null type and ID when nothing matches, and
            // IsDefault detects that case.
            ContentAvailabilitySaveData.SaveDataStruct supposedDefault = contentUnlockedList.Find(c => c.Equals(contentStruct));
            if (supposedDefault.IsDefault)
            {
                contentUnlockedList.Add(contentStruct);
            }
            else
            {
                // The list holds copies of the struct, so the changed copy has to be written back
                // by index for the change to stick.
                supposedDefault.isUnlocked = true;
                contentUnlockedList[contentUnlockedList.FindIndex(c => c.Equals(contentStruct))] = supposedDefault;
            }

            // Every unlock is saved immediately.
            SaveSystem.SaveSystem.Save(SaveType);
        }
    }
}
