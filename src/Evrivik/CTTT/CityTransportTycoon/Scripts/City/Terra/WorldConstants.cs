/*
 * Holds shared constants: three uniform Vector3 scales (two equal ones for info panels and a
 * half-size one for resource visuals) and numbers for tile size, transport line height, sector
 * size and building construction time.
 */
using UnityEngine;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.City.Terra {
    public class WorldConstants {
        public static readonly Vector3 SECTOR_INFOPANEL_SCALE = new Vector3(0.0005f, 0.0005f, 0.0005f);

        public static readonly Vector3 RESOURCE_VISUAL_SCALE = new Vector3(0.00025f, 0.00025f, 0.00025f);
        public static readonly Vector3 DEPOT_INFOPANEL_SCALE = new Vector3(0.0005f, 0.0005f, 0.0005f);
        public const           int     WORLD_TILE_SIZE                 = 10;
        public const           float   TRANSPORT_LINE_RENDER_HEIGHT    = 2f;
        public const           int     MAX_SECTOR_SIZE                 = 20;
        public const           float   BUILDING_CONSTRUCTION_TIME      = 20f;
    }
}
