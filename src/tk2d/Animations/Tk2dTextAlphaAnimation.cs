/*
 * Fades tk2d text meshes. Activation stores the animated objects as text meshes, and each Lerp
 * step blends two float keys into one alpha and writes it onto every mesh with that mesh's own
 * RGB. For example, 1 to 0 at time 0.25 gives 0.75.
 */
using System;
using peldador.Utils;
using UnityEngine;

namespace peldador.tk2d.Animations
{
    /// <summary>
    /// Animates the alpha of tk2d text meshes, keeping their RGB.
    /// </summary>
    public class Tk2dTextAlphaAnimation : AbstractCodeAnimation
    {
        private tk2dTextMesh[] mTextMeshes;

        public Tk2dTextAlphaAnimation(float[] keyTimes, ValueType[] keyValues, ValueType initialValue, bool loop = false)
            : base(keyTimes, keyValues, initialValue, loop)
        {
        }

        protected override void Lerp(ValueType fromValue, ValueType toValue, float normalizedTime)
        {
            float alpha = Mathf.Lerp((float)fromValue, (float)toValue, normalizedTime);
            // A NaN normalized time makes a NaN alpha, and that frame writes nothing.
            if (!float.IsNaN(alpha))
            {
                mTextMeshes.ForEach(textMesh => textMesh.color = new Color(textMesh.color.r, textMesh.color.g, textMesh.color.b, alpha));
            }
        }

        protected override void OnActivateAnimation(object[] objs)
        {
            mTextMeshes = objs.Select(obj => obj as tk2dTextMesh).ToArray();
        }
    }
}
