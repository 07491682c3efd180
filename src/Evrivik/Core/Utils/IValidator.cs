/*
 * Checks any number of untyped parameters and returns whether they are valid.
 */
namespace Evrivik.Core.Utils
{
	public interface IValidator
	{
		bool IsValid(params object[] parameters);
	}
}
