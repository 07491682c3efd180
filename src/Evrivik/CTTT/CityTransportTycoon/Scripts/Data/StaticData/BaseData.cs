namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Data.StaticData
{
    /// <summary>
    /// A database row identified by its unique id.
    /// </summary>
    public abstract class BaseData
    {
        public int uid;
    }
}
