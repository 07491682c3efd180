/*
 * A construction-site component: StopConstruction halts every coroutine running on it, and Recycle
 * destroys its game object.
 */
using Evrivik.Core.Types;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData.World.Entities;
using UnityEngine;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.City.Buildings
{
    public class BuildingConstruction : MonoBehaviour
    {
        public EntityData BuildingData { get; }

        public Point GridPos { get; }

        public void StopConstruction()
        {
            StopAllCoroutines();
        }

        public void Recycle()
        {
            // Recycling here destroys the object rather than returning it to a pool.
            Destroy(gameObject);
        }
    }
}
