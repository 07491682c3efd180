/*
 * Plain data for one level: its number and XP figures.
 */
namespace Evrivik.Core.Player
{
    public class PlayerLevelData
    {
        public int playerLevel;
        public int xpNeeded;
        public int xpTotal;
    }
}
