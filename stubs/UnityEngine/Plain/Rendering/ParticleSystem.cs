// Stand-in for UnityEngine.ParticleSystem: keeps playing state and simulation time (no particles are made).
namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        float duration = 5f;
        bool playing;

        public struct MainModule
        {
            readonly ParticleSystem system;

            internal MainModule(ParticleSystem system)
            {
                this.system = system;
            }

            public float duration
            {
                get { return system.duration; }
            }
        }

        public MainModule main
        {
            get { return new MainModule(this); }
        }

        public float time { get; set; }

        public void Play()
        {
            playing = true;
        }

        public void Stop()
        {
            playing = false;
        }

        public void Clear() { }

        /// <summary>
        /// Only time changes here; Unity also simulates the particles, and the children too when
        /// withChildren is set.
        /// </summary>
        public void Simulate(float t, bool withChildren, bool restart)
        {
            time = restart ? t : time + t;
            playing = false;
        }
    }
}
