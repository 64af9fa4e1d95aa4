/*
 * Walks an enemy around a fixed loop of waypoints, given relative to its spawn point, and pauses
 * for a set time at each one. SetupPatrol turns the relative points into world positions adjusted
 * by the patrol offset and builds an enumerator over them. Starting waits first, and each arrival
 * schedules the next wait, so the cycle runs wait, move, wait until the patrol stops. The pending
 * wait timer follows pause changes and is stopped on stop and on destroy.
 */
using System.Collections;
using peldador.Skyfish.VelocityProviders;
using peldador.Utils;
using UnityEngine;
using peldador.Utils.Pause;

namespace peldador.Skyfish.Characters.Enemies.IdleScripts
{
    public sealed class FixedPatrolScript : BasePatrolScript
    {
        [SerializeField] private Vector3[] _positions;
        [SerializeField] private float _stayTime;

        private IEnumerator mPositionsEnumerator;
        private SchedulePayload mStillPayload;

        private Vector3[] mCachedGlobalPositions;
        
        /// <summary>
        /// Rewinds so the next MoveNext yields the first waypoint. This relies on SetupPatrol
        /// having built the enumerator.
        /// </summary>
        private void ResetPatrol() {
            mPositionsEnumerator.Reset();
        }

        private void StayStill()
        {
            Enemy.StateMachine.SetState("Idle", false);
            Enemy.Stop();
            mStillPayload = GameTimeScheduler.Schedule(GameTimeScheduler.ScheduleType.Normal, MoveToNextPosition, 1, _stayTime);
        }

        /// <summary>
        /// Wraps around at the end: with three waypoints the targets go 0, 1, 2, 0, 1 and so on.
        /// </summary>
        private void MoveToNextPosition()
        {
            if (!mPositionsEnumerator.MoveNext())
            {
                ResetPatrol();
                mPositionsEnumerator.MoveNext();
            }

            var lGlobalPosition = (Vector3)mPositionsEnumerator.Current;
            // StayStill is the arrival callback, and it is what keeps the loop going.
            Enemy.MoveToPosition(new FixedFollowerVelocityProvider(MovementSpeed, Enemy.Position, lGlobalPosition), StayStill, true);
            Enemy.StateMachine.SetState("Patrolling", false);
        }

        private void StopStillMode()
        {
            StopSchedules();
        }

        private void StopSchedules()
        {
            if (mStillPayload != null)
            {
                mStillPayload.Stop();
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            StopSchedules();
        }

        protected override void OnPauseStateChanged(PausableBehaviour pausableBehaviour)
        {
            if (mStillPayload != null)
            {
                mStillPayload.Paused = pausableBehaviour.IsPaused;
            }
        }

        protected override void SetupPatrol()
        {
            mCachedGlobalPositions = new Vector3[_positions.Length];
            for (var i = 0; i < mCachedGlobalPositions.Length; i++)
            {
                var lGlobalPosition = OriginalPosition + _positions[i];
                var lOffset = GetOffset(lGlobalPosition);
                mCachedGlobalPositions[i] = lGlobalPosition + lOffset;
            }
            mPositionsEnumerator = mCachedGlobalPositions.GetEnumerator();
        }

        protected override void InternalStartPatrol()
        {
            ResetPatrol();
            StayStill();
        }

        protected override void InternalStopPatrol()
        {
            StopStillMode();
            Enemy.CancelMoveToPosition();
        }

        /// <summary>
        /// Unlike start, restart skips the initial wait and heads straight for the first waypoint.
        /// </summary>
        protected override void InternalRestartPatrol()
        {
            ResetPatrol();
            MoveToNextPosition();
        }

        protected override BasePatrolScript Clone(GameObject owner)
        {
            var lCreatedPatrolScript = owner.AddComponent<FixedPatrolScript>();
            // The positions array is assigned by reference, so the clone and this script share the
            // same array.
            lCreatedPatrolScript._positions = _positions;
            lCreatedPatrolScript._stayTime = _stayTime;
            return lCreatedPatrolScript;
        }
    }
}
