/*
 * Drives the intensity of every captured Light between two float key values from the
 * AbstractCodeAnimation base. OnActivateAnimation chooses the lights that Lerp updates.
 */
using System;
using UnityEngine;

namespace peldador.Utils.Animations 
{    
    public class LightIntensityAnimation : AbstractCodeAnimation
    {
        private Light[] mLights;

        public LightIntensityAnimation(float[] keyTimes, ValueType[] keyValues, ValueType initialValue, bool loop) : base(keyTimes, keyValues, initialValue, loop)
        {
        }
        
        protected override void Lerp(ValueType fromValue, ValueType toValue, float normalizedTime)
        {
            // Keys must be boxed floats, since a boxed int or double fails the unbox cast. The
            // time is clamped, so going from 0 to 2 at 0.25 gives 0.5.
            this.mLights.ForEach(light => light.intensity = Mathf.Lerp((float) fromValue, (float) toValue,  normalizedTime));            
        }

        protected override void OnActivateAnimation(object[] objs)
        {
            this.mLights = objs.Select(obj => obj as Light).ToArray();
        }

    }
}
