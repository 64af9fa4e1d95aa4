/*
 * Pufferfish settings extended with spike velocity and spike damage.
 */
namespace peldador.Skyfish.Configurations {
    public class SpikerPufferfishEnemyConfiguration: PufferfishEnemyConfiguration {
        public float SpikeVelocity { get; set; }

        public int SpikeDamage { get; set; }
    }
}
