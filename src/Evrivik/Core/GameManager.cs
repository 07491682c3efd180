using Evrivik.Core.Events;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Common.Events;
using UnityEngine;

namespace Evrivik.Core
{
    /// <summary>
    /// Whole-game actions: soft reset and closing the application.
    /// </summary>
    public static class GameManager
    {
        /// <summary>
        /// Asks the boot flow to unload the city and start it again.
        /// </summary>
        public static void ResetGame()
        {
            EventRelay.Dispatch(GameEvent.DoGameSoftReset);
        }

        /// <summary>
        /// Logs why the game closes (and where from), then quits.
        /// </summary>
        public static void CloseGame(string reason, string source)
        {
            if (!string.IsNullOrEmpty(reason))
            {
                Debug.LogError($"{source}: {reason}");
            }

            Application.Quit();
        }
    }
}
