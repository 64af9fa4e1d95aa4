/*
 * Shockwave rod effect setting, holding only a slash distance.
 */
namespace peldador.Skyfish.Configurations.FishingRod {
    public class ShockwaveEffectConfiguration: BaseFishingRodEffectConfiguration {
        public float SlashDistance { get; set; }
    }
}
