/*
 * Pooled spike projectile that only customises the base projectile's hit sound and the trail it
 * shows; movement and pooling come from AbstractProjectile and the pool attribute.
 */
using peldador.Skyfish.Particles;
using peldador.Utils;

namespace peldador.Skyfish.Traps
{
    [PoolElementDescriptor("Prefabs/SpikeProjectile", 20, null)]
    public class SpikeProjectile : AbstractProjectile
    {
        public override void PlayHitEffect(UnityEngine.Vector3 position)
        {
            SoundManager.PlaySpikeShotHit(position);
        }

        protected override TrailAlias GetTrailAlias()
        {
            return TrailAlias.SpikeTrail;
        }
    }
}
