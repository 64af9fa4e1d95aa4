/*
 * Remote variant of the spike turret: it uses the same SpikeProjectile, speed and shot sound, but
 * is built on AbstractTimedShootingTrap_Remote instead of the timed base.
 */
using peldador.Skyfish.AreaManagement;
using peldador.Utils;


using UnityEngine;

namespace peldador.Skyfish.Traps
{
    public class TimedSpikeTurret_Remote : AbstractTimedShootingTrap_Remote
    {
        /// <summary>
        /// The slider bounds come from MIN_SPIKE_SPEED and MAX_SPIKE_SPEED, 600 and 800, so the
        /// default of 700 stays inside them.
        /// </summary>
        [Range(MIN_SPIKE_SPEED, MAX_SPIKE_SPEED)]
        [SerializeField]
        private float ProjectileSpeed = 700;

        protected override AbstractProjectile GetProjectile(Facing facing, float projectileVelocity, Area currentArea,
            GameObject creatorGameObject)
        {
            var projectile = AbstractProjectile.Create<SpikeProjectile>(facing, projectileVelocity, currentArea,
                creatorGameObject);
            return projectile;
        }

        protected override float GetProjectileSpeed()
        {
            return this.ProjectileSpeed;
        }

        protected override void PlayShot(Vector3 position)
        {
            SoundManager.PlaySpikeTurretShot(position);
        }
    }
}
