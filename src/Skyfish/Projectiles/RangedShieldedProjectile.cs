/*
 * A plain enemy shot with no behaviour of its own. Create takes an instance from the pool, places
 * it in its area with its creator and fires it with damage. Movement, hits on the main character
 * and pooling are left to the base classes.
 */
using peldador.Skyfish.AreaManagement;
using peldador.Utils;
using UnityEngine;

namespace peldador.Skyfish.Projectiles {
    [PoolElementDescriptor("Prefabs/Enemies/RangedShieldedProjectile", 16)]
    public class RangedShieldedProjectile : BaseEnemyProjectile {
        public static RangedShieldedProjectile Create(Vector3 position, float velocity, int damage, Vector3 direction, Area area, GameObject creator) {
            RangedShieldedProjectile rangedShieldedProjectile = PoolManager.Instance.PopWithoutPoolElement<RangedShieldedProjectile>();
            rangedShieldedProjectile.Configure(position, area, creator);
            rangedShieldedProjectile.Shoot(velocity, direction, damage);

            return rangedShieldedProjectile;
        }

    }
}
