using UnityEngine;

namespace peldador.Skyfish.Effects.ShaderEffects
{
    /// <summary>
    /// Tints a sprite by forcing one colour channel to full, keeping the sprite's other channels:
    /// the green or blue cast of a poisoned character. It waits behind priority effects such as
    /// the hit tint.
    /// </summary>
    public class SingleChannelTintApplyEffect : ShaderEffect
    {
        #region Declarations

        private SingleChannelForceComponent mComponent;

        #endregion

        #region Constructors

        public SingleChannelTintApplyEffect(SingleChannelForceComponent component)
        {
            mComponent = component;
        }

        #endregion

        #region Properties

        public override bool IsPrioritary { get { return false; } }

        /// <summary>
        /// The same tintable sprite material as the hit tint.
        /// </summary>
        public override Material MaterialToApply { get { return HitTintApplyEffect.Material; } }

        #endregion

        #region Methods

        public override void ApplyParametersToMaterial(SpriteRenderer spriteRenderer, Material material)
        {
            Color color = spriteRenderer.color;

            switch (mComponent)
            {
                case SingleChannelForceComponent.R:
                    color.r = 1f;
                    break;
                case SingleChannelForceComponent.G:
                    color.g = 1f;
                    break;
                case SingleChannelForceComponent.B:
                    color.b = 1f;
                    break;
            }

            material.color = color;
        }

        #endregion
    }
}
