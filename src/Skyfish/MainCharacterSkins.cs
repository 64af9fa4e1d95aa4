namespace peldador.Skyfish
{
    /// <summary>
    /// Outfits, saved as an int. Default is the same value as Normal: the starting outfit (what
    /// SaveManager selects when nothing is saved), the "no outfit" of a chest (value 0) and the key
    /// of the empty stat changer in ItemsConfigurations.
    /// </summary>
    public enum MainCharacterSkins
    {
        Normal = 0,
        Armor = 1,
        Disguise = 2,
        Speed = 3,
        Default = Normal
    }
}
