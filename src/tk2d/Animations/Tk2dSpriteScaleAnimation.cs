using System;
using peldador.Utils;
using UnityEngine;

namespace peldador.tk2d.Animations
{
    /// <summary>
    /// Animates the scale of tk2d sprites (their own scale, not the transform's).
    /// </summary>
    public class Tk2dSpriteScaleAnimation : AbstractCodeAnimation
    {
        private tk2dBaseSprite[] mSprites;

        public Tk2dSpriteScaleAnimation(float[] keyTimes, ValueType[] keyValues, ValueType initialValue, bool loop = false)
            : base(keyTimes, keyValues, initialValue, loop)
        {
        }

        protected override void Lerp(ValueType fromValue, ValueType toValue, float normalizedTime)
        {
            Vector3 scale = Vector3.Lerp((Vector3)fromValue, (Vector3)toValue, normalizedTime);
            // A zero-length first key gives NaN on its first frame, which is skipped.
            if (!float.IsNaN(scale.x) && !float.IsNaN(scale.y) && !float.IsNaN(scale.z))
            {
                mSprites.ForEach(sprite => sprite.scale = scale);
            }
        }

        protected override void OnActivateAnimation(object[] objs)
        {
            mSprites = objs.Select(obj => obj as tk2dBaseSprite).ToArray();
        }
    }
}
