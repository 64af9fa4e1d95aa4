/*
 * Slides a slice one full view width or height along the chosen direction, into its resting
 * position when adding or out of it when removing. CustomInit reads the view size from the parent
 * camera, builds start, end and overshoot points around OriginalPosition, and snaps to the start.
 * CustomUpdate lerps over _timeToExecute. When Firula is set on an add, it then runs a short
 * second leg from the overshoot point back to rest.
 */
using UnityEngine;

namespace peldador.Utils.LayerSystem
{
    public class LayerSliceEffectMovement : LayerSliceEffect
    {
        public enum MovementTypes
        {
            ToRight,
            ToLeft,
            ToUp,
            ToDown
        }

        public MovementTypes MovementType;
        public bool Firula;

        [SerializeField]
        private float _timeToExecute = 0.75f;
        [SerializeField]
        private float _sharePositionModifier = 0.05f;
        [SerializeField]
        private float _shakeTimeModifier = 0.15f;

        private float mShakeTime;

        private const int SKIP_FRAME_COUNT = 0;

        private bool mOriginalFirulaValue;
        private bool mFirulaValueSaved;
        private float mElapsedTime;
        private float mWidth;
        private float mHeight;
        private float mTargetTime;

        private Vector3 mInitialPosition;
        private Vector3 mFinalPosition;
        private Vector3 mFirulaPosition;

        private Vector3 mWidthIncVector;
        private Vector3 mHeightIncVector;

        private int mSkippedFrames;

        protected override void CustomInit(bool removing)
        {
            // Firula is cleared during play, so its configured value is saved on the first init
            // and restored on each later one.
            if (!mFirulaValueSaved)
            {
                mOriginalFirulaValue = Firula;
                mFirulaValueSaved = true;
            }

            // The slice's parent must carry a Camera. The x and y of its drawing size give the
            // travel distances.
            var cameraParent = transform.parent.GetComponent<Camera>();

			var recVector = cameraParent.GetOrtographicDrawingSize();

            mWidth = recVector.x;
            mWidthIncVector = new Vector3(1, 0, 0) * mWidth;
            mHeight = recVector.y;
            mHeightIncVector = new Vector3(0, 1, 0) * mHeight;
            // With the defaults, 0.75 * 0.15 gives a 0.1125 s return leg after the overshoot.
            mShakeTime = _timeToExecute * _shakeTimeModifier;

            Firula = mOriginalFirulaValue;
            mElapsedTime = 0;
            mTargetTime = _timeToExecute;

            mFinalPosition = OriginalPosition;

            float positionModifier;

            switch (MovementType)
            {
                // Each case starts one view width or height on the side opposite the direction of
                // travel and overshoots the rest point by _sharePositionModifier of the travel
                // distance. For example, ToLeft with a width of 10 and a modifier of 0.05 starts
                // at x + 10 and overshoots to x - 0.5.
                case MovementTypes.ToLeft:
                    {
                        mInitialPosition = OriginalPosition + mWidthIncVector;

                        positionModifier = Mathf.Abs(mFinalPosition.x - mInitialPosition.x) * _sharePositionModifier;
                        mFirulaPosition = new Vector3(mFinalPosition.x - positionModifier, mFinalPosition.y, mFinalPosition.z);
                    }
                    break;

                case MovementTypes.ToRight:
                    {
                        mInitialPosition = OriginalPosition - mWidthIncVector;

                        positionModifier = Mathf.Abs(mFinalPosition.x - mInitialPosition.x) * _sharePositionModifier;
                        mFirulaPosition = new Vector3(mFinalPosition.x + positionModifier, mFinalPosition.y, mFinalPosition.z);
                    }
                    break;

                case MovementTypes.ToUp:
                    {
                        mInitialPosition = OriginalPosition - mHeightIncVector;

                        positionModifier = Mathf.Abs(mFinalPosition.y - mInitialPosition.y) * _sharePositionModifier;
                        mFirulaPosition = new Vector3(mFinalPosition.x, mFinalPosition.y + positionModifier, mFinalPosition.z);
                    }
                    break;

                case MovementTypes.ToDown:
                    {
                        mInitialPosition = OriginalPosition + mHeightIncVector;
         
                        positionModifier = Mathf.Abs(mFinalPosition.y - mInitialPosition.y) * _sharePositionModifier;
                        mFirulaPosition = new Vector3(mFinalPosition.x, mFinalPosition.y - positionModifier, mFinalPosition.z);
                    }
                    break;
            }

            // A removal runs the path in reverse, from rest to the off-view point, and never
            // overshoots.
            if (removing)
            {
                var tempVector = mInitialPosition;
                mInitialPosition = mFinalPosition;
                mFinalPosition = tempVector;
                Firula = false;
            }

            // Snaps to the start so the slice is in place before the first update.
            SetPosition(0);
        }

        public override void Reset()
        {
            transform.position = OriginalPosition;
        }

        protected override bool CustomUpdate(float deltaTime)
        {
            mElapsedTime += deltaTime;

            // When the main leg ends with Firula set, the second leg starts from the overshoot
            // point and heads to the final position, since Firula is now false in SetPosition.
            if (mElapsedTime >= mTargetTime)
            {
                if (Firula)
                {
                    Firula = false;
                    mElapsedTime = 0;
                    mTargetTime = mShakeTime;
                    mInitialPosition = mFirulaPosition;
                    return false;
                }
                else
                {
                    SetPosition(1);
                    return true;
                }
            }
            else
            {
                // With SKIP_FRAME_COUNT at 0 the position is set every frame. A value of n would
                // set it every n + 1 frames.
                var currentNormalizedValue = mElapsedTime / mTargetTime;

                if (mSkippedFrames < SKIP_FRAME_COUNT)
                {
                    mSkippedFrames += 1;
                }
                else
                {
                    SetPosition(currentNormalizedValue);
                    mSkippedFrames = 0;
                }
                return false;
            }
        }
            
        private void SetPosition(float normalizedElapsedTime)
        {
            if (Firula)
            {
                transform.position = Vector3.Lerp(mInitialPosition, mFirulaPosition, normalizedElapsedTime);
            }
            else
            {
                transform.position = Vector3.Lerp(mInitialPosition, mFinalPosition, normalizedElapsedTime);
            }
        }
    }
}
