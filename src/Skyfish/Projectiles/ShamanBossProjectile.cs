/*
 * A boss shot that restarts its idle animation on each use and spawns a hit particle where it
 * strikes a character. Awake hooks OnDamageCaused once per instance, so the handler stays attached
 * across pool reuses. Configure replays the animation from the start every time the projectile is
 * placed. Damage itself comes from the base class; this class only reacts after a hit lands.
 */
using peldador.Skyfish.AreaManagement;
using peldador.Skyfish.Particles;
using peldador.Utils;
using UnityEngine;

namespace peldador.Skyfish.Projectiles {
    [PoolElementDescriptor("Prefabs/Bosses/ShamanBossProjectile", 9)]
    public class ShamanBossProjectile : BaseEnemyProjectile {
        private const string IDLE_ANIMATION_NAME = "Idle";

        private Animator mAnimator;

        // ============================================================================================================

        protected override void Awake() {
            base.Awake();

            DamageCaused += OnDamageCaused;
            mAnimator = GetComponent<Animator>();
        }

        // ============================================================================================================

        protected override void Configure(Vector3 position, Area area, GameObject creator) {
            base.Configure(position, area, creator);
            // Layer 0 at normalized time 0, so a recycled projectile does not resume the clip
            // where it stopped.
            mAnimator.Play(IDLE_ANIMATION_NAME, 0, 0);
        }

        // ============================================================================================================

        private void OnDamageCaused(BaseEnemyProjectile baseEnemyProjectile, Characters.Character character) {
            // The particle goes to the contact point between the character's scene collider and
            // this projectile's SceneCollider, not to the projectile's centre.
            Vector3 hitPosition = character.SceneColliderContainer.Collider.GetCollisionPoint(SceneCollider);
            ParticleSystem particle = ParticleRetriever.GetParticle(ParticleAlias.ShamanBossProjectileHit);
            particle.transform.position = hitPosition;

            // Replays the retrieved particle from its beginning at the new position.
            particle.Restart();
        }

        // ============================================================================================================

        public static ShamanBossProjectile Create(Vector3 position, float velocity, int damage, Vector3 direction, Area area, GameObject creator) {
            ShamanBossProjectile shamanBossProjectile = PoolManager.Instance.PopWithoutPoolElement<ShamanBossProjectile>();
            shamanBossProjectile.Configure(position, area, creator);
            shamanBossProjectile.Shoot(velocity, direction, damage);

            return shamanBossProjectile;
        }

    }
}
