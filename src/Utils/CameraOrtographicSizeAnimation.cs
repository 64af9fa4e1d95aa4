/*
 * Animates the orthographic size of one or more cameras between float key values.
 */
using System;
using UnityEngine;
using System.Linq;
using peldador.Utils;

namespace peldador.Utils
{
    public class CameraOrtographicSizeAnimation : AbstractCodeAnimation
    {
        private Camera[] mCameras;

        public CameraOrtographicSizeAnimation(float[] keyTimes, ValueType[] keyValues, ValueType initialValue, bool loop = false)
            : base(keyTimes, keyValues, initialValue, loop)
        {
        }

        protected override void Lerp(ValueType fromValue, ValueType toValue, float normalizedTime)
        {
            foreach (var camera in mCameras)
            {
                // Every camera gets the same size for the frame.
                camera.orthographicSize = Mathf.Lerp((float)fromValue, (float)toValue, normalizedTime);
            }
        }

        protected override void OnActivateAnimation(object[] objs)
        {
            // Cast throws if any element isn't a Camera, whereas the GameObject animations turn
            // mismatches into nulls instead.
            mCameras = objs.Cast<Camera>().ToArray();
        }
    }
}
