using UnityEngine;

namespace peldador.Utils.LayerSystem
{
    /// <summary>
    /// Feedback that a touchable shows while it is pressed. The touchable finds every effect among
    /// its children and calls them before its own subscribers.
    /// </summary>
    public abstract class ITouchableEffects : MonoBehaviour
    {
        public abstract void OnTouchBegan();

        public abstract void OnTouchEnded();

        /// <summary>
        /// Whether the effect also reacts when the mouse passes over the touchable.
        /// </summary>
        public virtual bool GetMouseOverSensitive()
        {
            return false;
        }
    }
}
