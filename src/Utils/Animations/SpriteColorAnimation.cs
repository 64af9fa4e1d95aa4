/*
 * Tints every captured SpriteRenderer with a color interpolated between two Color key values from
 * the AbstractCodeAnimation base. OnActivateAnimation captures the renderers. Lerp computes one
 * color and applies it to all of them only when none of its channels is NaN.
 */
using peldador.Utils.Animations;
using System;
using UnityEngine;

namespace peldador.Utils.Animations 
{    
    public class SpriteColorAnimation : AbstractCodeAnimation
    {
        private SpriteRenderer[] mSpriteRenderers;

        public SpriteColorAnimation(float[] keyTimes, ValueType[] keyValues, ValueType initialValue, bool loop) : base(keyTimes, keyValues, initialValue, loop)
        {
        }

        /// <summary>
        /// Returns false when any of the four channels is NaN.
        /// </summary>
        private bool IsColorValid(Color color) 
        {
            if(float.IsNaN(color.r) || float.IsNaN(color.g) || float.IsNaN(color.b) || float.IsNaN(color.a))
                return false;
            return true;
        }
        
        protected override void Lerp(ValueType fromValue, ValueType toValue, float normalizedTime)
        {
            // Computed once and shared by every renderer, so all sprites get the same color each
            // step.
            Color targetColor = Color.Lerp((Color) fromValue, (Color) toValue,  normalizedTime);
            
            if(this.IsColorValid(targetColor)) 
                this.mSpriteRenderers.ForEach(spriteRenderer => spriteRenderer.color = targetColor);
            
        }

        protected override void OnActivateAnimation(object[] objs)
        {
            this.mSpriteRenderers = objs.Select(obj => obj as SpriteRenderer).ToArray();
        }

    }
}
