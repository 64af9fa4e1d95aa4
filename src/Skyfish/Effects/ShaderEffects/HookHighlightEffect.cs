/*
 * Effect that loads a highlight material from Resources and writes fixed brightness and contrast
 * floats to each renderer's material. It is prioritary, so it takes over from whatever effect is
 * showing.
 */
using UnityEngine;

namespace peldador.Skyfish.Effects.ShaderEffects
{
    /// <summary>
    /// Highlight the sprite by setting the brightness value to be higher than 
    /// the default level and the contrast to its maximum value
    /// </summary>
    public class HookHighlightEffect : ShaderEffect
    {
        #region Static Declarations

        private const string MATERIAL_PATH = "Materials/Sprites-Default-Highlight";

        private const string BRIGHTNESS_PARAMETER_VALUE = "_Brightness";

        private const string CONTRAST_PARAMETER_VALUE = "_Contrast";

        /// <summary>
        /// These values are written every time the effect is applied. The property names above must
        /// exist in the highlight material's shader, because Unity silently ignores SetFloat on a
        /// missing property.
        /// </summary>
        private const float BRIGHTNESS_VALUE = 0.38f;

        private const float CONTRAST_VALUE = 1.5f;

        /// <summary>
        /// Static cache shared by all instances and filled lazily by the Material getter.
        /// </summary>
        private static Material _sMaterial;

        #endregion

        #region Properties

        public static Material Material
        {
            get
            {
                if (_sMaterial == null)
                {
                    _sMaterial = Resources.Load<Material>(MATERIAL_PATH);
                }

                return _sMaterial;
            }
        }

        public override bool IsPrioritary { get { return true; } }

        public override Material MaterialToApply { get { return Material; } }

        #endregion

        #region Methods

        public override void ApplyParametersToMaterial(SpriteRenderer spriteRenderer, Material material)
        {
            material.SetFloat(BRIGHTNESS_PARAMETER_VALUE, BRIGHTNESS_VALUE);
            material.SetFloat(CONTRAST_PARAMETER_VALUE, CONTRAST_VALUE);
        }

        #endregion
    }
}
