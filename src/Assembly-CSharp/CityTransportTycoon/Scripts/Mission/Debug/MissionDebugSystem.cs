using Evrivik.Core.Debugging;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Common.Debugging;
using UnityEngine;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Mission.Debug
{
    public class MissionDebugSystem : MonoBehaviour
    {
    }
}
