/*
 * Contract for effects that ShaderEffectCentral can show: the material to assign, whether the
 * effect preempts the current one, and how to set its parameters.
 */
using UnityEngine;

namespace peldador.Skyfish.Effects
{
    public abstract class ShaderEffect
    {
        #region Properties

        public abstract bool IsPrioritary { get; }

        public abstract Material MaterialToApply { get; }

        #endregion

        #region Methods

        public abstract void ApplyParametersToMaterial(SpriteRenderer spriteRenderer, Material material);

        #endregion
    }
}
