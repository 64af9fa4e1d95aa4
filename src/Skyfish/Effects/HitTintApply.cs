using peldador.Skyfish.Effects.ShaderEffects;
using UnityEngine;

namespace peldador.Skyfish.Effects
{
    /// <summary>
    /// Applies a SpriteRenderer's Solid Color based on hit color
    /// </summary>
    [DisallowMultipleComponent]
    public class HitTintApply : BaseShaderChanger
    {
        #region Overrides Methods

        /// <summary>
        /// The hit tint is always white.
        /// </summary>
        public override ShaderEffect CreateShaderEffect()
        {
            return new HitTintApplyEffect(Color.white);
        }
        
        #endregion
    }
}
