/*
 * Knockback distance, travel time and stun time for a character.
 */
namespace peldador.Skyfish.Configurations {
    public class KnockbackConfiguration {
        public float Distance { get; set; }

        public float TimeToTravel { get; set; }

        public float StunningTime { get; set; }
    }
}
