/*
 * Animates the local scale of a set of GameObjects between Vector3 key values timed by the base
 * animation.
 */
using System;
using UnityEngine;
using peldador.Utils;
using System.Linq;

namespace peldador.Utils.Animations
{
    public class GameobjectAbsoluteScaleAnimation : AbstractCodeAnimation
    {
        private GameObject[] mGameobjects;

        public GameobjectAbsoluteScaleAnimation(float[] keyTimes, ValueType[] keyValues, ValueType initialValue, bool loop = false)
            : base(keyTimes, keyValues, initialValue, loop)
        {
        }

        protected override void Lerp(ValueType fromValue, ValueType toValue, float normalizedTime)
        {
            // Both values must be boxed Vector3s; any other type throws on the cast.
            Vector3 fromVec = (Vector3)fromValue;
            Vector3 toVec = (Vector3)toValue;

            for (int i = 0; i < mGameobjects.Length; ++i)
            {
                var x = Mathf.Lerp(fromVec.x, toVec.x, normalizedTime);
                var y = Mathf.Lerp(fromVec.y, toVec.y, normalizedTime);
                var z = Mathf.Lerp(fromVec.z, toVec.z, normalizedTime);

                // A NaN component, such as one from a zero-length segment, leaves that object's
                // scale unchanged.
                if (!float.IsNaN(x) && !float.IsNaN(y) && !float.IsNaN(z))
                {
                    mGameobjects[i].transform.localScale = new Vector3(x, y, z);
                }
            }
        }

        protected override void OnActivateAnimation(object[] objs)
        {
            // Elements that aren't GameObjects become null, which fails later when Lerp reads
            // their transform.
            mGameobjects = objs.Select(obj => obj as GameObject).ToArray();
        }
    }
}
