/*
 * Exposes a read-only database component; the constraint allows only BaseDatabaseComponent or a
 * subclass of it.
 */
using TinyJSON;

namespace Evrivik.Core.Database
{
        public interface IDatabaseModule<TComponent> where TComponent : BaseDatabaseComponent
        {
                TComponent DatabaseComponent
                {
                        get;
                }
        }
}
