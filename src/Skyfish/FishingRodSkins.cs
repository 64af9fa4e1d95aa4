namespace peldador.Skyfish
{
    /// <summary>
    /// Fishing rods, saved as an int. The starting rod has three names of the same value: Normal
    /// (what SaveManager selects when nothing is saved), Common (its key in the character's fishing
    /// rod configurations) and Default (the "no rod" of a chest, value 0).
    /// </summary>
    public enum FishingRodSkins
    {
        Common = 0,
        Ice = 1,
        Poison = 2,
        Electric = 3,
        Normal = Common,
        Default = Common
    }
}
