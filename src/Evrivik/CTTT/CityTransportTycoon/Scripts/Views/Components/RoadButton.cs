using Evrivik.CTTT.CityTransportTycoon.Scripts.Enums;
using UnityEngine;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Views.Components
{
    /// <summary>
    /// A road submenu entry: the kind of road it draws.
    /// </summary>
    public class RoadButton : MonoBehaviour
    {
        [SerializeField]
        private InfrastructureType infType;

        public InfrastructureType InfType => infType;
    }
}
