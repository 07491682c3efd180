/*
 * Serialized tutorial progress. Fields marked Include are written by TinyJSON, and a new instance
 * means no sequence has finished and the tutorial is not complete.
 */
using Evrivik.Core.SaveSystem;
using TinyJSON;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Tutorial
{
    public class TutorialSaveData : ISerializedData
    {
        [Include]
        public string LastCompletedSequenceId;

        [Include]
        public bool TutorialCompleted;

        public TutorialSaveData()
        {
            TutorialCompleted = false;
            LastCompletedSequenceId = null;
        }
    }
}
