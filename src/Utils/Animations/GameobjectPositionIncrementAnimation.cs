/*
 * Moves each target GameObject by an offset from the position it had at activation, where the
 * offset is interpolated between two Vector3 key values from the AbstractCodeAnimation base.
 * OnActivateAnimation records the targets and their starting world positions in parallel arrays.
 * Lerp adds the offset to those recorded positions rather than to the current ones, so offsets do
 * not build up across calls.
 */
using peldador.Utils.Animations;
using System;
using UnityEngine;

namespace peldador.Utils.Animations 
{    
    public class GameobjectPositionIncrementAnimation : AbstractCodeAnimation
    {
        private GameObject[] mGameobjects;
        /// <summary>
        /// Kept in step with mGameobjects: entry i is the world position of object i at activation.
        /// </summary>
        private Vector3[] mOriginalPositions;

        public GameobjectPositionIncrementAnimation(float[] keyTimes, ValueType[] keyValues, ValueType initialValue, bool loop) : base(keyTimes, keyValues, initialValue, loop)
        {
        }
        
        protected override void Lerp(ValueType fromValue, ValueType toValue, float normalizedTime)
        {
            Vector3 fromVector = (Vector3) fromValue;
            Vector3 toVector = (Vector3) toValue;

            Vector3 interpolatedVector = Vector3.Lerp(fromVector, toVector, normalizedTime);

            if(!float.IsNaN(interpolatedVector.x) && !float.IsNaN(interpolatedVector.y) && !float.IsNaN(interpolatedVector.z)) 
            {
                for(int i = 0; i < this.mGameobjects.Length; i++) 
                {
                    // The current position is read first so that any axis left alone below keeps
                    // its present value.
                    float xPosition = this.mGameobjects[i].transform.position.x;
                    float yPosition = this.mGameobjects[i].transform.position.y;
                    float zPosition = this.mGameobjects[i].transform.position.z;

                    // An axis that is zero at both ends of the step keeps its current value, so it
                    // can be animated by another script meanwhile; a step to or from zero returns
                    // that axis to its original position.
                    if(fromVector.x != 0 || toVector.x != 0) 
                        xPosition = this.mOriginalPositions[i].x + interpolatedVector.x;
                    if(fromVector.y != 0 || toVector.y != 0) 
                        yPosition = this.mOriginalPositions[i].y + interpolatedVector.y;
                    if(fromVector.z != 0 || toVector.z != 0) 
                        zPosition = this.mOriginalPositions[i].z + interpolatedVector.z;

                    // For example, with an original x of 2 and a step from (0,0,0) to (4,0,0) at
                    // normalized time 0.5, x becomes 2 + 2 = 4, while y and z keep their current
                    // values.
                    this.mGameobjects[i].transform.position = new Vector3(xPosition, yPosition, zPosition);
                }
            }
        }

        protected override void OnActivateAnimation(object[] objs)
        {
            this.mGameobjects = objs.Select(obj => obj as GameObject).ToArray();
            // Positions are taken here, so a later activation resets the base to wherever the
            // objects are at that moment.
            this.mOriginalPositions = this.mGameobjects.Select(gameObj => gameObj.transform.position).ToArray();
        }

    }
}
