/*
 * Empty base for add-on audio behaviours; AudioManager calls Setup when one is added and Dispose
 * on destroy.
 */
using System;
using Evrivik.Core.Events;

namespace Evrivik.Core.Audio
{
    public class AudioHandlerComponent : IEventObserver
    {
        public AudioHandlerComponent() { }

        public virtual void Setup() { }
        public virtual void Dispose() { }
        public virtual void HandleEvent(IComparable gameEvent, object data) { }
    }
}
