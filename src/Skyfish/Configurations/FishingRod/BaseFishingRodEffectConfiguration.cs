/*
 * Empty base type that lets rod effects share one Effects array.
 */
namespace peldador.Skyfish.Configurations.FishingRod {
    public abstract class BaseFishingRodEffectConfiguration {}
}
