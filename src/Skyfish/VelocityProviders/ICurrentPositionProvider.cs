using UnityEngine;

namespace peldador.Skyfish.VelocityProviders
{
    /// <summary>
    /// Provider that sets the mover's position directly at every step.
    /// </summary>
    public interface ICurrentPositionProvider
    {
        Vector3 CurrentPosition { get; }
    }
}
