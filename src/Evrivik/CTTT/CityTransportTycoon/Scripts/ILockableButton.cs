/*
 * Lets a button report through IsLocked whether it is locked.
 */
namespace Evrivik.CTTT.CityTransportTycoon.Scripts
{
    public interface ILockableButton
    {
        bool IsLocked { get; }
    }
}
