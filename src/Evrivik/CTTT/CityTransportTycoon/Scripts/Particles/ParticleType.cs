/*
 * Lists the particle effect kinds. Each enum value's number follows its position, so inserting an
 * entry shifts the values of all later ones.
 */
namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Particles
{
    public enum ParticleType
    {
        Construction,
        BuildingPlaced2x2,
        BuildingPlaced2x4,
        BuildingPlaced4x4,
        BuildingPlaced6x6,
        Coins3dAward,
        NeedsUpdated,
        NeedsResolved,
        ChallengeSectorNeedsMet
    }
}
