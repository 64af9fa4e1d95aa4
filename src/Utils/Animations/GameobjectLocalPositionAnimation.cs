/*
 * Moves GameObjects between Vector3 key values in local space. It writes only the axes chosen by a
 * Coordinate3D flag set, so the other axes keep whatever value they already have.
 */
using System;
using UnityEngine;
using peldador.Utils;
using System.Linq;

namespace peldador.Utils.Animations
{
    public class GameobjectLocalPositionAnimation : AbstractCodeAnimation
    {
        private GameObject[] mGameobjects;
        private Coordinate3D mUsedAxis;

        /// <summary>
        /// All three axes are used unless a narrower flag set is passed.
        /// </summary>
        public GameobjectLocalPositionAnimation(float[] keyTimes, ValueType[] keyValues, ValueType initialValue, bool loop, Coordinate3D usedAxis= Coordinate3D.X | Coordinate3D.Y | Coordinate3D.Z)
            : base(keyTimes, keyValues, initialValue, loop)
        {
            mUsedAxis = usedAxis;
        }

        protected override void Lerp(ValueType fromValue, ValueType toValue, float normalizedTime)
        {
            Vector3 fromVec = (Vector3)fromValue;
            Vector3 toVec = (Vector3)toValue;
            Vector3 newVec = Vector3.Lerp(fromVec, toVec, normalizedTime);

            // The NaN check covers all three components, even axes that are not written.
            if (!float.IsNaN(newVec.x) && !float.IsNaN(newVec.y) && !float.IsNaN(newVec.z))
            {
                for (int i = 0; i < mGameobjects.Length; ++i)
                {
                    var newPos = mGameobjects[i].transform.localPosition;
                    // Example: with only Y selected, going from (0, 0, 0) to (5, 4, 5) at 0.5
                    // writes y = 2 and keeps the object's own x and z.
                    if ((mUsedAxis & Coordinate3D.X) == Coordinate3D.X)
                    {
                        newPos.x = newVec.x;
                    }
                    if ((mUsedAxis & Coordinate3D.Y) == Coordinate3D.Y)
                    {
                        newPos.y = newVec.y;
                    }
                    if ((mUsedAxis & Coordinate3D.Z) == Coordinate3D.Z)
                    {
                        newPos.z = newVec.z;
                    }
                    mGameobjects[i].transform.localPosition = newPos;
                }
            }
        }

        protected override void OnActivateAnimation(object[] objs)
        {
            // Non-GameObject elements become null and fail when their transform is read.
            mGameobjects = objs.Select(obj => obj as GameObject).ToArray();
        }
    }
}
