/*
 * Serializable save record for the player's level and experience; the level starts at 1 and both
 * experience counters start at 0.
 */
using Evrivik.Core.SaveSystem;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.PlayerModule
{
    public class PlayerLevelSaveData : ISerializedData
    {
        public int currentLevel = 1;
        public int currentXP;
        public int totalXp;
    }
}
