/*
 * Tracks a player's level and XP against level definitions passed to Initialize, which must run
 * before LevelData or AddXp is used. AddXp carries surplus XP through as many level-ups as the
 * list allows and raises the static OnLevelUp and OnXPChanged events, which all instances share.
 * It then calls the subclass's Save, even when events are suppressed.
 */
using System;
using System.Collections.Generic;
using Evrivik.CTTT.CityTransportTycoon.Scripts.PlayerModule;

namespace Evrivik.Core.Player
{
    public abstract class PlayerLevel
    {
        public static event Action<int> OnLevelUp;

        public static event Action<int> OnXPChanged;

        protected PlayerLevelSaveData currentLevelSaveData = new PlayerLevelSaveData();

        private List<PlayerLevelData> levels;

        public PlayerLevelSaveData CurrentLevelData
        {
            get { return currentLevelSaveData; }
        }

        public PlayerLevelData LevelData
        {
            // A current level that is missing from the list falls back to the last list entry.
            get { return GetLevelData(currentLevelSaveData.currentLevel) ?? levels[levels.Count - 1]; }
        }

        public void Initialize(List<PlayerLevelData> levelData)
        {
            levels = levelData;
        }

        public virtual void AddXp(int amount, bool fireXPEvent = true)
        {
            currentLevelSaveData.currentXP += amount;

            PlayerLevelData level = LevelData;
            // Example: at level 1 with 30 XP and needs of 100 then 150, adding 250 gives 280, then
            // 180 at level 2, then 30 at level 3; with no level 4 defined, XP keeps accumulating
            // from there.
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
