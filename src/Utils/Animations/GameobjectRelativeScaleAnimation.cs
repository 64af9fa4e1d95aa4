/*
 * Scales each target GameObject relative to the local scale it had at activation. Key values are
 * per-axis multipliers, and Lerp interpolates between those multipliers applied to each object's
 * recorded base scale. OnActivateAnimation fills the targets and base scales as parallel arrays
 * that Lerp reads.
 */
using peldador.Utils.Animations;
using System;
using UnityEngine;

namespace peldador.Utils.Animations 
{    
    public class GameobjectRelativeScaleAnimation : AbstractCodeAnimation
    {
        private GameObject[] mGameobjects;
        private Vector3[] mBaseScales;

        /// <summary>
        /// Unlike the other animations, loop defaults to false here.
        /// </summary>
        public GameobjectRelativeScaleAnimation(float[] keyTimes, ValueType[] keyValues, ValueType initialValue, bool loop = false) : base(keyTimes, keyValues, initialValue, loop)
        {
        }
        
        protected override void Lerp(ValueType fromValue, ValueType toValue, float normalizedTime)
        {
            Vector3 fromVector = (Vector3) fromValue;
            Vector3 toVector = (Vector3) toValue;

            for(int i = 0; i < this.mGameobjects.Length; i++) 
            {
                // Base times multiplier is interpolated with the time clamped to 0..1. For
                // example, base x 2 with multipliers 1 to 3 at 0.5 gives Lerp(2, 6, 0.5) = 4.
                float x = Mathf.Lerp(fromVector.x*mBaseScales[i].x, toVector.x*mBaseScales[i].x, normalizedTime);
                float y = Mathf.Lerp(fromVector.y*mBaseScales[i].y, toVector.y*mBaseScales[i].y, normalizedTime);
                float z = Mathf.Lerp(fromVector.z*mBaseScales[i].z, toVector.z*mBaseScales[i].z, normalizedTime);

                // The NaN check runs per object, so one bad result does not stop the others.
                if(!float.IsNaN(x) && !float.IsNaN(y) && !float.IsNaN(z)) 
                {
                    this.mGameobjects[i].transform.localScale = new Vector3(x, y, z);
                }
            }
        }

        protected override void OnActivateAnimation(object[] objs)
        {
            this.mGameobjects = objs.Select(obj => obj as GameObject).ToArray();
            this.mBaseScales = this.mGameobjects.Select(gameObj => gameObj.transform.localScale).ToArray();
        }

    }
}
