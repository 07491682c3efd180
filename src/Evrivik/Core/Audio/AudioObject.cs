/*
 * Wraps one AudioSource as a poolable object. Play starts the source and, for one-shots, a timer
 * of the clip's length that passes this object to the supplied callback. Stop halts the timer and
 * the source and clears the clip; OnDeallocate calls Stop and drops the callback, and Recycle
 * hands the object back to the pool recorded by Init.
 */
using UnityEngine;
using System;
using Evrivik.Core.Time;

namespace Evrivik.Core.Audio
{
    /*
     * AudioSource wrapper with with ability to pool/recycle itself
     */
    public class AudioObject : MonoBehaviour, UPool.IPoolable
    {
        public AudioSource source;
        private event Action<AudioObject> ClipEnded;
        private UPool.AbstractPool owner = null;
        private Timer timer;

        /// <summary>
        /// Needs Init to have run, since owner starts as null.
        /// </summary>
        public void Recycle()
        {
            this.owner.Recycle(this);
        }

        public void Play(bool oneShot, Action<AudioObject> OnClipEnded)
        {
            if (oneShot)
            {
                // Looping clips get no timer, so the end callback fires only for one-shots.
                this.timer = Timer.Start(this.source.clip.length, this.TimerEnded);
            }

            this.ClipEnded = OnClipEnded;
            this.source.Play();
        }

        public void TimerEnded()
        {
            if (this.ClipEnded != null)
            {
                this.ClipEnded(this);
            }
        }

        public void Stop()
        {
            if (this.timer != null)
            {
                this.timer.Stop();
            }
            this.source.Stop();
            this.source.clip = null;
        }

        void OnClipEnded() {}

        #region IPoolable Implements

        void UPool.IPoolable.Init(UPool.AbstractPool owner)
        {
            this.owner = owner;
        }

        void UPool.IPoolable.OnDeallocate()
        {
            this.Stop();
            this.ClipEnded = null;
        }

        void UPool.IPoolable.OnAllocate() { }

        void UPool.IPoolable.Destroy()
        {
            GameObject.Destroy(this.gameObject);
        }

        #endregion

    }
}
