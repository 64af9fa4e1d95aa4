/*
 * Fires projectiles from a four-way turret. Fire places a smoke puff and a new projectile at the
 * world-space exit point for the configured facing, and plays the shot sound. It keeps each
 * projectile it created in a list until that projectile raises Removed. Subclasses supply the
 * projectile type, speed and sound through three abstract hooks. Props that hit the turret, other
 * than its own tracked shots, get a stone particle, and for four weapon and projectile layers they
 * also get a stone sound.
 */
using peldador.Skyfish.AreaManagement;
using peldador.Skyfish.Particles;
using peldador.Utils;

using System.Collections.Generic;

using UnityEngine;

namespace peldador.Skyfish.Traps
{
    public abstract class SpikeTurret : MonoBehaviourWithLifetime
    {
        public const float MIN_SPIKE_SPEED = 600.0f;
        public const float MAX_SPIKE_SPEED = 800.0f;

        public const float MIN_FIREBALL_SPEED = 100.0f;
        public const float MAX_FIREBALL_SPEED = 300.0f;

        /// <summary>
        /// Exit offsets are in the turret's local space; Fire turns them into world positions with
        /// TransformPoint, so they follow the turret's position, rotation and scale.
        /// </summary>
        private static readonly Dictionary<Facing, Vector3> PROJECTILE_EXITS = new Dictionary<Facing, Vector3>()
        {
            { Facing.North, new Vector3(0, 58.7f, 60) },
            { Facing.South, new Vector3(0, 58.7f, 0) },
            { Facing.West, new Vector3(-31, 58.7f, 20) },
            { Facing.East, new Vector3(31, 58.7f, 20) },
        };

        /// <summary>
        /// Angles are measured from +X toward +Z, so North is PI/2 and East is 0.
        /// </summary>
        private static readonly Dictionary<Facing, float> ANGLES_IN_RADIANS = new Dictionary<Facing, float>()
        {
            { Facing.North, Mathf.PI / 2 },
            { Facing.South, 3 * Mathf.PI / 2 },
            { Facing.West, Mathf.PI },
            { Facing.East, 0 },
        };

        [SerializeField]
        private Facing _facing;

        [SerializeField]
        private Sprite _northSprite;

        [SerializeField]
        private Sprite _southSprite;

        [SerializeField]
        private Sprite _westSprite;

        private List<AbstractProjectile> mCreatedProjectiles = new List<AbstractProjectile>();

        protected abstract void PlayShot(Vector3 position);
        protected abstract float GetProjectileSpeed();
        protected abstract AbstractProjectile GetProjectile(Facing facing, float projectileVelocity, Area currentArea,
            GameObject creatorGameObject);

        protected void Fire()
        {
            var projectileExit = transform.TransformPoint(PROJECTILE_EXITS[_facing]);

            var particle = ParticleRetriever.GetParticle(ParticleAlias.TurretShotSmoke);
            particle.transform.position = projectileExit;
            // The smoke's yaw is 90 minus the facing angle in degrees: North gives 90 - 90 = 0,
            // East 90, West -90 and South 90 - 270 = -180. The X and Z rotations are kept.
            particle.transform.localEulerAngles = new Vector3(particle.transform.localEulerAngles.x,
                90.0f - ANGLES_IN_RADIANS[this._facing] * Mathf.Rad2Deg, particle.transform.localEulerAngles.z);
            particle.Restart();

            var projectile = this.GetProjectile(this._facing, this.GetProjectileSpeed(),
                AreaManager.Instance.CurrentArea, this.gameObject);

            // Tracking starts together with the subscription, so the list and the handlers stay in
            // step; OnSpikeProjectileRemoved undoes both.
            this.mCreatedProjectiles.Add(projectile);
            projectile.Removed += this.OnSpikeProjectileRemoved;

            projectile.transform.position = projectileExit;
            // The sound is placed at the turret's own position, not at the exit.
            this.PlayShot(this.transform.position);
        }

        private void OnSpikeProjectileRemoved(AbstractProjectile projectile)
        {
            // Unsubscribing lets a pooled projectile be reused later without calling back into
            // this turret.
            projectile.Removed -= this.OnSpikeProjectileRemoved;
            this.mCreatedProjectiles.Remove(projectile);
        }

        private void OnCollisionEnter(Collision collision)
        {
            var projectile = collision.gameObject.GetComponent<AbstractProjectile>();
            var collidedWithProp = collision.gameObject.GetComponent<PropParticleEmitter>() != null;
            // Only colliders that carry a PropParticleEmitter produce an effect; anything else is
            // ignored here.
            if (collidedWithProp)
            {
                // Projectiles this turret fired and still tracks are skipped, so its own shots
                // don't spark on it.
                if (projectile == null || !this.mCreatedProjectiles.Contains(projectile))
                {
                    // First() is an extension from peldador.Utils or LINQ-like helpers; a
                    // collision carries at least one contact point.
                    var contactPoint = collision.contacts.First();
                    PropParticleEffectMaker.Emit(PropEffectType.Stone, contactPoint.point, contactPoint.normal);
                    var layer = collision.collider.gameObject.layer;
                    if (layer == Constants.LayerNumbers.ALLIED_WEAPON || layer == Constants.LayerNumbers.ALLIED_WEAPON_SCENE || layer == Constants.LayerNumbers.TRAP_PROJECTILE || layer == Constants.LayerNumbers.PROJECTILE_SCENE)
                        SoundManager.PlayStoneHit(transform.position);
                }
            }
        }
    }
}
