/*
 * Holds tutorial string constants: each building constant joins the private BUILDING_ prefix to a
 * type, so BUILDING_DEPOT equals "BUILDING_DEPOT"; the _BUTTON and _TAB suffixes are public
 * constants on their own.
 */
namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Tutorial
{
    public static class TutorialStrings
    {
        const string BUILDING_PREFIX = "BUILDING_";
        public const string BUILDING_COMMERCIAL = BUILDING_PREFIX + "COMMERCIAL";
        public const string BUILDING_RESIDENTIAL = BUILDING_PREFIX + "RESIDENTIAL";
        public const string BUILDING_INDUSTRIAL = BUILDING_PREFIX + "INDUSTRIAL";
        public const string BUILDING_DEPOT = BUILDING_PREFIX + "DEPOT";
        public const string BUTTON_SUFFIX = "_BUTTON";
        public const string TAB_SUFFIX = "_TAB";
    }
}
