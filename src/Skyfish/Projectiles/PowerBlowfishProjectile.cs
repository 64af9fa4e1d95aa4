/*
 * Builds an enemy spike shot with a pooled trail and a visual turned toward its flight. Create
 * takes an instance from the pool, configures it and fires it with damage. That call reaches this
 * Shoot override through the base damage overload. Removal clears and releases the trail, then
 * lets the base release the projectile.
 */
using peldador.Skyfish.AreaManagement;
using peldador.Skyfish.Particles;
using peldador.Utils;
using UnityEngine;

namespace peldador.Skyfish.Projectiles {
    [PoolElementDescriptor("Prefabs/Enemies/SpikerPufferfishProjectile", 4)]
    public class PowerBlowfishProjectile : BaseEnemyProjectile {
        [SerializeField]
        private Transform _rotatableEmpty;

        private TrailPayload mTrailPayload;

        // ============================================================================================================

        public static PowerBlowfishProjectile Create(Vector3 position, float velocity, int damage, Vector3 direction, Area area, GameObject creator) {
            PowerBlowfishProjectile bossBlowfishProjectile = PoolManager.Instance.PopWithoutPoolElement<PowerBlowfishProjectile>();
            bossBlowfishProjectile.Configure(position, area, creator);
            bossBlowfishProjectile.Shoot(velocity, direction, damage);

            return bossBlowfishProjectile;
        }

        protected override void Shoot(float velocity, Vector3 direction) {
            base.Shoot(velocity, direction);

            mTrailPayload = ParticleRetriever.GetTrailPayload(TrailAlias.PowerBlowfishSpikeTrail);
            // Played inside the same empty that is rotated below, so the trail turns with the
            // visual.
            mTrailPayload.TrailRenderer.PlayInChildren(_rotatableEmpty);

            float angle = new Vector2(direction.x, direction.z).GetAngle();
            // The raw XZ heading in degrees minus 90 sets the Z rotation, with no orthographic
            // compensation.
            _rotatableEmpty.localEulerAngles = new Vector3(_rotatableEmpty.localEulerAngles.x, _rotatableEmpty.localEulerAngles.y, -90f + angle * Mathf.Rad2Deg);
        }

        protected override void RemoveInternally() {
            // The trail goes back before the base hands back the projectile itself.
            mTrailPayload.TrailRenderer.Clear();
            mTrailPayload.PoolElement.OnPoolElementActionFinished();
            base.RemoveInternally();
        }

    }
}
