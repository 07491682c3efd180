/*
 * Groups resource types: IsGoods is true only for building materials, fashion, electronics and
 * food, IsCommuter only for shoppers and workers, and every other value returns false from both.
 */
using Evrivik.CTTT.CityTransportTycoon.Scripts.Enums;
using Evrivik.CTTT.CityTransportTycoon.Scripts.GeneratedEnums;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Enums {
    public static class ResourceTypeExtensions {
        public static bool IsGoods(this ResourceTypeEnum type) {
            return type == ResourceTypeEnum.BuildingMaterials
                || type == ResourceTypeEnum.Fashion
                || type == ResourceTypeEnum.Electronics
                || type == ResourceTypeEnum.Food;
        }

        public static bool IsCommuter(this ResourceTypeEnum type) {
            return type == ResourceTypeEnum.Shoppers
                || type == ResourceTypeEnum.Workers;
        }
    }
}
