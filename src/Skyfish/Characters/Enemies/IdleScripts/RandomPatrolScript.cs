/*
 * Makes an enemy wander at random inside a flat rectangle set relative to its spawn point. At each
 * decision it either stands idle for a random time between the minimum and the maximum, or walks
 * to a random point inside the rectangle. Both branches call DoPatrol again when they finish, so
 * the cycle continues until the patrol stops. Only the idle wait is a scheduled timer, so only
 * that wait follows pause changes and is stopped on stop and on destroy.
 */
using peldador.Skyfish.VelocityProviders;
using peldador.Utils;
using UnityEngine;
using peldador.Utils.Pause;

namespace peldador.Skyfish.Characters.Enemies.IdleScripts
{
    // script responsável por fazer os enemies se movimentar randomicamente na área especificada
    // pra isso, basta passar 2 pontos delimitando a área na variável bottomleft e topright
    public sealed class RandomPatrolScript : BasePatrolScript
    {
        [SerializeField] private Vector3 _bottomLeftPatrolLocalPosition;
        [SerializeField] private Vector3 _topRightPatrolLocalPosition;
        [SerializeField] private float _minimumIdleTime;
        [SerializeField] private float _maximumIdleTime;
        [SerializeField] [Range(0f,1f)] private float _movementPercentChance;
        
        /// <summary>
        /// World-space rectangle built by SetupPatrol. Only its x and z extents are used when
        /// picking targets.
        /// </summary>
        private Bounds mAreaToSortBounds;
        private SchedulePayload mStillSchedulePayload;

        public Vector3 BottomLeftPatrolLocalPosition { get { return _bottomLeftPatrolLocalPosition; } }
        public Vector3 TopRightPatrolLocalPosition { get { return _topRightPatrolLocalPosition; } }
        private float MovementPercentChance { get { return _movementPercentChance; } }
        private float StayStillPercentChance { get { return 1 - MovementPercentChance; } }

        private bool mIsPatrolStopped;

        /// <summary>
        /// Returns MoveToNext when a roll between 0 and 1 is at most the movement chance, so a
        /// chance of 0.7 moves about seven times in ten.
        /// </summary>
        private PatrolAction SortAction()
        {
            var lSortedNumber = Random.Range(0, 1f);
            return lSortedNumber <= _movementPercentChance ? PatrolAction.MoveToNext : PatrolAction.Still;
        }

        private float SortIdleTime()
        {
            return Random.Range(_minimumIdleTime, _maximumIdleTime);
        }

        /// <summary>
        /// The target keeps the enemy's current height and ignores the height of the area bounds.
        /// </summary>
        private Vector3 SortNextPosition()
        {
            var lSortedX = Random.Range(mAreaToSortBounds.min.x, mAreaToSortBounds.max.x);
            var lSortedZ = Random.Range(mAreaToSortBounds.min.z, mAreaToSortBounds.max.z);

            return new Vector3(lSortedX, transform.position.y, lSortedZ);
        }

        private void MoveToSortedPosition()
        {
            Vector3 lToPosition = SortNextPosition();

            Enemy.MoveToPosition(new FixedFollowerVelocityProvider(MovementSpeed, Enemy.Position, lToPosition), DoPatrol, true);
            Enemy.StateMachine.SetState("Patrolling", false);
        }

        /// <summary>
        /// Core loop: standing still schedules this method to run again after the idle time, and
        /// moving passes it as the arrival callback.
        /// </summary>
        private void DoPatrol()
        {
            switch (SortAction())
            {
                case PatrolAction.Still:
                    Enemy.StateMachine.SetState("Idle", false);
                    Enemy.Stop();
                    var lSortedIdleTime = SortIdleTime();
                    mStillSchedulePayload = GameTimeScheduler.Schedule(GameTimeScheduler.ScheduleType.Normal, DoPatrol, 1, lSortedIdleTime);
                    break;
                case PatrolAction.MoveToNext:
                    MoveToSortedPosition();
                    break;
            }
        }

        private void StopStillSchedule()
        {
            StopSchedules();
        }

        private void StopSchedules()
        {
            if (mStillSchedulePayload != null)
            {
                mStillSchedulePayload.Stop();
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            StopSchedules();
        }

        protected override void OnPauseStateChanged(PausableBehaviour pausableBehaviour)
        {
            if (mStillSchedulePayload != null)
            {
                mStillSchedulePayload.Paused = pausableBehaviour.IsPaused;
            }
        }

        /// <summary>
        /// Builds the bounds from the two corners with zero height. For example, spawn (10,0,10),
        /// bottom-left (-2,0,-3) and top-right (4,0,5) give a size of (6,0,8) and a centre of
        /// (11,0,11), so x ranges from 8 to 14 and z from 7 to 15.
        /// </summary>
        protected override void SetupPatrol()
        {
            var lBottomLeft = OriginalPosition + BottomLeftPatrolLocalPosition;
            var lSize = new Vector3(TopRightPatrolLocalPosition.x - BottomLeftPatrolLocalPosition.x,
                                           0,
                                           TopRightPatrolLocalPosition.z - BottomLeftPatrolLocalPosition.z);
            var lCenter = lBottomLeft + (lSize / 2);
            mAreaToSortBounds = new Bounds(lCenter, lSize);
        }

        protected override void InternalStartPatrol()
        {
            DoPatrol();
        }

        protected override void InternalStopPatrol()
        {
            StopStillSchedule();
            Enemy.CancelMoveToPosition();
        }

        /// <summary>
        /// Restart skips the roll and walks straight to a new random point.
        /// </summary>
        protected override void InternalRestartPatrol()
        {
            MoveToSortedPosition();
        }

        protected override BasePatrolScript Clone(GameObject owner)
        {
            var lCreatedRandomPatrolScript = owner.AddComponent<RandomPatrolScript>();
            // All serialized settings are copied as values. The area bounds are rebuilt when the
            // clone is set up.
            lCreatedRandomPatrolScript._bottomLeftPatrolLocalPosition = _bottomLeftPatrolLocalPosition;
            lCreatedRandomPatrolScript._topRightPatrolLocalPosition = _topRightPatrolLocalPosition;
            lCreatedRandomPatrolScript._minimumIdleTime = _minimumIdleTime;
            lCreatedRandomPatrolScript._maximumIdleTime = _maximumIdleTime;
            lCreatedRandomPatrolScript._movementPercentChance = _movementPercentChance;
            
            return lCreatedRandomPatrolScript;
        }

        private enum PatrolAction
        {
            Still,
            MoveToNext
        }
    }
}
