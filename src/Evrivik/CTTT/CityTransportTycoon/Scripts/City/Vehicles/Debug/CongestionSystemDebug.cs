using Evrivik.Core.Singleton;
using UnityEngine;

#if UNITY_EDITOR
using UnityEditor;
#endif

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.City.Vehicles.Debug
{
    public class CongestionSystemDebug : MonoBehaviour
    {
        [SerializeField] bool enableSpawning;

        void Awake()
        {
            enableSpawning = true;
        }

        public virtual void OnDrawGizmos()
        {
            if(CityManager.GameLoadedAndInitialized == false || City.Instance.VehicleCollection == null)
                return;

            CongestionSystem.EnableSpawning = enableSpawning;
        }
    }
}
