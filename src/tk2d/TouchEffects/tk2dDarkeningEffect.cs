using UnityEngine;
using peldador.Utils.LayerSystem;
using peldador.Utils;

namespace peldador.tk2d.TouchEffects
{
    /// <summary>
    /// Effect that darkens tk2d sprite and textmesh
    /// Apply this to the GameObject that contains the ITouchable component, not in their children
    /// </summary>
    [RequireComponent(typeof(ITouchable))]
    public class tk2dDarkeningEffect : tk2dAbstractColorEffect
    {
        /// <summary>
        /// This amount is taken from each RGB channel. The result has alpha 1, so any transparency
        /// is replaced with full opacity while pressed.
        /// </summary>
        const float DARKENING = 0.39215687f;

        protected override Color GetFinalSpriteColor(Color initialColor)
        {
            return new Color(initialColor.r - DARKENING, initialColor.g - DARKENING, initialColor.b - DARKENING);
        }

        protected override Color GetFinalTextColor(Color initialColor)
        {
            return new Color(initialColor.r - DARKENING, initialColor.g - DARKENING, initialColor.b - DARKENING);
        }
    }
}
