/*
 * Snapshots a tile's connection type and the infrastructure type it reports in each of the four
 * directions, so a later comparison can tell whether an edit changed the tile.
 * CreateInfrastructureEntry takes the snapshot before modification, and HasChanges, called
 * afterwards, compares the same five values read again through the stored Tile.
 */
using System.Collections.Generic;
using Evrivik.CTTT.CityTransportTycoon.Scripts.City.Terra;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Enums;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.City.Infrastructure
{
    public class InfrastructureHistoryEntry
    {
        public InfrastructureHistoryEntry()
        {
            // Connections starts empty, and HasChanges indexes all four directions, so an entry
            // must be filled by CreateInfrastructureEntry before HasChanges runs or the lookup
            // throws KeyNotFoundException.
            Connections = new Dictionary<DirectionType, InfrastructureType>();
        }

        public CityTile Tile { get; set; }
        public InfrastructureConnectionType ConnectionType { get; set; }
        public Dictionary<DirectionType, InfrastructureType> Connections { get; set; }

        public static InfrastructureHistoryEntry CreateInfrastructureEntry(CityTile tile)

        {
            var entry = new InfrastructureHistoryEntry()
            {
                ConnectionType = tile.InfrastructureConnectionType,
                Tile = tile
            };

            // All four directions are recorded so every key HasChanges reads exists.
            entry.Connections[DirectionType.East] = tile.GetInfrastructureTypeInDirection(DirectionType.East);
            entry.Connections[DirectionType.West] = tile.GetInfrastructureTypeInDirection(DirectionType.West);
            entry.Connections[DirectionType.South] = tile.GetInfrastructureTypeInDirection(DirectionType.South);
            entry.Connections[DirectionType.North] = tile.GetInfrastructureTypeInDirection(DirectionType.North);

            return entry;
        }


        public bool HasChanges()
        {
            // Returns at the first differing value; false means all five match the snapshot.
            if (Tile.InfrastructureConnectionType != ConnectionType) return true;
            if (Tile.GetInfrastructureTypeInDirection(DirectionType.East) != Connections[DirectionType.East]) return true;
            if (Tile.GetInfrastructureTypeInDirection(DirectionType.West) != Connections[DirectionType.West]) return true;
            if (Tile.GetInfrastructureTypeInDirection(DirectionType.North) != Connections[DirectionType.North]) return true;
            if (Tile.GetInfrastructureTypeInDirection(DirectionType.South) != Connections[DirectionType.South]) return true;
            return false;
        }
    }
}
