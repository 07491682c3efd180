using Evrivik.Core.SaveSystem;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.PlayerModule
{
    /// <summary>
    /// The player's level, the XP earned in it and the XP earned in the levels before.
    /// </summary>
    public class PlayerLevelSaveData : ISerializedData
    {
        public int currentLevel = 1;
        public int currentXP;
        public int totalXp;
    }
}
