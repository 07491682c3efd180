/*
 * Enumerates tile connection shapes. The letter suffix names the open sides, in the form
 * InfrastructureDirectionTypeExtensions checks. Rail crossings accept all four sides there,
 * whatever their suffix.
 */
namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Enums
{
    public enum InfrastructureConnectionType
    {
        None,
        DeadendW,
        DeadendN,
        DeadendE,
        DeadendS,
        StraightWE,
        StraightNS,
        CornerSW,
        CornerWN,
        CornerNE,
        CornerES,
        TIntersectionESW,
        TIntersectionSWN,
        TIntersectionWNE,
        TIntersectionNES,
        FourwayIntersection,
        SmallToBigLaneMergeWE,
        SmallToBigLaneMergeNS,
        BigToSmallLaneMergeWE,
        BigToSmallLaneMergeNS,
        RailCrossingWE,
        RailCrossingNS
    }
}
