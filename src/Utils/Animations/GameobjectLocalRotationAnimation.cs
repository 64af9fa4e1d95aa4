/*
 * Rotates GameObjects between Quaternion key values in local space, giving every object the same
 * interpolated rotation.
 */
using System;
using UnityEngine;
using peldador.Utils;
using System.Linq;

namespace peldador.Utils.Animations
{
    public class GameobjectLocalRotationAnimation : AbstractCodeAnimation
    {
        private GameObject[] mGameobjects;

        public GameobjectLocalRotationAnimation(float[] keyTimes, ValueType[] keyValues, ValueType initialValue, bool loop)
            : base(keyTimes, keyValues, initialValue, loop)
        {
        }

        protected override void Lerp(ValueType fromValue, ValueType toValue, float normalizedTime)
        {
            // Both values must be boxed Quaternions, or the casts throw.
            Quaternion fromQuat = (Quaternion)fromValue;
            Quaternion toQuat = (Quaternion)toValue;
            // Quaternion.Lerp clamps the time to 0..1 and returns a normalised rotation.
            Quaternion newQuat = Quaternion.Lerp(fromQuat, toQuat, normalizedTime);

            // Only x, y and z are tested for NaN; a NaN result leaves every object's rotation as
            // it was.
            if (!float.IsNaN(newQuat.x) && !float.IsNaN(newQuat.y) && !float.IsNaN(newQuat.z))
            {
                for (int i = 0; i < mGameobjects.Length; ++i)
                {
                    mGameobjects[i].transform.localRotation = newQuat;
                }
            }
        }

        protected override void OnActivateAnimation(object[] objs)
        {
            mGameobjects = objs.Select(obj => obj as GameObject).ToArray();
        }
    }
}
