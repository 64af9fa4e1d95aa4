using UnityEngine;

namespace peldador.Skyfish.Controllers {
    /// <summary>
    /// Controller with a stick that aims the fishing rod.
    /// </summary>
    public interface IFishingJoystickOwner {
        Vector2 FishingJoystickOffset { get; }
    }
}
