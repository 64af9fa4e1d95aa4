/*
 * Enemy settings extended with a shot velocity for ranged enemies.
 */
namespace peldador.Skyfish.Configurations {
    public class RangedEnemyConfiguration: EnemyConfiguration {
        public float ShotVelocity { get; set; }
    }
}
