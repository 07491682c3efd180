/*
 * Holds the infrastructure state of one tile: a type for each side (West, North, East, South), a
 * connection type and a ground type. It keeps both a live copy and a confirmed copy of these
 * values. Edits change the live values; ConfirmChanges snapshots them and RevertChanges restores
 * that snapshot. Pack encodes only the confirmed values into one long, and Unpack rebuilds a tile
 * whose live and confirmed values are equal.
 */
using System.Collections.Generic;
using System.Linq;
using Evrivik.CTTT.CityTransportTycoon.Scripts.City.Infrastructure;
using Evrivik.CTTT.CityTransportTycoon.Scripts.Enums;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Data.SaveData.World.Infrastructure
{
    public class InfrastructureTileData
    {
        /// <summary>
        /// Unpack reads side i from bits 8 * (3 - i), so West comes from bits 24–31 and South from
        /// bits 0–7. This order has to match the pattern that Pack builds.
        /// </summary>
        private static readonly DirectionType[] Directions = { DirectionType.West, DirectionType.North, DirectionType.East, DirectionType.South };

        private Dictionary<DirectionType, InfrastructureType> confirmedConnections;
        private InfrastructureConnectionType confirmedConnectionType;
        private GroundType confirmedGroundType;

        public InfrastructureTileData(InfrastructureType type, InfrastructureConnectionType connectionType)
        {
            InfrastructureConnections = new Dictionary<DirectionType, InfrastructureType>();
            SetConnectionsToInfrastructureType(type);
            ConnectionType = connectionType;
            // Confirming here lets a new tile be packed or reverted straight away.
            ConfirmChanges();
        }

        public Dictionary<DirectionType, InfrastructureType> InfrastructureConnections { get; private set; }

        public InfrastructureConnectionType ConnectionType { get; private set; }

        public GroundType GroundType { get; set; }

        public void SetConnectionsToInfrastructureType(InfrastructureType type)
        {
            foreach (DirectionType direction in Directions)
            {
                InfrastructureConnections[direction] = type;
            }
        }

        public void SetInfrastructureConnectionType(InfrastructureConnectionType connectionType)
        {
            ConnectionType = connectionType;
        }

        public void ConfirmChanges()
        {
            // The dictionary is copied so that later edits to the live one leave the snapshot
            // unchanged.
            confirmedConnections = new Dictionary<DirectionType, InfrastructureType>(InfrastructureConnections);
            confirmedConnectionType = ConnectionType;
            confirmedGroundType = GroundType;
        }

        public void RevertChanges()
        {
            // It is copied again so that edits made after a revert do not reach the snapshot.
            InfrastructureConnections = new Dictionary<DirectionType, InfrastructureType>(confirmedConnections);
            ConnectionType = confirmedConnectionType;
            GroundType = confirmedGroundType;
        }

        public bool IsInvalid()
        {
            // This is true only when every side is Invalid; one side of any other type makes it
            // false.
            return InfrastructureConnections.Values.All(type => type == InfrastructureType.Invalid);
        }

        public long Pack()
        {
            int pattern = InfrastructureUtil.ConstructInfrastructurePattern(
                confirmedConnections[DirectionType.West], confirmedConnections[DirectionType.North],
                confirmedConnections[DirectionType.East], confirmedConnections[DirectionType.South]);
            // Bits 0–31 hold the pattern, bits 32–39 the connection type, and bits 40 and up the
            // ground type. The cast to uint keeps a negative pattern from filling the high bits.
            // Unconfirmed edits are not packed.
            return (uint)pattern | ((long)confirmedConnectionType << 32) | ((long)confirmedGroundType << 40);
        }

        public static InfrastructureTileData Unpack(long packed)
        {
            // Every side starts as None and is then overwritten from the packed bytes below.
            var data = new InfrastructureTileData(InfrastructureType.None, (InfrastructureConnectionType)((packed >> 32) & 0xff));
            for (int i = 0; i < Directions.Length; i++)
            {
                data.InfrastructureConnections[Directions[i]] = (InfrastructureType)((packed >> (8 * (3 - i))) & 0xff);
            }
            data.GroundType = (GroundType)((packed >> 40) & 0xff);
            // Confirming makes the unpacked values the point that RevertChanges returns to.
            data.ConfirmChanges();
            return data;
        }
    }
}
