// Stand-in for UnityEngine.ParticleSystem: keeps its main-module settings; no particles are
// simulated.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        // A value that can be set from a plain number.
        public struct MinMaxCurve
        {
            public float constant;

            public MinMaxCurve(float constant)
            {
                this.constant = constant;
            }

            public static implicit operator MinMaxCurve(float constant)
            {
                return new MinMaxCurve(constant);
            }
        }

        // A view onto the system's settings: a copy of it still changes the system.
        public struct MainModule
        {
            private readonly ParticleSystem _system;

            internal MainModule(ParticleSystem system)
            {
                _system = system;
            }

            public bool playOnAwake
            {
                get { return _system._playOnAwake; }
                set { _system._playOnAwake = value; }
            }

            public bool loop
            {
                get { return _system._loop; }
                set { _system._loop = value; }
            }

            public MinMaxCurve startDelay
            {
                get { return _system._startDelay; }
                set { _system._startDelay = value; }
            }
        }

        private bool _playOnAwake = true;
        private bool _loop = true;
        private MinMaxCurve _startDelay;

        public MainModule main
        {
            get { return new MainModule(this); }
        }

        public void Play()
        {
        }
    }
}
