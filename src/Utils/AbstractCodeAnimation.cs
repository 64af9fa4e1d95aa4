/*
 * Plays a keyframed animation of boxed values over a set of objects, while subclasses do the
 * actual writing through Lerp and OnActivateAnimation. ActivateAnimation resets to the first
 * segment, which runs from the initial value to the first key value. Each Update call interpolates
 * the current segment and then advances time by deltaTime times speed. Key times are cumulative,
 * so a segment lasts the difference between neighbouring key times. At the end the animation
 * either restarts itself, when looping, or raises AnimationEnded and reports completion through
 * Update's return value.
 */
using System;
using UnityEngine;

namespace peldador.Utils
{
    /// <summary>
    /// Abstract code animation.
    /// </summary>
    public abstract class AbstractCodeAnimation
    {
        public class AnimationEndedEventArgs : EventArgs
        {
            public AnimationEndedEventArgs(object[] objs, AbstractCodeAnimation anim, bool stoppedAbruptly)
            {
                Objects = objs;
                Animation = anim;
                StoppedAbruptly = stoppedAbruptly;
            }

            public object[] Objects
            {
                get;
                private set;
            }

            public AbstractCodeAnimation Animation
            {
                get;
                private set;
            }

            public bool StoppedAbruptly
            {
                get;
                private set;
            }
        }

        private ValueType[] mBaseKeyValues;
        private ValueType[] mKeyValues;
        private ValueType mInitialValue;
        private ValueType mCurrentFromValue;
        private ValueType mCurrentToValue;
        /// <summary>
        /// Cumulative end times of the segments; with {0.5, 1.5} the first segment takes 0.5
        /// seconds and the second takes 1.0 second.
        /// </summary>
        private float[] mKeyTimes;
        /// <summary>
        /// Time spent in the current segment only, reset to zero at each segment change.
        /// </summary>
        private float mElapsedTime;
        private float mCurrentTargetTime;
        private int mCurrentIndex;
        private object[] mCurrentlyAnimatingObjs;
        private bool mLoop;
        private float mSpeed;

        public AbstractCodeAnimation(float[] keyTimes, ValueType[] keyValues, ValueType initialValue, bool loop)
        {
            this.mKeyTimes = keyTimes;
            this.mKeyValues = keyValues;
            mBaseKeyValues = keyValues;
            this.mInitialValue = initialValue;
            mLoop = loop;
        }

        public void SetSpeed(float speed)
        {
            mSpeed = speed;
        }

        public void ActivateAnimation(object[] objs, float speed = 1.0f)
        {
            mSpeed = speed;
            mElapsedTime = 0.0f;
            mCurrentIndex = 0;
            mCurrentTargetTime = mKeyTimes[0];
            mCurrentFromValue = this.mInitialValue;
            mCurrentToValue = this.mKeyValues[0];
            mCurrentlyAnimatingObjs = objs;
            OnActivateAnimation(objs);
            // Applies the starting value right away, so the objects don't keep their old state
            // until the first Update.
            Lerp(mCurrentFromValue, mCurrentToValue, 0.0f);
        }

        public bool Update(float deltaTime)
        {
            // Interpolation uses the elapsed time from before this frame's advance. A zero-length
            // segment gives 0 / 0, which is NaN; the scale, position and rotation animations skip
            // NaN results.
            Lerp(mCurrentFromValue, mCurrentToValue, mElapsedTime / mCurrentTargetTime);

            mElapsedTime += (deltaTime * mSpeed);
            if (mElapsedTime >= mCurrentTargetTime)
            {                
                ++mCurrentIndex;                
                if (mCurrentIndex >= mKeyTimes.Length)
                {
                    // The earlier call this frame used a fraction below 1, so this snaps to the
                    // exact final key value.
                    Lerp(mCurrentFromValue, mCurrentToValue, 1.0f);
                    if (mLoop)
                    {
                        // Restarts from the initial value, and Update still returns false so a
                        // manager keeps ticking it.
                        ActivateAnimation(mCurrentlyAnimatingObjs, mSpeed);
                        return false;
                    }
                    else
                    {
                        if (AnimationEnded != null)
                        {
                            AnimationEnded(this, new AnimationEndedEventArgs(mCurrentlyAnimatingObjs, this, false));
                        }

                        mCurrentlyAnimatingObjs = null;
                        return true;
                    }
                }
                else
                {
   
                    // Time that overshoots the segment end is dropped rather than carried into the
                    // next segment.
                    mElapsedTime = 0.0f;
                    mCurrentTargetTime = mKeyTimes[mCurrentIndex] - mKeyTimes[mCurrentIndex - 1];
                    mCurrentFromValue = mKeyValues[mCurrentIndex - 1];
                    mCurrentToValue = mKeyValues[mCurrentIndex];
                }
            }
            return false;
        }

        /// <summary>
        /// Raises AnimationEnded with StoppedAbruptly set, so handlers can tell a stop from a
        /// natural end.
        /// </summary>
        public void OnAnimationStoppedEarly()
        {
            if (AnimationEnded != null)
            {
                AnimationEnded(this, new AnimationEndedEventArgs(mCurrentlyAnimatingObjs, this, true));
            }

            mCurrentlyAnimatingObjs = null;
        }

        public event EventHandler<AnimationEndedEventArgs> AnimationEnded;

        /// <summary>
        /// Iterpolates the between a from and two values
        /// </summary>
        protected abstract void Lerp(ValueType fromValue, ValueType toValue, float normalizedTime);

        protected abstract void OnActivateAnimation(object[] objs);

        /// <summary>
        /// Converts a fraction of the total duration (the last key time) into time, then walks
        /// forward segment by segment from the current one, so the result matches the
        /// whole-animation position only right after ActivateAnimation. For example, keys {0.5,
        /// 1.5} and a fraction of 0.5 give 0.75, which ends at index 1 with 0.25 seconds into the
        /// second segment.
        /// </summary>
        public void SetAnimProgress(float percent)
        {
            mElapsedTime = percent * mKeyTimes[mKeyTimes.Length - 1];

            while (mElapsedTime >= mCurrentTargetTime)
            {
                mElapsedTime -= mCurrentTargetTime;
                ++mCurrentIndex;
                mCurrentTargetTime = mKeyTimes[mCurrentIndex] - mKeyTimes[mCurrentIndex - 1];
                mCurrentFromValue = mKeyValues[mCurrentIndex - 1];
                mCurrentToValue = mKeyValues[mCurrentIndex];
            }
        }

        /// <summary>
        /// MemberwiseClone copies fields shallowly, so clones share the key arrays and the
        /// animated-objects array.
        /// </summary>
        public object Clone()
        {
            return MemberwiseClone();
        }
    }
}
