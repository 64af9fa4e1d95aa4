/*
 * Enemy settings extended with its own shot velocity value.
 */
namespace peldador.Skyfish.Configurations {
    public class SeaHorseConfiguration: EnemyConfiguration {
        public float ShotVelocity { get; set; }
    }
}
