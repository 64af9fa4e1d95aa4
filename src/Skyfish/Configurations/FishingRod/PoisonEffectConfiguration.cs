/*
 * Poison effect setting for a fishing rod, holding only its duration.
 */
namespace peldador.Skyfish.Configurations.FishingRod {
    public class PoisonEffectConfiguration: BaseFishingRodEffectConfiguration {
        public float Duration { get; set; }
    }
}
