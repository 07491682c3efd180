/*
 * Declares a Unity MonoBehaviour component with no members of its own.
 */
using Evrivik.Core.Debugging;
using UnityEngine;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Mission.Debug
{
    public class MissionDebugSystem : MonoBehaviour
    {
    }
}
