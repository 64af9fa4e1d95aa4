/*
 * Sets the color of every captured Light to a color interpolated between two Color key values from
 * the AbstractCodeAnimation base. OnActivateAnimation captures the lights that Lerp then updates.
 */
using peldador.Utils.Animations;
using System;
using UnityEngine;

namespace peldador.Utils.Animations 
{    
    public class LightColorAnimation : AbstractCodeAnimation
    {
        private Light[] mLights;

        public LightColorAnimation(float[] keyTimes, ValueType[] keyValues, ValueType initialValue, bool loop) : base(keyTimes, keyValues, initialValue, loop)
        {
        }
        
        protected override void Lerp(ValueType fromValue, ValueType toValue, float normalizedTime)
        {
            // Color.Lerp clamps the time to 0..1, so values outside that range give an end color.
            this.mLights.ForEach(light => light.color = Color.Lerp((Color) fromValue, (Color) toValue,  normalizedTime));            
        }

        protected override void OnActivateAnimation(object[] objs)
        {
            this.mLights = objs.Select(obj => obj as Light).ToArray();
        }

    }
}
