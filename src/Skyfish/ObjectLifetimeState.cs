namespace peldador.Skyfish
{
    /// <summary>
    /// Lifetime of an area object. The values are ordered and compared with &lt; and &gt;=, so
    /// the order must stay NotInitializedYet, Slept, Awoken, Activated: a slept object can be woken again.
    /// </summary>
    public enum ObjectLifetimeState
    {
        NotInitializedYet = 0,
        Slept = 1,
        Awoken = 2,
        Activated = 3
    }
}
