/*
 * Serializable pair of a connection type and a composite type, compared by value through its
 * Equals overloads.
 */
using Evrivik.CTTT.CityTransportTycoon.Scripts.Enums;
using System;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData.World.Infrastructure
{
    [Serializable]
    public class InfrastructureConfig
    {
        public InfrastructureConnectionType infrastructureConnectionType;
        public InfrastructureCompositeType infrastructureCompositeType;

        public override bool Equals(object obj)
        {
            // Casts and delegates to the typed overload; a null argument casts to null and so
            // returns false there.
            return this.Equals((InfrastructureConfig)obj);
        }

        public bool Equals(InfrastructureConfig config)
        {
            if (config == null)
            {
                return false;
            }

            // Two configs are equal only when both the composite type and the connection type
            // match.
            return (this.infrastructureCompositeType == config.infrastructureCompositeType && 
                this.infrastructureConnectionType == config.infrastructureConnectionType);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
}
