using UnityEngine;

namespace peldador.Skyfish.VelocityProviders
{
    /// <summary>
    /// Drives a move toward a destination; Update is called every fixed step with its length.
    /// </summary>
    public interface IMoveToProvider
    {
        void Update(float time);

        Vector3 DestinationPosition { get; }
    }
}
