/*
 * Builds a boss spike shot that carries a pooled trail and turns its visual toward its flight.
 * Create takes an instance from the pool, configures it and launches it with damage. The base
 * damage overload reaches the Shoot override here, which starts the motion, attaches the trail and
 * rotates the visual. On removal the trail is cleared and released before the base releases the
 * projectile itself.
 */
using peldador.Skyfish.AreaManagement;
using peldador.Skyfish.Particles;
using peldador.Utils;
using UnityEngine;

namespace peldador.Skyfish.Projectiles {
    [PoolElementDescriptor("Prefabs/Bosses/BlowfishBossProjectile", 3)]
    public class BlowfishBossProjectile : BaseEnemyProjectile {
        [SerializeField]
        private Transform _rotatableEmpty;

        [SerializeField]
        private Transform _rotatableEmpty2;

        private TrailPayload mTrailPayload;

        // ============================================================================================================

        public static BlowfishBossProjectile Create(Vector3 position, float velocity, int damage, Vector3 direction, Area area, GameObject creator) {
            BlowfishBossProjectile bossBlowfishProjectile = PoolManager.Instance.PopWithoutPoolElement<BlowfishBossProjectile>();
            bossBlowfishProjectile.Configure(position, area, creator);
            bossBlowfishProjectile.Shoot(velocity, direction, damage);

            return bossBlowfishProjectile;
        }

        protected override void Shoot(float velocity, Vector3 direction) {
            base.Shoot(velocity, direction);

            mTrailPayload = ParticleRetriever.GetTrailPayload(TrailAlias.BlowfishBossSpikeTrail);
            // The trail follows the second empty, not the one rotated below.
            mTrailPayload.TrailRenderer.PlayInChildren(_rotatableEmpty2);

            float angle = new Vector2(direction.x, direction.z).GetAngle();
            // Only the Z rotation changes: the XZ heading, in radians and passed through
            // CompensateOrtographicAngle, is turned into degrees and offset by -90.
            _rotatableEmpty.localEulerAngles = new Vector3(_rotatableEmpty.localEulerAngles.x, _rotatableEmpty.localEulerAngles.y, -90f + angle.CompensateOrtographicAngle() * Mathf.Rad2Deg);
        }

        protected override void RemoveInternally() {
            // Clearing first means the pooled trail brings no old segments to its next use.
            mTrailPayload.TrailRenderer.Clear();
            mTrailPayload.PoolElement.OnPoolElementActionFinished();
            base.RemoveInternally();
        }

    }
}
