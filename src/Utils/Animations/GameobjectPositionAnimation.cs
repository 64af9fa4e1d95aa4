/*
 * Moves every target GameObject to the same world position, interpolated between two Vector3 key
 * values from the AbstractCodeAnimation base. Lerp reads the array that OnActivateAnimation fills,
 * so activation has to come first.
 */
using peldador.Utils.Animations;
using System;
using UnityEngine;

namespace peldador.Utils.Animations 
{    
    public class GameobjectPositionAnimation : AbstractCodeAnimation
    {
        private GameObject[] mGameobjects;

        public GameobjectPositionAnimation(float[] keyTimes, ValueType[] keyValues, ValueType initialValue, bool loop) : base(keyTimes, keyValues, initialValue, loop)
        {
        }
        
        /// <summary>
        /// Key values arrive boxed and are unboxed to Vector3, so any other boxed type throws
        /// InvalidCastException.
        /// </summary>
        protected override void Lerp(ValueType fromValue, ValueType toValue, float normalizedTime)
        {
            Vector3 fromVector = (Vector3) fromValue;
            Vector3 toVector = (Vector3) toValue;

            Vector3 interpolatedVector = Vector3.Lerp(fromVector, toVector, normalizedTime);

            // If any axis of the interpolation is NaN, the step is dropped and positions stay as
            // they are.
            if(!float.IsNaN(interpolatedVector.x) && !float.IsNaN(interpolatedVector.y) && !float.IsNaN(interpolatedVector.z)) 
            {
                for(int i = 0; i < this.mGameobjects.Length; i++) 
                {
                    this.mGameobjects[i].transform.position = interpolatedVector;
                }
            }
        }

        protected override void OnActivateAnimation(object[] objs)
        {
            // Objects that are not GameObjects become null entries.
            this.mGameobjects = objs.Select(obj => obj as GameObject).ToArray();
        }

    }
}
