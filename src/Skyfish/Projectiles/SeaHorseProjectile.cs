/*
 * A plain enemy shot whose Create pulls an instance from the pool, configures its position, area
 * and creator, and fires it with damage. Everything else comes from the base classes.
 */
using peldador.Skyfish.AreaManagement;
using peldador.Utils;
using UnityEngine;

namespace peldador.Skyfish.Projectiles {
    [PoolElementDescriptor("Prefabs/Enemies/SeaHorseProjectile", 8)]
    public class SeaHorseProjectile : BaseEnemyProjectile {
        public static SeaHorseProjectile Create(Vector3 position, float velocity, int damage, Vector3 direction, Area area, GameObject creator) {
            SeaHorseProjectile seaHorseProjectile = PoolManager.Instance.PopWithoutPoolElement<SeaHorseProjectile>();
            seaHorseProjectile.Configure(position, area, creator);
            seaHorseProjectile.Shoot(velocity, direction, damage);

            return seaHorseProjectile;
        }

    }
}
