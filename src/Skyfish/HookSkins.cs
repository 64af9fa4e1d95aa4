namespace peldador.Skyfish
{
    /// <summary>
    /// Hooks, saved as an int. Default is the same value as Normal: the starting hook, the "no
    /// hook" of a chest (value 0) and the key of the empty stat changer in ItemsConfigurations.
    /// </summary>
    public enum HookSkins
    {
        Normal = 0,
        Area = 1,
        Range = 2,
        Speed = 3,
        Default = Normal
    }
}
