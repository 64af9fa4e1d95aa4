using peldador.Skyfish.Particles;
using peldador.Utils;
using UnityEngine;

namespace peldador.Skyfish.Traps
{
    /// <summary>
    /// Pooled fireball shot by the timed fireball turrets; it flies with a meteor trail and puffs
    /// out in smoke where it hits.
    /// </summary>
    [PoolElementDescriptor("Prefabs/FireballTrapProjectile", 10, null)]
    public class FireballTrapProjectile : AbstractProjectile
    {
        public override void PlayHitEffect(Vector3 position)
        {
            var particle = ParticleRetriever.GetParticle(ParticleAlias.TurretShotSmoke);
            particle.transform.position = position;
            particle.Restart();
        }

        protected override TrailAlias GetTrailAlias()
        {
            return TrailAlias.MeteorProjectile;
        }
    }
}
