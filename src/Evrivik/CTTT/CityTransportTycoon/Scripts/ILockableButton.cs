namespace Evrivik.CTTT.CityTransportTycoon.Scripts
{
    /// <summary>
    /// A button that can be shown locked, refusing its action.
    /// </summary>
    public interface ILockableButton
    {
        bool IsLocked { get; }
    }
}
