/*
 * Pulls a pooled combat-hit particle from ParticleRetriever, moves it to the given world position
 * and restarts it so it plays from the beginning.
 */
using UnityEngine;
using peldador.Utils;
using peldador.Skyfish.Particles;

namespace peldador.Skyfish.Particles
{
    public static class CombatHitMaker 
    {
        public static void Create(Vector3 position)
        {
            var particle = ParticleRetriever.GetParticle(ParticleAlias.CombatHit);
            particle.transform.position = position;
            particle.Restart();
        }
    }
}
