/*
 * Wraps every ParticleSystem under one object so they can be played, stopped and handed back to
 * the pool that created it. The pool sets the owner through Init. OnAllocate starts a monitor that
 * recycles the object once no system is alive, and OnDeallocate stops coroutines. Stop can either
 * just halt emission or also return the object after the longest start lifetime.
 */
using System.Collections;
using UnityEngine;
using UPool;

namespace Evrivik.CTTT.CityTransportTycoon.Scripts.Particles
{
    public class ParticleObject : MonoBehaviour, IPoolable
    {
        AbstractPool owner;
        ParticleSystem[] particleSystems;
    
        /// <summary>
        /// The property is write-only; it sets simulationSpeed on each child system's main module,
        /// and the change applies to the system even though the module is held in a local.
        /// </summary>
        public float PlaybackSpeed
        {
            set
            {
                foreach (ParticleSystem system in particleSystems)
                {
                    ParticleSystem.MainModule main = system.main;
                    main.simulationSpeed = value;
                }
            }
        }


        void Awake()
        {
            particleSystems = GetComponentsInChildren<ParticleSystem>();
            foreach (ParticleSystem system in particleSystems)
            {
                // Workaround to fix a bug where the particles were still emitting after stopped
                EnableParticleEmission(system, false);
            }
        }


        /// <summary>
        /// Emission is switched back on here because Awake and Stop turn it off.
        /// </summary>
        public void Play()
        {
            foreach (ParticleSystem system in particleSystems)
            {
                system.Play();
                EnableParticleEmission(system, true);
            }
        }


        /// <summary>
        /// With returnOnceDead, the object goes back to the pool after the longest constant start
        /// lifetime; for example, lifetimes of 1.5 and 3 seconds mean a 3 second wait.
        /// </summary>
        public void Stop(bool returnOnceDead = false)
        {
            foreach (ParticleSystem system in particleSystems)
            {
                system.Stop();
                EnableParticleEmission(system, false);
            }

            if (returnOnceDead)
            {
                StartCoroutine(ReturnOnceDead());
            }
        }


        public void StopImmediately()
        {
            Return();
        }


        /// <summary>
        /// Stopping coroutines first ends the monitor and any pending delayed return, so a single
        /// call recycles the object only once.
        /// </summary>
        void Return()
        {
            StopAllCoroutines();
            Recycle();
        }

        /// <summary>
        /// Recycling does nothing unless Init has set an owner.
        /// </summary>
        public void Recycle()
        {
            if (owner != null)
            {
                owner.Recycle(this);
            }
        }


        IEnumerator ReturnOnceDead()
        {
            float longestLifetime = 0;
            foreach (ParticleSystem system in particleSystems)
            {
                // Only the constant value of startLifetime is read.
                if (longestLifetime < system.main.startLifetime.constant)
                {
                    longestLifetime = system.main.startLifetime.constant;
                }
            }

            yield return new WaitForSeconds(longestLifetime);
        
            Return();
        }


        /// <summary>
        /// Checks once per frame, starting one frame after it begins, and returns the object when
        /// no system reports IsAlive.
        /// </summary>
        IEnumerator CompletionMonitor()
        {
            bool allDead = false;
            while (!allDead)
            {
                yield return null;

                allDead = true;
                foreach (ParticleSystem particleSystem in particleSystems)
                {
                    if (particleSystem.IsAlive())
                    {
                        allDead = false;
                        break;
                    }
                }
            }
        
            if (allDead)
            {
                Return();
            }
        }


        void EnableParticleEmission(ParticleSystem system, bool enable)
        {
            ParticleSystem.EmissionModule emission = system.emission;
            emission.enabled = enable;
        }


        void IPoolable.Init(AbstractPool poolOwnerAbstractPool)
        {
            owner = poolOwnerAbstractPool;
        }


        void IPoolable.Destroy()
        {
            // Not sure what else we would want to do, it just means the owner is done with this.
            Destroy(gameObject);
        }


        void IPoolable.OnAllocate()
        {
            StartCoroutine(CompletionMonitor());
        }


        void IPoolable.OnDeallocate()
        {
            StopAllCoroutines();
        }
    }
}
