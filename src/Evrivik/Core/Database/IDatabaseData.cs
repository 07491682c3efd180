/*
 * Empty interface: implementing it requires no members.
 */
namespace Evrivik.Core.Database
{
    public interface IDatabaseData
    {
    }
}
