/*
 * Event identifiers for changes in population, citizen count, popularity, company value, coverage
 * and environment, plus an effect trigger.
 */
namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Common.Events
{
    public enum CityStatsEvent
    {
        PopulationChanged,
        CitizenCountChanged,
        PopularityChanged,
        CompanyValueChanged,
        CoverageChanged,
        EnvironmentChanged,
        PlayFX
    }
}
