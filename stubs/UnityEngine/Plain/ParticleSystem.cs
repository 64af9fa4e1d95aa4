// Stand-in for Unity's ParticleSystem: it keeps a playing/paused/stopped state and its playback time and
// emits nothing; it is alive while playing or paused, a non-looping one only until its duration and its
// particles' lifetime have passed. The withChildren forms reach the systems under it too.
using System;

namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        private bool m_Playing, m_Paused;
        /// <summary>The playback time: kept while paused; while playing, counted from m_StartTime.</summary>
        private float m_Time, m_StartTime;
        [SerializeField] private bool m_EmissionEnabled = true;
        /// <summary>As a new system in Unity: looping, 5 s long, its particles living 5 s.</summary>
        [SerializeField] private bool m_Looping = true;
        [SerializeField] private float m_Duration = 5f, m_StartLifetime = 5f;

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

        private float PlaybackTime => m_Playing ? Time.time - m_StartTime : m_Paused ? m_Time : 0f;

        /// <summary>A stopped system starts from the beginning, a paused one goes on; a playing one is left as it is.</summary>
        public void Play(bool withChildren = true) { Each(withChildren, s => { if (!s.m_Playing) s.m_StartTime = Time.time - s.PlaybackTime; s.m_Playing = true; s.m_Paused = false; }); }
        public void Pause(bool withChildren = true) { Each(withChildren, s => { if (s.m_Playing) { s.m_Time = s.PlaybackTime; s.m_Playing = false; s.m_Paused = true; } }); }
        public void Stop(bool withChildren = true) { Each(withChildren, s => { s.m_Playing = false; s.m_Paused = false; }); }
        public void Clear(bool withChildren = true) { }

        public bool isPlaying => m_Playing && (m_Looping || PlaybackTime < m_Duration + m_StartLifetime);

        public bool IsAlive(bool withChildren = true)
        {
            bool alive = false;
            Each(withChildren, s => alive |= (s.m_Playing || s.m_Paused) && (s.m_Looping || s.PlaybackTime < s.m_Duration + s.m_StartLifetime));
            return alive;
        }

        /// <summary>As in Unity, the system is left paused after a simulate, t seconds on from the start (restart) or from where it was.</summary>
        public void Simulate(float t, bool withChildren = true, bool restart = true)
        {
            Each(withChildren, s => { s.m_Time = (restart ? 0f : s.PlaybackTime) + t; s.m_Playing = false; s.m_Paused = true; });
        }
    }
}
