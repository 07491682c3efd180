/*
 * Factory whose CreateInstance returns a new IPoolable.
 */
namespace UPool
{
    public interface IGenerator
    {
        IPoolable CreateInstance();
    }
}
