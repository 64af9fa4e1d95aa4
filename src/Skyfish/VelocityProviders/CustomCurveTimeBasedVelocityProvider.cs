/*
 * Moves a point from a start to a destination over a fixed total time. The fraction of the flat X
 * and Z distance covered is given by a custom curve evaluated at normalized time. Update advances
 * the clock and raises KeyTimeArrived once for each normalized key time that has been reached,
 * then drops it. CurrentPosition is computed on demand from the accumulated time, so it only
 * changes when Update is called.
 */
using System.Collections.Generic;
using UnityEngine;
using peldador.Utils;

namespace peldador.Skyfish.VelocityProviders
{
    public class CustomCurveTimeBasedVelocityProvider : IMoveToProvider, ICurrentPositionProvider, ITimeStoppableVelocityProvider
    {
        #region Delegates
        public delegate void CustomCurveTimeBasedVelocityProviderKeyTimeHandler(CustomCurveTimeBasedVelocityProvider provider, float normalizedKeyTime);
        #endregion

        #region Events
        public event CustomCurveTimeBasedVelocityProviderKeyTimeHandler KeyTimeArrived;
        #endregion

        #region Fields
        private CustomCurve mCustomCurve;
        private List<float> mNormalizedKeyTimes = new List<float>();
        private float mTotalTime;
        private float mCurrentTime;

        private float mDistance;
        private Vector3 mInitialPosition;
        private Vector3 mNormalizedDirection;
        
        private Vector3 _mDestinationPosition;
        #endregion

        #region Constructors
        public CustomCurveTimeBasedVelocityProvider(CustomCurve customCurve, float time, Vector3 initialPosition, Vector3 finalPosition, params float[] normalizedKeyTimes)
        {
            mCustomCurve = customCurve;
            mCustomCurve.Initialize();
            mInitialPosition = initialPosition;
            _mDestinationPosition = finalPosition;

            Vector3 directionVector = _mDestinationPosition - initialPosition;
            mDistance = new Vector3(directionVector.x, 0f, directionVector.z).magnitude;
            // The direction ignores Y, and so does mDistance. A vertical offset therefore
            // does not lengthen the flat path.
            mNormalizedDirection = directionVector.NormalizedIgnoringY();

            mCurrentTime = 0;
            mTotalTime = time;

            if (normalizedKeyTimes != null)
                mNormalizedKeyTimes.AddRange(normalizedKeyTimes.NewOrderBy(lTime => lTime));
        }
        #endregion

        #region Methods
        public void Update(float time)
        {
            mCurrentTime += time;

            float normalizedCurrentTime = NormalizedCurrentTime;

            // Matches are collected first because removing from a List inside its own foreach
            // would throw.
            List<float> timesToRemove = new List<float>();
            foreach (float keyTime in mNormalizedKeyTimes)
            {
                if (normalizedCurrentTime >= keyTime)
                {
                    timesToRemove.Add(keyTime);
                }
            }

            // Several key times can fire in one Update. Example: total time 2, keys 0.25 and 0.5,
            // and Update(1.2) gives 0.6, so both fire and are removed. Keys above 1 never fire,
            // because normalized time is clamped.
            foreach (float time2Remove in timesToRemove)
            {
                if (KeyTimeArrived != null)
                {
                    KeyTimeArrived(this, time2Remove);
                }
                mNormalizedKeyTimes.Remove(time2Remove);
            }
        }
        #endregion

        #region Properties
        private float NormalizedCurrentTime
        {
            get { return Mathf.Clamp01(mCurrentTime / mTotalTime); }
        }
        #endregion

        #region Implementation of ICurrentPositionProvider

        public Vector3 DestinationPosition
        {
            get { return _mDestinationPosition; }
        }

        /// <summary>
        /// Returns the total duration, not the elapsed time.
        /// </summary>
        public float Time
        {
            get { return mTotalTime; }
        }

        public Vector3 CurrentPosition
        {
            get
            {
                float normalizedCurrentTime = NormalizedCurrentTime;
                float space = mCustomCurve.GetSpace(normalizedCurrentTime);
                float clampedSpace = Mathf.Clamp01(space);
                // Y stays at the start's Y. Example: start (0,0,0) and destination (3,5,4) give
                // distance 5, so space 0.5 yields (1.5,0,2). Curve values outside 0 to 1 are
                // clamped, so the point never overshoots either end.
                return mInitialPosition + mNormalizedDirection * clampedSpace * mDistance;
            }
        }
        #endregion
    }
}
