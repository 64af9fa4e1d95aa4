/*
 * Shader changer whose effect is the hook highlight, so its Apply and Restore turn that highlight
 * on and off.
 */
using peldador.Skyfish.Effects.ShaderEffects;

namespace peldador.Skyfish.Effects
{
    public class HookHighlighter : BaseShaderChanger
    {
        #region Overrides Methods

        public override ShaderEffect CreateShaderEffect()
        {
            return new HookHighlightEffect();
        }
        
        #endregion
    }
}
