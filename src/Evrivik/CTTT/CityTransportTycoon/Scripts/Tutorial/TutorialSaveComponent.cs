/*
 * Persists tutorial progress as JSON in its own save file: the id of the last finished sequence
 * and a flag for the whole tutorial. Each setter writes through to SaveSystem immediately, keyed
 * by the file name, which also serves as SaveType.
 */
using Evrivik.Core.SaveSystem;
using System;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Tutorial
{
    public class TutorialSaveComponent : BaseSaveComponent
    {
        public const string SAVE_FILE_NAME = "TutorialProgress.gd";

        public override string SaveFileName => SAVE_FILE_NAME;

        public override IComparable SaveType => SAVE_FILE_NAME;
        protected override Type SaveFileType => typeof(TutorialSaveData);

        public override LoadType LoadType => LoadType.JSON;

        public override bool LoadFromJSON(string jsonString)
        {
            SaveData = ConvertJsonToObject<TutorialSaveData>(jsonString);
            // Reports failure when the JSON does not convert into TutorialSaveData, in which case
            // SaveData is left null.
            return SaveData != null;
        }

        public string GetLastCompletedSequence()
        {
            // Assumes SaveData holds a TutorialSaveData. The id is null until a sequence has been
            // saved.
            return (SaveData as TutorialSaveData).LastCompletedSequenceId;
        }

        public void SaveTutorialSequenceCompleted(string sequenceId)
        {
            (SaveData as TutorialSaveData).LastCompletedSequenceId = sequenceId;
            SaveSystem.Save(SaveType);
        }

        public bool LoadTutorialCompleted()
        {
            return (SaveData as TutorialSaveData).TutorialCompleted;
        }

        public void SaveTutorialCompleted()
        {
            (SaveData as TutorialSaveData).TutorialCompleted = true;
            SaveSystem.Save(SaveType);
        }
    }
}
