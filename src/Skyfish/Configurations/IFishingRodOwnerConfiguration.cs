namespace peldador.Skyfish.Configurations {
    /// <summary>
    /// Configuration of a character that carries a fishing rod.
    /// </summary>
    public interface IFishingRodOwnerConfiguration {
        FishingRodConfiguration FishingRodConfiguration { get; }
    }
}
