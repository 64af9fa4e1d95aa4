/*
 * Base for enemy patrol behaviours: on activation it runs the subclass's SetupPatrol and then
 * starts patrolling, and on sleep it stops. One started flag guards start, stop and restart, so
 * each subclass hook runs only when the state really changes, and restart acts only from the
 * stopped state. Subclasses read the spawn position captured in Awake, the patrol speed taken from
 * the enemy, and an offset that GetOffset shortens against scene colliders. Clone builds a copy on
 * another object that keeps this script's anchor position and takes a new offset.
 */
using peldador.Skyfish.AreaManagement;
using peldador.Utils;
using UnityEngine;

namespace peldador.Skyfish.Characters.Enemies.IdleScripts
{
    // módulo responsável por criar algumas funções básicas para um script de patrulha
    public abstract class BasePatrolScript : BaseIdleScript
    {
        private bool mIsPatrolStarted = false;

        protected Vector3 OriginalPosition { get; private set; }
        protected Vector3 Offset { get; private set; }
        protected float MovementSpeed { get { return Enemy.PatrolMovementSpeed; } }

        /// <summary>
        /// base.Awake must run first because it assigns Enemy, which the state registration below
        /// needs. The position is captured once here, so later movement does not shift the patrol
        /// anchor.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            Enemy.StateMachine.AddState("Patrolling");
            OriginalPosition = transform.position;
        }

        protected abstract void SetupPatrol();

        protected abstract BasePatrolScript Clone(GameObject owner);

        private void StartPatrol()
        {
            if (!mIsPatrolStarted)
            {
                mIsPatrolStarted = true;
                InternalStartPatrol();
            }
        }

        public void StopPatrol()
        {
            if (mIsPatrolStarted)
            {
                mIsPatrolStarted = false;
                InternalStopPatrol();
            }
        }

        /// <summary>
        /// Restart uses its own hook rather than the start hook, so a subclass can resume
        /// differently, for example by walking straight back instead of waiting first.
        /// </summary>
        public void RestartPatrol()
        {
            if (!mIsPatrolStarted)
            {
                mIsPatrolStarted = true;
                InternalRestartPatrol();
            }
        }
        
        protected abstract void InternalStartPatrol();

        protected abstract void InternalStopPatrol();

        /// Call this function to tell the current script to behave as if it's beginning execution again
        protected abstract void InternalRestartPatrol();

        /// <summary>
        /// The clone's original position is overwritten with this script's, so it patrols around
        /// the same anchor, shifted by the given offset.
        /// </summary>
        public BasePatrolScript Clone(GameObject owner, Vector3 offset)
        {
            BasePatrolScript lCreatedBasePatrolScript = Clone(owner);
            lCreatedBasePatrolScript.OriginalPosition = OriginalPosition;
            lCreatedBasePatrolScript.Offset = offset;
            return lCreatedBasePatrolScript;
        }

        /// <summary>
        /// Returns the offset unchanged when it is empty or unobstructed. Otherwise it tests from
        /// referencePosition along the offset for its full length and, on a hit, returns a flat
        /// vector that reaches only to the hit point. For example, an offset of (4,0,0) blocked
        /// straight ahead at distance 2.5 yields about (2.5,0,0).
        /// </summary>
        protected Vector3 GetOffset(Vector3 referencePosition)
        {
            var lOffset = Offset;
            if (!Offset.IsEmpty())
            {
                CollisionTestResult lCollisionTest = CollisionTester.TestParallelCollisionWithLayer(referencePosition,
                                                                                        Offset,
                                                                                        Offset.magnitude,
                                                                                        Enemy.SceneColliderContainer.gameObject.layer,
                                                                                        Enemy.SceneColliderContainer.Collider.bounds,
                                                                                        AreaManager.Instance.CurrentArea);
                if (lCollisionTest.Hit)
                {
                    var lCollideVector = (lCollisionTest.Point - referencePosition).NormalizedIgnoringY();
                    lOffset = lCollideVector * lCollisionTest.Distance;
                    lOffset = lOffset.RemoveY();
                }
            }
            return lOffset;
        }

        /// <summary>
        /// Setup runs before start so subclasses can build their targets from the current offset
        /// before the first move.
        /// </summary>
        protected sealed override void OnActivate()
        {
            SetupPatrol();
            StartPatrol();
        }

        protected sealed override void OnSleep()
        {
            StopPatrol();
        }
    }
}
