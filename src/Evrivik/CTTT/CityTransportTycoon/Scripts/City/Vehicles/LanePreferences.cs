/*
 * Groups a three-lane and a two-lane preference in one mutable object.
 */
using Evrivik.CTTT.CityTransportTycoon.Scripts.Enums;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.City.Vehicles
{
    public class LanePreferences
    {
        public ThreeLanePreference ThreeLanePreference { get; set; }
        public TwoLanePreference TwoLanePreference { get; set; }
    }
}
