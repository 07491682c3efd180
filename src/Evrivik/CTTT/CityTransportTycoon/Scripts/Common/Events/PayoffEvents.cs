/*
 * Event identifiers for payoff sequences and their level up and pack steps.
 */
namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Common.Events
{
    public enum PayoffEvents
    {
        TriggerPayoffSequence,
        SequenceCompleted,
        LevelUp,
        CardLevelUp,
        CardPackOpening
    }
}
