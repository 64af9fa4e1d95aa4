/*
 * Enemy settings extended with flee speed and distance, plus poison duration and radius.
 */
namespace peldador.Skyfish.Configurations {
    public class JellyfishConfiguration: EnemyConfiguration {
        public float FleeSpeedMovement { get; set; }

        public float FleeDistance { get; set; }

        public float PoisonDuration { get; set; }

        public float PoisonRadius { get; set; }
    }
}
