namespace Evrivik.Core.Database
{
    /// <summary>
    /// Marks the decoded content of a database file.
    /// </summary>
    public interface IDatabaseData
    {
    }
}
