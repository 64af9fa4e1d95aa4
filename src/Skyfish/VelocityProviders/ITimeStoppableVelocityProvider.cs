namespace peldador.Skyfish.VelocityProviders
{
    /// <summary>
    /// Provider whose move lasts a fixed time, after which the mover stops.
    /// </summary>
    public interface ITimeStoppableVelocityProvider
    {
        float Time { get; }
    }
}
