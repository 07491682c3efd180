namespace Evrivik.Core.Player
{
    /// <summary>
    /// A row of the PlayerLevel table: the XP needed to leave the level and the XP earned before reaching it.
    /// </summary>
    public class PlayerLevelData
    {
        public int playerLevel;
        public int xpNeeded;
        public int xpTotal;
    }
}
