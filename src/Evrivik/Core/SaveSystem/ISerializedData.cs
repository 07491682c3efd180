namespace Evrivik.Core.SaveSystem
{
    /// <summary>
    /// Marks a class whose instances are kept in a save file.
    /// </summary>
    public interface ISerializedData
    {
    }
}
