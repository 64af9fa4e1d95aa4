/*
 * A boss bomb that flies to a chosen point on the XZ plane and explodes, hurting the main
 * character inside a radius. Create only pools and configures the instance, and it stays still
 * until ShootToDestination stores the target and radius and launches it. Each physics step snaps
 * any axis that has passed the target and removes the projectile once both have. Every removal,
 * whether by arrival, collision or leaving the area, runs the explosion in RemoveInternally.
 */
using peldador.Skyfish.AreaManagement;
using peldador.Skyfish.Characters;
using peldador.Skyfish.CameraManagement;
using peldador.Skyfish.Particles;
using peldador.Utils;
using UnityEngine;

namespace peldador.Skyfish.Projectiles {
    [PoolElementDescriptor("Prefabs/Bosses/SkyfishBossExplosiveProjectile", 6)]
    public class SkyfishBossExplosiveProjectile : BaseEnemyProjectile {
        private float mExplosionRadius;
        private Vector3 mDestination;

        // ============================================================================================================

        protected override void FixedUpdateInternally() {
            if (NeedsToTravel) {
                float x = transform.position.x;
                float z = transform.position.z;
                // Mathf.Sign returns 1 for zero, so an axis with no movement counts as moving in
                // the positive direction.
                float xSign = Mathf.Sign(Direction.x);
                float zSign = Mathf.Sign(Direction.z);
                bool xReached = false;
                bool zReached = false;
                
                // An axis counts as reached once the position is at or past the target in its
                // direction of travel. Example: with Direction.x at -0.6 and a target x of 5, a
                // position x of 4.9 is reached and snapped to 5.
                if (xSign >= 0) {
                    if (x >= mDestination.x) {
                        xReached = true;
                    }
                } else if (x <= mDestination.x) {
                    xReached = true;
                }

                if (zSign >= 0) {
                    if (z >= mDestination.z) {
                        zReached = true;
                    }
                } else if (z <= mDestination.z) {
                    zReached = true;
                }

                // A reached axis is pinned to the target so the last step's overshoot is dropped,
                // while the other axis keeps moving.
                transform.position = new Vector3(!xReached ? x : mDestination.x, transform.position.y, !zReached ? z : mDestination.z);

                if (xReached && zReached) {
                    NeedsToTravel = false;
                    Remove();
                }
            }
        }

        protected override void RemoveInternally() {
            MainCharacter hero = MainCharacter.Instance;
            // Y is removed, so height does not affect the range check. Example: with radius 3, an
            // offset of (2, 5, 2) measures about 2.83, and the hero is damaged.
            Vector3 heroDistanceOnXZPlane = (MainCharacter.Instance.Position - transform.position).RemoveY();
            float distance = heroDistanceOnXZPlane.magnitude;

            if (distance <= mExplosionRadius) {
                // The hero is a MainCharacter, so CauseDamage applies the stored damage and raises
                // DamageCaused.
                CauseDamage(hero);
            }

            PlayMediumCameraShake();
            PlayExplosionParticles();

            base.RemoveInternally();
        }

        private void CreateTestSphere() {
            GameObject testSphere = GameObject.CreatePrimitive(PrimitiveType.Sphere);
            testSphere.transform.position = transform.position;
            testSphere.transform.localScale = Vector3.one * mExplosionRadius * 2;

            Destroy(testSphere.GetComponent<Renderer>());
            GameTimeScheduler.Schedule(GameTimeScheduler.ScheduleType.Normal, () => Destroy(testSphere), 1u, 1f);
        }

        public static SkyfishBossExplosiveProjectile Create(Vector3 position, Area area, GameObject creator) {
            SkyfishBossExplosiveProjectile enemySkyfishProjectile = PoolManager.Instance.PopWithoutPoolElement<SkyfishBossExplosiveProjectile>();
            enemySkyfishProjectile.Configure(position, area, creator);

            return enemySkyfishProjectile;
        }

        public void ShootToDestination(float velocity, Vector3 destination, int damage, float explosionRadius) {
            mExplosionRadius = explosionRadius;
            mDestination = destination;

            SoundManager.SkyShotFire();

            // The direction is measured from the position set during Create, so ShootToDestination
            // has to follow Create.
            Vector3 direction = (mDestination - transform.position).NormalizedIgnoringY();
            Shoot(velocity, direction, damage);
        }

        private void PlayMediumCameraShake() {
            GameCamera.Instance.CameraShaker.Shake(7, 15f, 0.4f, 12);
        }

        private void PlayExplosionParticles() {
            SoundManager.SkyShotImpact();

            ParticleSystem particle = ParticleRetriever.GetParticle(ParticleAlias.SkyfishBossProjectileExplosion);
            particle.transform.position = transform.position;
            // Multiplies the particle's current scale by 3 rather than setting a fixed scale.
            particle.transform.localScale *= 3;
            particle.Restart();
        }

    }
}
