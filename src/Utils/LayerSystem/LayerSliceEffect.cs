/*
 * Serves as the base for slice effects. Init resets the timer and phase and calls the subclass's
 * CustomInit, and UpdateEffect drives CustomUpdate. An adding effect waits _timeToBegin, plays
 * until CustomUpdate reports the end, then waits _timeToPassToNext before returning true, which
 * lets LayerManager start the next slice group. A removing effect skips both waits.
 */
using UnityEngine;

namespace peldador.Utils.LayerSystem
{
    [RequireComponent(typeof(LayerSlice))]
    public abstract class LayerSliceEffect : MonoBehaviour
    {
        private enum EffectUpdatePhases
        {
            WaitingToBegin,
            Playing,
            WaitingToPassToNext
        }

        [SerializeField]
        private float _timeToBegin;
        [SerializeField]
        private float _timeToPassToNext;

        private float mCurrentTime;
        private EffectUpdatePhases mCurrentPhase;

        private bool mRemoving;

        private Vector3 _mInitialPosition;

        protected LayerSliceEffect()
        {
        }

        public void Init(bool removing)
        {
            mCurrentTime = 0;
            mRemoving = removing;

            if (removing)
            {
                mCurrentPhase = EffectUpdatePhases.Playing;
            }
            else
            {
                mCurrentPhase = EffectUpdatePhases.WaitingToBegin;
            }

            CustomInit(removing);
        }   

        public abstract void Reset();
        protected abstract void CustomInit(bool removing);
        protected abstract bool CustomUpdate(float deltaTime);

        /// <summary>
        /// Returns true only when the effect is fully done. On the frame CustomUpdate ends during
        /// an add, it still returns false.
        /// </summary>
        public bool UpdateEffect(float deltaTime)
        {
            if (mRemoving)
            {
                return CustomUpdate(deltaTime);
            }

            if (mCurrentPhase == EffectUpdatePhases.WaitingToBegin || mCurrentPhase == EffectUpdatePhases.WaitingToPassToNext)
            {
                // The waits add Time.deltaTime rather than the argument, and LayerManager passes
                // Time.deltaTime, so the two agree there. For example, a _timeToBegin of 0.2 at
                // 0.1 s per frame switches to Playing on the second update, and CustomUpdate first
                // runs on the third.
                mCurrentTime += Time.deltaTime;

                if (mCurrentTime >= ((mCurrentPhase == EffectUpdatePhases.WaitingToBegin) ? _timeToBegin : _timeToPassToNext))
                {
                    if (mCurrentPhase == EffectUpdatePhases.WaitingToBegin)
                    {
                        mCurrentPhase = EffectUpdatePhases.Playing;
                    }
                    else if (mCurrentPhase == EffectUpdatePhases.WaitingToPassToNext)
                    {
                        return true;
                    }
                }

                return false;
            }
            else if (mCurrentPhase == EffectUpdatePhases.Playing)
            {
                var ended = CustomUpdate(deltaTime);

                if (ended)
                {
                    mCurrentPhase = EffectUpdatePhases.WaitingToPassToNext;
                    mCurrentTime = 0;
                }

                return false;
            }
            else
            {
                return true;
            }
        }

        public Vector3 OriginalPosition
        {
            get
            {
                return _mInitialPosition;
            }
            private set
            {
                _mInitialPosition = value;
            }
        }

        /// <summary>
        /// Records the slice's resting position. LayerManager calls this after placing the layer,
        /// and the movement effect slides to or from this position.
        /// </summary>
        public virtual void OnLayerPositionSet()
        {
            OriginalPosition = transform.position;
        }
    }
}
