using UnityEngine;
using peldador.Utils.LayerSystem;
using peldador.Utils;

namespace peldador.tk2d.TouchEffects
{
    /// <summary>
    /// Effect that applies custom colors to tk2d sprite and textmesh
    /// Apply this to the GameObject that contains the ITouchable component, not in their children
    /// </summary>
    [RequireComponent(typeof(ITouchable))]
    public class tk2dCustomColorEffect : tk2dAbstractColorEffect
    {
        public Color TextColor;
        public Color SpriteColor;

        /// <summary>
        /// The original colour is ignored, so the same fixed inspector colour is used whatever the
        /// starting tint.
        /// </summary>
        protected override Color GetFinalSpriteColor(Color initialColor)
        {
            return SpriteColor;
        }

        protected override Color GetFinalTextColor(Color initialColor)
        {
            return TextColor;
        }
    }
}
