namespace peldador.Skyfish
{
    /// <summary>
    /// Lifetime of an area object. The values are ordered and compared with &lt; and &gt;=: a slept
    /// object is below every other state, so it awakes and activates again when its area does.
    /// </summary>
    public enum ObjectLifetimeState
    {
        Slept = -1,
        NotInitializedYet = 0,
        Awoken = 1,
        Activated = 2
    }
}
