// Stand-in for Unity's ParticleSystem: it keeps a playing/paused/stopped state and emits nothing;
// it is alive while playing or paused. The withChildren forms reach the systems under it too.
using System;

namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        private bool m_Playing, m_Paused;
        [SerializeField] private bool m_EmissionEnabled = true;

        /// <summary>Forwards to its system, as Unity's module does, so a set on a copy applies.</summary>
        public struct EmissionModule
        {
            private readonly ParticleSystem m_System;
            internal EmissionModule(ParticleSystem system) { m_System = system; }
            public bool enabled { get { return m_System.m_EmissionEnabled; } set { m_System.m_EmissionEnabled = value; } }
        }

        public EmissionModule emission { get { return new EmissionModule(this); } }

        private void Each(bool withChildren, Action<ParticleSystem> action)
        {
            if (!withChildren) { action(this); return; }
            foreach (ParticleSystem system in GetComponentsInChildren<ParticleSystem>(true)) action(system);
        }

        public void Play(bool withChildren = true) { Each(withChildren, s => { s.m_Playing = true; s.m_Paused = false; }); }
        public void Pause(bool withChildren = true) { Each(withChildren, s => { if (s.m_Playing) { s.m_Playing = false; s.m_Paused = true; } }); }
        public void Stop(bool withChildren = true) { Each(withChildren, s => { s.m_Playing = false; s.m_Paused = false; }); }
        public void Clear(bool withChildren = true) { }

        public bool IsAlive(bool withChildren = true)
        {
            bool alive = false;
            Each(withChildren, s => alive |= s.m_Playing || s.m_Paused);
            return alive;
        }

        /// <summary>As in Unity, the system is left paused after a simulate.</summary>
        public void Simulate(float t, bool withChildren = true, bool restart = true)
        {
            Each(withChildren, s => { s.m_Playing = false; s.m_Paused = true; });
        }
    }
}
