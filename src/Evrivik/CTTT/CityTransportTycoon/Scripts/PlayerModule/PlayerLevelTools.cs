/*
 * AddXP forwards to the static player level with reporting enabled, so the gain is also sent to
 * PlayFab.
 */
using Evrivik.Core.Player;
using UnityEngine;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.PlayerModule
{
    public static class PlayerLevelTools
    {
        public static void AddXP(int xp)
        {
            Player.PlayerLevel.AddXp(xp, true);
        }

        public static void SetXP(int xp)
        {
        }

        public static void SetLevel(int level)
        {
        }
    }
}
