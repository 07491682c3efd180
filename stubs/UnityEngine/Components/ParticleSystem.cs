// Stand-in for UnityEngine.ParticleSystem: play state and module settings held plainly; no particles are simulated.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        private float _aliveUntil = float.NegativeInfinity;
        private float _startLifetime = 5f;
        private float _simulationSpeed = 1f;
        private bool _emissionEnabled = true;

        public bool isPlaying { get; private set; }
        public bool isPaused { get; private set; }
        public MainModule main { get { return new MainModule(this); } }
        public EmissionModule emission { get { return new EmissionModule(this); } }

        public void Play()
        {
            Play(true);
        }

        public void Play(bool withChildren)
        {
            isPlaying = true;
            isPaused = false;
            _aliveUntil = float.PositiveInfinity;
            if (withChildren)
            {
                ForChildren(p => p.Play(false));
            }
        }

        public void Stop()
        {
            Stop(true);
        }

        public void Stop(bool withChildren)
        {
            if (isPlaying)
            {
                // Particles are taken to outlast the stop by startLifetime seconds, with
                // simulationSpeed ignored. Unity tracks the particles actually left alive.
                _aliveUntil = Time.time + _startLifetime;
            }
            isPlaying = false;
            isPaused = false;
            if (withChildren)
            {
                ForChildren(p => p.Stop(false));
            }
        }

        public void Clear()
        {
            Clear(true);
        }

        public void Clear(bool withChildren)
        {
            if (!isPlaying)
            {
                _aliveUntil = float.NegativeInfinity;
            }
            if (withChildren)
            {
                ForChildren(p => p.Clear(false));
            }
        }

        public bool IsAlive()
        {
            return IsAlive(true);
        }

        public bool IsAlive(bool withChildren)
        {
            bool alive = isPlaying || isPaused || Time.time < _aliveUntil;
            if (withChildren)
            {
                foreach (ParticleSystem child in GetComponentsInChildren<ParticleSystem>(true))
                {
                    alive |= child != this && child.IsAlive(false);
                }
            }
            return alive;
        }

        private void ForChildren(System.Action<ParticleSystem> action)
        {
            foreach (ParticleSystem child in GetComponentsInChildren<ParticleSystem>(true))
            {
                if (child != this)
                {
                    action(child);
                }
            }
        }

        public struct MinMaxCurve
        {
            public float constant { get; set; }
            public float constantMin { get; set; }
            public float constantMax { get; set; }

            public MinMaxCurve(float constant)
            {
                this.constant = constant;
                constantMin = constant;
                constantMax = constant;
            }
        }

        public struct MainModule
        {
            private readonly ParticleSystem _system;

            internal MainModule(ParticleSystem system)
            {
                _system = system;
            }

            public float simulationSpeed { get { return _system._simulationSpeed; } set { _system._simulationSpeed = value; } }
            /// <summary>
            /// Setting stores only value.constant, so a two-constant range set here comes back as
            /// one constant. Unity keeps the whole MinMaxCurve.
            /// </summary>
            public MinMaxCurve startLifetime { get { return new MinMaxCurve(_system._startLifetime); } set { _system._startLifetime = value.constant; } }
        }

        public struct EmissionModule
        {
            private readonly ParticleSystem _system;

            internal EmissionModule(ParticleSystem system)
            {
                _system = system;
            }

            public bool enabled { get { return _system._emissionEnabled; } set { _system._emissionEnabled = value; } }
        }
    }
}
