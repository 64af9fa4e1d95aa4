/*
 * Effect that swaps sprites to a material loaded from Resources and tints it with the color given
 * at construction. It is prioritary, so it takes over from whatever effect is showing.
 */
using UnityEngine;

namespace peldador.Skyfish.Effects.ShaderEffects
{
    public class HitTintApplyEffect : ShaderEffect
    {
        #region Static Declarations

        private const string MATERIAL_PATH = "Materials/Sprites-Default-Optional";

        private const string IS_SOLID_PARAMETER = "_IsSolid";

        private Color mColorToApply;

        /// <summary>
        /// Shared by all instances. The Material getter loads it on first access and loads it again
        /// if it becomes null.
        /// </summary>
        private static Material _sMaterial;

        #endregion

        #region Constructors

        public HitTintApplyEffect(Color colorToApply)
        {
            mColorToApply = colorToApply;
        }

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
            // Sets only the material's main color. The spriteRenderer argument is not read.
            material.color = mColorToApply;
        }

        #endregion
    }
}
