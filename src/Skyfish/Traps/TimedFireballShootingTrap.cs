/*
 * Timed trap that shoots fireball projectiles at an inspector-set speed and plays the fireball
 * turret sound. It fills in projectile, speed and sound hooks whose signatures match SpikeTurret's
 * abstract members.
 */
using peldador.Skyfish.AreaManagement;
using peldador.Utils;


using UnityEngine;

namespace peldador.Skyfish.Traps
{
    public class TimedFireballShootingTrap : AbstractTimedShootingTrap
    {
        /// <summary>
        /// The slider is limited to 100–300, and the default of 200 lies inside it.
        /// </summary>
        [Range(MIN_FIREBALL_SPEED, MAX_FIREBALL_SPEED)]
        [SerializeField]
        private float ProjectileSpeed = 200;

        protected override AbstractProjectile GetProjectile(Facing facing, float projectileVelocity, Area currentArea,
            GameObject creatorGameObject)
        {
            var projectile = AbstractProjectile.Create<FireballTrapProjectile>(facing, projectileVelocity, currentArea,
                creatorGameObject);
            return projectile;
        }

        protected override float GetProjectileSpeed()
        {
            return this.ProjectileSpeed;
        }

        protected override void PlayShot(Vector3 position)
        {
            SoundManager.PlayFireballTurretShot(position);
        }
    }
}
