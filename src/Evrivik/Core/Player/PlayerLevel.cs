using System;
using System.Collections.Generic;
using Evrivik.CTTT.CityTransportTycoon.Scripts.PlayerModule;

namespace Evrivik.Core.Player
{
    /// <summary>
    /// The player's level, raised by XP along the thresholds of the PlayerLevel table.
    /// </summary>
    public abstract class PlayerLevel
    {
        /// <summary>Raised with the new level.</summary>
        public static event Action<int> OnLevelUp;

        /// <summary>Raised with the XP earned in the current level.</summary>
        public static event Action<int> OnXPChanged;

        protected PlayerLevelSaveData currentLevelSaveData = new PlayerLevelSaveData();

        private List<PlayerLevelData> levels;

        public PlayerLevelSaveData CurrentLevelData
        {
            get { return currentLevelSaveData; }
        }

        /// <summary>The table row of the current level.</summary>
        public PlayerLevelData LevelData
        {
            get { return GetLevelData(currentLevelSaveData.currentLevel) ?? levels[levels.Count - 1]; }
        }

        public void Initialize(List<PlayerLevelData> levelData)
        {
            levels = levelData;
        }

        /// <summary>
        /// Adds XP and raises the level while the XP reaches the level's threshold and a next level exists.
        /// The events are raised only with fireXPEvent.
        /// </summary>
        public virtual void AddXp(int amount, bool fireXPEvent = true)
        {
            currentLevelSaveData.currentXP += amount;

            PlayerLevelData level = LevelData;
            while (GetLevelData(currentLevelSaveData.currentLevel + 1) != null && currentLevelSaveData.currentXP >= level.xpNeeded)
            {
                currentLevelSaveData.currentXP -= level.xpNeeded;
                currentLevelSaveData.totalXp += level.xpNeeded;
                currentLevelSaveData.currentLevel++;
                level = LevelData;

                if (fireXPEvent && OnLevelUp != null)
                {
                    OnLevelUp(currentLevelSaveData.currentLevel);
                }
            }

            if (fireXPEvent && OnXPChanged != null)
            {
                OnXPChanged(currentLevelSaveData.currentXP);
            }
            Save();
        }

        public abstract void Save();

        private PlayerLevelData GetLevelData(int playerLevel)
        {
            return levels.Find(l => l.playerLevel == playerLevel);
        }
    }
}
