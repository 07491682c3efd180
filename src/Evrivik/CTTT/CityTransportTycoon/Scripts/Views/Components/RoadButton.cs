/*
 * Holds the infrastructure type set in the Inspector for this road button, exposed read-only
 * through InfType.
 */
using Evrivik.CTTT.CityTransportTycoon.Scripts.Enums;
using UnityEngine;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Views.Components
{
    public class RoadButton : MonoBehaviour
    {
        [SerializeField]
        private InfrastructureType infType;

        public InfrastructureType InfType => infType;
    }
}
