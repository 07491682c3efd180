/*
 * Events for unlocking content and for unlocking map blocks.
 */
using Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData;

namespace Evrivik.Core.ContentAvailabilityManager
{
    public enum ContentUnlockEvent
    {
        ContentUnlocked,
        MapBlockUnlocked
    }
}
