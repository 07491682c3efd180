/*
 * Non-generic base through which a pool takes back an IPoolable without knowing the pool's element
 * type.
 */
namespace UPool
{
    public abstract class AbstractPool
    {
        public abstract void Recycle(IPoolable item);
    }
}
