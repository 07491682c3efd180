namespace UPool
{
    /// <summary>
    /// What a pooled object knows of its pool: where to give itself back.
    /// </summary>
    public abstract class AbstractPool
    {
        public abstract void Recycle(IPoolable item);
    }
}
