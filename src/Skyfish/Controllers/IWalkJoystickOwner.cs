using UnityEngine;

namespace peldador.Skyfish.Controllers {
    /// <summary>
    /// Controller with a stick that walks the main character.
    /// </summary>
    public interface IWalkJoystickOwner {
        Vector2 WalkJoystickOffset { get; }
    }
}
