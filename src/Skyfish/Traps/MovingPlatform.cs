using UnityEngine;
using static peldador.Skyfish.Objects.Switch;

namespace peldador.Skyfish.Traps
{
    /// <summary>
    /// A platform that carries what stands on it (a hero on an anchor, for one) along the path of
    /// legs that AbstractMovingElement walks, once its switch activates it.
    /// </summary>
    public class MovingPlatform : AbstractMovingElement
    {
        protected override eSwitchActivationTargets GetSwitchActivationTarget()
        {
            return eSwitchActivationTargets.MovingPlatform;
        }

        // SoundManager has no platform sound: the platform moves silently.
        protected override void PlayMovingSound(int id, Vector3 position) { }

        protected override void StopMovingSound(int id, Vector3 position) { }

        protected override void UpdateMovingSound(int id, Vector3 position) { }
    }
}
