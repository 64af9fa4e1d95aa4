namespace peldador.Skyfish.VelocityProviders
{
    /// <summary>
    /// Provider that sets the speed of the move; the mover heads for the destination at it.
    /// </summary>
    public interface IVelocityProvider
    {
        float AbsoluteVelocity { get; }
    }
}
