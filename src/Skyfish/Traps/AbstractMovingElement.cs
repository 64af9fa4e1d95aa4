/*
 * Moves a trap along a fixed path of target points while a Warnable reports a clear state, and
 * drives a moving sound from the speed it reaches. RefreshTargetPositions turns the serialized
 * distances into world points that alternate between the X and Z axes. ResetToInitialState puts
 * the element back at the start of the first leg; both run on awake, and the reset runs again on
 * sleep. Each update advances elapsed time and evaluates the curve over the current leg's
 * duration; at the end of a leg the element snaps to its target and turns toward the next one.
 * Subclasses supply the switch target and the sound calls.
 */
using peldador.Skyfish.Characters;
using peldador.Skyfish.Objects;
using static peldador.Skyfish.Objects.Switch;
using peldador.Utils;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace peldador.Skyfish.Traps
{
    [RequireComponent(typeof(Warnable))]
    public abstract class AbstractMovingElement : TrapWithLifetime
    {
        /// <summary>
        /// Upper bound of the inspector slider for _timeToBegin, in the same seconds that
        /// Time.deltaTime adds up.
        /// </summary>
        private const float MAX_TIME_TO_BEGIN = 60;
        private const float DEFAULT_TIME_TO_BEGIN = 0;
        /// <summary>
        /// Duration that RefreshTargetPositions gives each leg it adds when there are fewer
        /// durations than movement points.
        /// </summary>
        private const float DEFAULT_MOVEMENT_DURATION = 3;


        [SerializeField]
        CustomCurve _curve;
        /// <summary>
        /// Signed distance of each leg along its axis. Entry 0 is forced to 0 because target 0 is
        /// the start, and with more than two entries the last one is rewritten so the path closes
        /// on the initial axis.
        /// </summary>
        [SerializeField]
        List<float> _movementPoints;
        /// <summary>
        /// Duration of the leg that ends at the target with the same index, kept the same length as
        /// _movementPoints; entry 0 belongs to the leg back to the start.
        /// </summary>
        [SerializeField]
        List<float> _movementDurations;
        /// <summary>
        /// Axis of the first leg; later legs alternate when there are more than two points.
        /// </summary>
        [SerializeField]
        ePlatformMovementAxis _initialMovementAxis;
        /// <summary>
        /// Delay after activation before the element starts moving; values of 0.01 or less count as
        /// no delay.
        /// </summary>
        [SerializeField, Range(0, MAX_TIME_TO_BEGIN)]
        float _timeToBegin;
        /// <summary>
        /// Fraction of the first leg already covered at reset; 0.25 with a 4 second leg starts 1
        /// second in.
        /// </summary>
        [SerializeField, Range(0, 1)]
        float _progressInFirstMovement;

        /// <summary>
        /// World positions of the path, index 0 being the transform position at the last refresh;
        /// serialized so points computed in the editor are stored with the object.
        /// </summary>
        [SerializeField, HideInInspector]
        List<Vector3> mTargetPositions = null;

        /// <summary>
        /// Index of the target being approached; the current leg runs from GetPreviousIndex to this
        /// index.
        /// </summary>
        private byte mCurrentTargetPositionIndex;
        /// <summary>
        /// Time spent on the current leg; during the start delay it also counts the waiting time.
        /// </summary>
        private float mElapsed;
        /// <summary>
        /// Full vector of the current leg, scaled by the curve value to place the element.
        /// </summary>
        private Vector3 mCurrentDirectionVector;
        private Vector3 mInitialPosition;
        private bool mWaitingTimeToBegin;
        /// <summary>
        /// mElapsed right after the reset, the base from which the start delay is measured.
        /// </summary>
        private float mElapsedAtBegin;
        private bool _isActivated;

        /// <summary>
        /// Comparison results are cast to this type, so its values are the signs 1 and -1.
        /// </summary>
        protected enum eMovementSign
        {
            Positive = 1,
            Negative = -1
        }


        /// <summary>
        /// X and Z are 1 and -1, so negating the integer value switches to the other axis.
        /// </summary>
        protected enum ePlatformMovementAxis
        {
            X = 1,
            Z = -1
        }

        protected abstract eSwitchActivationTargets GetSwitchActivationTarget();

        /// <summary>
        /// Unit vector per axis, used to step target points and, in RefreshTargetPositions, as a
        /// mask choosing which component is taken from the start point.
        /// </summary>
        private static readonly Dictionary<ePlatformMovementAxis, Vector3> AXIS_VECTOR_PAIRS = new Dictionary<ePlatformMovementAxis, Vector3>()
        {
            { ePlatformMovementAxis.X, new Vector3(1, 0, 0)},
            { ePlatformMovementAxis.Z, new Vector3(0, 0, 1)}
        };

        protected ePlatformMovementAxis CurrentMovementAxis
        {
            get;
            private set;
        }

        protected eMovementSign CurrentDirectionSign
        {
            get;
            private set;
        }

        /// <summary>
        /// Switching off also stops any moving sound, so both sleep and a Warnable that is no
        /// longer clear silence it.
        /// </summary>
        protected bool IsActivated
        {
            get
            {
                return _isActivated;
            }
            private set
            {
                _isActivated = value;
                if (!value)
                {
                    StopFakeSpeed();
                }
            }
        }

        protected override void OnActivate()
        {
        }

        protected override void OnSleep()
        {
        }

        public override Vector3 AnchorPoint
        {
            get { return transform.position; }
        }

        /// <summary>
        /// Order matters: the initial position and the target list must exist before
        /// ResetToInitialState, which reads target index 1, and the handlers are attached before
        /// the reset and the OnDidAwake hook run.
        /// </summary>
        protected override Snapshots.Snapshot InternalAwake()
        {
            mInitialPosition = transform.position;

            RefreshTargetPositions();

            GetComponent<Warnable>().WarnableClearStateChanged += HandleWarnableClearStateChanged;
            _curve.Initialize();

            // Lifetime events: sleep resets the path and activate reads the Warnable state.
            GetComponent<BaseObjectLifetimeController>().OnAwake += HandleAwake;
            GetComponent<BaseObjectLifetimeController>().OnSleep += HandleSleep;
            GetComponent<BaseObjectLifetimeController>().OnActivate += HandleActivate;

            var lWarnable = GetComponent<Warnable>();
            lWarnable.SetSwitchActivationTarget(this.GetSwitchActivationTarget());

            ResetToInitialState();

            OnDidAwake();

            return base.InternalAwake();
        }

        protected virtual void OnDidAwake()
        {

        }

        protected ePlatformMovementAxis GetInitialMovementAxis()
        {
            return _initialMovementAxis;
        }

        /// <summary>
        /// Puts the element back at the start of leg 1, inactive; it needs at least two target
        /// points because it reads index 1.
        /// </summary>
        private void ResetToInitialState()
        {
            transform.position = mInitialPosition;

            mCurrentTargetPositionIndex = 1;
            CurrentMovementAxis = _initialMovementAxis;

            // The sign is positive or negative depending on whether target 1 lies ahead of or
            // behind the start along the initial axis.
            if (_initialMovementAxis == ePlatformMovementAxis.Z)
            {
                CurrentDirectionSign = (eMovementSign)FloatExtensions.Compare(mTargetPositions[mCurrentTargetPositionIndex].z, transform.position.z, 0.001f);
            }
            else
            {
                CurrentDirectionSign = (eMovementSign)FloatExtensions.Compare(mTargetPositions[mCurrentTargetPositionIndex].x, transform.position.x, 0.001f);
            }

            // Being inactive here also skips the speed step in UpdateMovement, which divides by
            // deltaTime, during the zero-length step below.
            IsActivated = false;

            RecalculateCurrentDirectionVector();

            // A delay of 0.01 or less is treated as none.
            mWaitingTimeToBegin = _timeToBegin.Compare(0, 0.01f) > 0;
            // Starts partway into the first leg: a 4 second leg with progress 0.5 gives mElapsed
            // 2, and UpdateMovement(0) then places the element at the curve value for 0.5.
            mElapsed = _movementDurations[mCurrentTargetPositionIndex] * _progressInFirstMovement;
            UpdateMovement(0);
            // Saved so the start delay in InternalUpdate is counted from this point.
            mElapsedAtBegin = mElapsed;
        }

        private void RefreshActivatedState()
        {
            // Active exactly while the Warnable reports a clear state.
            IsActivated = GetComponent<Warnable>().GetClearState();
        }

        private void HandleActivate()
        {
            this.RefreshActivatedState();
        }

        private void HandleSleep()
        {
            StopFakeSpeed();
            ResetToInitialState();
        }

        private void HandleAwake()
        {

        }

        void HandleWarnableClearStateChanged(object sender, Warnable.WarnableClearStateChangedEventArgs e)
        {
            RefreshActivatedState();
        }

        /// <summary>
        /// Normalizes the serialized lists and rebuilds the world target points from the current
        /// transform position.
        /// </summary>
        public void RefreshTargetPositions()
        {
            // Pads with DEFAULT_MOVEMENT_DURATION or trims from the end until there is one
            // duration per movement point.
            for (; _movementDurations.Count < _movementPoints.Count; _movementDurations.Add(DEFAULT_MOVEMENT_DURATION)) ;
            for (; _movementDurations.Count > _movementPoints.Count; _movementDurations.RemoveAt(_movementDurations.Count - 1)) ;
            _movementPoints[0] = 0;
            // With two points the element shuttles back and forth, and both legs use the first
            // duration.
            if (_movementDurations.Count == 2)
            {
                _movementDurations[1] = _movementDurations[0];
            }

            mTargetPositions = new List<Vector3>();
            mTargetPositions.Add(transform.position);

            ePlatformMovementAxis lCurrentAxisInMovement = _initialMovementAxis;
            // Each point is the previous one moved along the current axis by the signed distance,
            // and the axis flips after every step. With X first and distances 0, 4, 2, -3 the
            // offsets are (0,0,0), (4,0,0), (4,0,2), (1,0,2).
            for (int i = 1; i < _movementPoints.Count; i++)
            {
                mTargetPositions.Add(mTargetPositions[i - 1] + AXIS_VECTOR_PAIRS[lCurrentAxisInMovement] * _movementPoints[i]);

                lCurrentAxisInMovement = (ePlatformMovementAxis)(-(int)lCurrentAxisInMovement);
            }

            // For a looping path the last point takes the start's coordinate on the initial axis
            // and keeps its other coordinates, so the leg back to the start runs along one axis.
            // In the example, (1,0,2) becomes (0,0,2) and the last distance is rewritten to 0 - 4
            // = -4.
            if (_movementPoints.Count > 2)
            {
                mTargetPositions[mTargetPositions.Count - 1] = new Vector3(
                    mTargetPositions[0].x * AXIS_VECTOR_PAIRS[_initialMovementAxis].x + (1 - AXIS_VECTOR_PAIRS[_initialMovementAxis].x) * mTargetPositions[mTargetPositions.Count - 1].x,
                    mTargetPositions[0].y * AXIS_VECTOR_PAIRS[_initialMovementAxis].y + (1 - AXIS_VECTOR_PAIRS[_initialMovementAxis].y) * mTargetPositions[mTargetPositions.Count - 1].y,
                    mTargetPositions[0].z * AXIS_VECTOR_PAIRS[_initialMovementAxis].z + (1 - AXIS_VECTOR_PAIRS[_initialMovementAxis].z) * mTargetPositions[mTargetPositions.Count - 1].z);

                if (_initialMovementAxis == ePlatformMovementAxis.X)
                {
                    _movementPoints[_movementPoints.Count - 1] = mTargetPositions[0].x - mTargetPositions[mTargetPositions.Count - 2].x;
                }
                else
                {
                    _movementPoints[_movementPoints.Count - 1] = mTargetPositions[0].z - mTargetPositions[mTargetPositions.Count - 2].z;
                }
            }
        }

        /// <summary>
        /// Editor only: rebuilds the path whenever inspector values change outside play mode, then
        /// lets subclasses react.
        /// </summary>
        private void OnValidate()
        {
            if (!Application.isPlaying)
            {
                RefreshTargetPositions();
                this.OnDidValidate();
            }
        }

        protected virtual void OnDidValidate()
        {

        }

        public List<Vector3> GetTargetPositions()
        {
            // Returns the live list rather than a copy.
            return mTargetPositions;
        }

        public List<float> GetMovementDurations()
        {
            return _movementDurations;
        }



        private int GetPreviousIndex()
        {
            // Index of the point the current leg starts from; from index 0 it wraps to the last
            // point, where the closing leg begins.
            return mCurrentTargetPositionIndex > 0 ? mCurrentTargetPositionIndex - 1 : _movementPoints.Count - 1;
        }

        protected override void InternalUpdate()
        {
            // Nothing moves while inactive and mElapsed is kept, so reactivation resumes the leg
            // where it stopped.
            if (IsActivated)
            {
                if (mWaitingTimeToBegin)
                {
                    mElapsed += Time.deltaTime;
                    // Once the delay has fully passed it is subtracted, leaving only the
                    // overshoot: base 1, delay 2 and 3.05 elapsed leaves 1.05. The delay is waited
                    // only once per reset.
                    if (mElapsed.Compare(mElapsedAtBegin + _timeToBegin, 0.001f) >= 0)
                    {
                        mElapsed -= _timeToBegin;
                        mWaitingTimeToBegin = false;
                    }
                }
                else
                {
                    UpdateMovement(Time.deltaTime);
                }

                this.OnDidUpdate();
            }
        }

        protected virtual void OnDidUpdate()
        {

        }

        private void UpdateMovement(float deltaTime)
        {
            // Places the element for the current mElapsed and only then advances time, so the
            // applied position trails the new time by one step.
            Vector3 lLastPosition = transform.position;

            // The curve maps the completed fraction of the leg to a factor along the leg vector.
            float lSpace = _curve.GetSpace(mElapsed / _movementDurations[mCurrentTargetPositionIndex]);
            transform.TranslateTo(mTargetPositions[GetPreviousIndex()] + mCurrentDirectionVector * lSpace);

            mElapsed += deltaTime;
            if (mElapsed >= _movementDurations[mCurrentTargetPositionIndex])
            {
                // Leftover time carries into the next leg instead of being dropped.
                mElapsed -= _movementDurations[mCurrentTargetPositionIndex];

                this.IncIndexAndRecalcCurrentValues();
            }

            if (IsActivated)
            {
                // Speed is the distance moved along the current axis this frame divided by
                // deltaTime.
                mCurrentFakeSpeed = Mathf.Abs(CurrentMovementAxis == ePlatformMovementAxis.X ? transform.position.x - lLastPosition.x : transform.position.z - lLastPosition.z) / deltaTime;
                // Two thresholds give hysteresis: the sound starts above 100 and stops below 20,
                // and a speed of 50 leaves the current state unchanged.
                if (!mCurrentFakeIsMoving && mCurrentFakeSpeed > FAKE_SPEED_THRESHOLD_MOVE)
                {
                    StartFakeSpeed();
                }
                else if (mCurrentFakeIsMoving && mCurrentFakeSpeed < FAKE_SPEED_THRESHOLD_STOP)
                {
                    StopFakeSpeed();
                }

                if (mCurrentFakeIsMoving)
                {
                    this.UpdateMovingSound(GetElementID(), transform.position);
                }
            }
        }

        private float mCurrentFakeSpeed;
        private bool mCurrentFakeIsMoving;

        private const float FAKE_SPEED_THRESHOLD_STOP = 20;
        private const float FAKE_SPEED_THRESHOLD_MOVE = 100;
        private void StartFakeSpeed()
        {
            if (!mCurrentFakeIsMoving)
            {
                mCurrentFakeIsMoving = true;
                this.PlayMovingSound(GetElementID(), this.transform.position);
            }
        }

        private void StopFakeSpeed()
        {
            if (mCurrentFakeIsMoving)
            {
                mCurrentFakeIsMoving = false;
                this.StopMovingSound(GetElementID(), this.transform.position);
            }
        }
        
        private int GetElementID()
        {
            // The same hash code goes to play, update and stop, so all three sound calls refer to
            // this element.
            return this.GetHashCode();
        }

        protected abstract void PlayMovingSound(int id, Vector3 position);

        protected abstract void StopMovingSound(int id, Vector3 position);

        protected abstract void UpdateMovingSound(int id, Vector3 position);

        private void IncIndexAndRecalcCurrentValues()
        {
            // Snaps to the reached target so position drift does not build up, then moves to the
            // next index, wrapping to 0 after the last.
            this.transform.position = mTargetPositions[mCurrentTargetPositionIndex];

            mCurrentTargetPositionIndex++;
            if (mCurrentTargetPositionIndex >= mTargetPositions.Count)
            {
                mCurrentTargetPositionIndex = 0;
            }

            // Only looping paths change axis; a two-point path stays on its initial axis.
            if (mTargetPositions.Count > 2)
            {
                CurrentMovementAxis = (ePlatformMovementAxis)(-(int)CurrentMovementAxis);
            }

            if (CurrentMovementAxis == ePlatformMovementAxis.X)
            {
                CurrentDirectionSign = (eMovementSign)FloatExtensions.Compare(mTargetPositions[mCurrentTargetPositionIndex].x, transform.position.x, 0.001f);
            }
            else
            {
                CurrentDirectionSign = (eMovementSign)FloatExtensions.Compare(mTargetPositions[mCurrentTargetPositionIndex].z, transform.position.z, 0.001f);
            }

            RecalculateCurrentDirectionVector();
        }

        private void RecalculateCurrentDirectionVector()
        {
            // Vector from the leg's start point to its target.
            mCurrentDirectionVector = mTargetPositions[mCurrentTargetPositionIndex] - mTargetPositions[this.GetPreviousIndex()];
        }
    }
}
