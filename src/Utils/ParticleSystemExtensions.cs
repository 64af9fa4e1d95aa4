/*
 * Helpers to toggle emission and to replay a particle system from its beginning.
 */
using UnityEngine;

namespace peldador.Utils
{
    public static class ParticleSystemExtensions
    {
        public static void SetEmissionEnabled(this ParticleSystem particleSystem, bool enabled)
        {
            // The module is a struct that refers to the system, so setting enabled on this local
            // copy still applies to the system.
            ParticleSystem.EmissionModule emission = particleSystem.emission;
            emission.enabled = enabled;
        }

        public static void Restart(this ParticleSystem particleSystem)
        {
            particleSystem.Clear();
            // Simulating zero seconds with children included and restart set rewinds the system,
            // and Play then runs it again.
            particleSystem.Simulate(0.0f, true, true);
            particleSystem.Play();
        }
    }
}
