namespace peldador.Skyfish.Weapons
{
    /// <summary>
    /// How the hook comes back to the rod once it has reached its target.
    /// </summary>
    public enum HookReturnType
    {
        Default,
        Empty,
        Travelling,
        GotSomething,
        Pulling
    }
}
