/*
 * Currency codes CO, CR and XP, kept as short names.
 */
namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Enums
{
    public enum CurrencyType
    {
        CO,
        CR,
        XP
    }
}
