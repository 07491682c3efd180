/*
 * Game-wide actions: ResetGame broadcasts GameEvent.DoGameSoftReset through EventRelay, and
 * CloseGame logs a non-empty reason prefixed by its source, then asks Unity to quit.
 */
using Evrivik.Core.Events;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Common.Events;
using UnityEngine;

namespace Evrivik.Core
{
    public static class GameManager
    {
        public static void ResetGame()
        {
            EventRelay.Dispatch(GameEvent.DoGameSoftReset);
        }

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
