namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Enums
{
    /// <summary>
    /// The PlayFab virtual currency codes.
    /// </summary>
    public enum CurrencyType
    {
        CO,
        CR,
        XP
    }
}
