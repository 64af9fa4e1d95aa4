namespace peldador.Skyfish
{
    /// <summary>
    /// Lifetime of an area object. The values are ordered and compared with &lt; and &gt;=, so
    /// the order must stay NotInitializedYet, Awoken, Activated, Slept.
    /// </summary>
    public enum ObjectLifetimeState
    {
        NotInitializedYet = 0,
        Awoken = 1,
        Activated = 2,
        Slept = 3
    }
}
