/*
 * Extension forms of CityUtils grid conversions and entity creation, each forwarding its arguments
 * unchanged. Omitted arguments take the defaults, so position.WorldToGrid() passes width 1, length
 * 1 and isRounded false.
 */
using Evrivik.Core.Types;
using Evrivik.CTTT.CityTransportTycoon.Scripts.City;
using Evrivik.CTTT.CityTransportTycoon.Scripts.City.Buildings;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData.World.Entities;
using UnityEngine;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts
{
    public static class CityExtensions
    {
        public static Point WorldToGrid(this Vector3 position, int width = 1, int length = 1, bool isRounded = false)
        {
            return CityUtils.WorldToGrid(position, width, length, isRounded);
        }

        public static Vector3 GridToWorld(this Point gridPoint, int width = 1, int length = 1, float height = 0f)
        {
            return CityUtils.GridToWorld(gridPoint, width, length, height);
        }

        public static CityEntity CreateEntity(this EntityData entityData, Point position)
        {
            return CityUtils.CreateEntity(entityData, position);
        }
    }
}
