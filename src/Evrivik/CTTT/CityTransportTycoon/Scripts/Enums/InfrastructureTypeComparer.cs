/*
 * Compares and hashes InfrastructureCompositeType by its underlying int and adds extension methods
 * that test and combine its flags. IsRoad and IsRail each test a single bit, and IsRailCrossing
 * needs both. Contains checks that every bit of b is set in a. IsTransition counts the set bits
 * other than the shared Road bit. Substract clears bits and then puts Road back if a road kind
 * still remains. ConvertToCompositeType maps each InfrastructureType to its flag value.
 */
using System.Collections.Generic;
using Evrivik.Core.Debugging;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Enums {
    public struct InfrastructureTypeComparer : IEqualityComparer<InfrastructureCompositeType> {
        public bool Equals(InfrastructureCompositeType x, InfrastructureCompositeType y) {
            return x == y;
        }

        public int GetHashCode(InfrastructureCompositeType obj) {
            return (int)obj;
        }
    }

    public static class InfrastructureCompositeTypeExtensions {
        public static bool IsRoad(this InfrastructureCompositeType compositeType) {
            return ((compositeType & InfrastructureCompositeType.Road) != 0);
        }

        public static bool IsRail(this InfrastructureCompositeType compositeType) {
            return ((compositeType & InfrastructureCompositeType.Rail) != 0);
        }

        public static bool IsRailCrossing(this InfrastructureCompositeType compositeType) {
            return compositeType.IsRoad() && compositeType.IsRail();
        }

        /// <summary>
        /// Returns true when more than one set bit remains after ignoring the Road bit. For
        /// example, Road2LaneTo4Lane (14) gives true, Road4Lane (10) gives false, and
        /// RailCrossing2Lane (134) gives true.
        /// </summary>
        public static bool IsTransition(this InfrastructureCompositeType infrastructureComposite) {
            int n = (int)infrastructureComposite;
            int bits = 0;
            int mask = 1;
            bool masked = false;
            for(; n != 0; n >>= 1) {
                // masked is true on the pass that tests the bit of value 2, because mask is read
                // before it is shifted.
                masked = mask == 2;
                mask <<= 1;
                if(((n & 1) != 0) && !masked) {
                    bits++;
                }
            }

            return bits > 1;
        }

        public static bool Contains(this InfrastructureCompositeType a, InfrastructureCompositeType b) {
            // If b is None this is true for any a.
            return (a & b) == b;
        }

        public static InfrastructureCompositeType Substract(this InfrastructureCompositeType a, InfrastructureCompositeType b) {
            // Removing one road kind also clears the shared Road bit, which the step below may
            // have to restore.
            a = (InfrastructureCompositeType)((int)a & ~(int)b);
            if ((a & (InfrastructureCompositeType.RoadBus
                    | InfrastructureCompositeType.Road6Lane
                    | InfrastructureCompositeType.RoadTram
                    | InfrastructureCompositeType.Road2LaneTo4Lane)
                ) != 0) {
                // For example, Road2LaneTo4Lane minus Road2Lane gives 14 & ~6 = 8; a road bit
                // remains, so Road is set again and the result is Road4Lane (10).
                a |= InfrastructureCompositeType.Road;
            }
            return a;
        }

        public static InfrastructureCompositeType ConvertToCompositeType(this InfrastructureType type) {
            switch (type) {
                case InfrastructureType.None: return InfrastructureCompositeType.None;
                case InfrastructureType.Ground: return InfrastructureCompositeType.Ground;
                case InfrastructureType.Invalid: return InfrastructureCompositeType.Invalid;
                case InfrastructureType.Road2Lane: return InfrastructureCompositeType.Road2Lane;
                case InfrastructureType.Road4Lane: return InfrastructureCompositeType.Road4Lane;
                case InfrastructureType.Road6Lane: return InfrastructureCompositeType.Road6Lane;
                case InfrastructureType.RoadBus: return InfrastructureCompositeType.RoadBus;
                case InfrastructureType.RoadTram: return InfrastructureCompositeType.RoadTram;
                case InfrastructureType.Rail: return InfrastructureCompositeType.Rail;
                // A type with no case here is logged as an error and mapped to None.
                default: DebugTools.LogError("We forget to add conversion for {0}", type); return InfrastructureCompositeType.None;
            }
        }
    }
}
