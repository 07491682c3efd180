/*
 * Exposes a read-only save component of type BaseSaveComponent or a subclass of it.
 */
using TinyJSON;

namespace Evrivik.Core.SaveSystem
{
        public interface ISerializedModule<TComponent> where TComponent : BaseSaveComponent
        {
                TComponent SaveComponent { get; }
        }
}
