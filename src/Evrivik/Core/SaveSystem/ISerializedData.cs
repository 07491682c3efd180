/*
 * Marker type for save data objects; it declares no members.
 */
namespace Evrivik.Core.SaveSystem
{
	public interface ISerializedData
	{
	}
}
