/*
 * Stun effect setting for a fishing rod, holding only its duration.
 */
namespace peldador.Skyfish.Configurations.FishingRod {
    public class StunEffectConfiguration: BaseFishingRodEffectConfiguration {
        public float Duration { get; set; }
    }
}
