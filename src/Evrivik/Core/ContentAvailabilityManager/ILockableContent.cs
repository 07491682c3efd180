/*
 * Lockable content with a settable int unlock condition and value and a read-only Id.
 */
namespace Evrivik.Core.ContentAvailabilityManager
{
	public interface ILockableContent
	{
			int contentUnlockCondition { get; set; }
			int unlockValue { get; set; }
			string Id { get; }
	}
}
