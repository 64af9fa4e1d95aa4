/*
 * Ties a Character to a BaseObjectLifetimeController so its starting state can be restored each
 * time the controller wakes it. Awake builds a Snapshot from InternalAwake, then subscribes to the
 * controller's awake, activate and sleep events. Each controller awake recovers the snapshot,
 * activation enables the Animator and records the current area, and sleep disables the Animator
 * and cancels movement, stun and the poison-end schedule. Movement is allowed only while the
 * controller is Activated, and it is clamped to the recorded area.
 */
using UnityEngine;
using peldador.Skyfish.AreaManagement;
using peldador.Skyfish.Snapshots;
using peldador.Utils;

namespace peldador.Skyfish.Characters
{
	[RequireComponent(typeof(BaseObjectLifetimeController))]
	public abstract class CharacterWithLifetime : Character
	{
        private BaseObjectLifetimeController mLifetimeController;
		private Area mCurrentArea;
		private Snapshot _mSnapshot;

		protected CharacterWithLifetime() {}

        public Snapshot Snapshot {
			get { return _mSnapshot; }
		}

		/// <summary>
		/// Movement also needs the lifetime controller in the Activated state, so a sleeping or
		/// not-yet-activated character stays put.
		/// </summary>
		protected override bool CanMove { get { return base.CanMove && mLifetimeController.CurrentState == ObjectLifetimeState.Activated; } }

        /// <summary>
        /// Sealed, so subclasses extend setup through InternalAwake. The snapshot is built before
        /// the controller events are hooked, so OnAwake finds it already set.
        /// </summary>
        protected sealed override void Awake()
        {
            base.Awake();
            _mSnapshot = InternalAwake();

            mLifetimeController = GetComponent<BaseObjectLifetimeController>();
            mLifetimeController.OnAwake += OnAwake;
            mLifetimeController.OnActivate += OnActivate;
            mLifetimeController.OnSleep += OnSleep;
        }

        /// <summary>
        /// Clamps x and z so the collider's half-size stays inside the area bounds; y is left as
        /// given. Example: area x from 0 to 10 with collider extents.x 1 gives a range of 1 to 9,
        /// so 12 becomes 9. Needs mCurrentArea, which is set only in OnActivate.
        /// </summary>
        protected override void MoveRigidbodyPosition(Vector3 newPosition) {
			Bounds areaBounds = mCurrentArea.Bounds;
			Bounds colliderBounds = SceneColliderContainer.Collider.bounds;
			newPosition.x = Mathf.Clamp(newPosition.x, areaBounds.min.x + colliderBounds.extents.x, areaBounds.max.x - colliderBounds.extents.x);
			newPosition.z = Mathf.Clamp(newPosition.z, areaBounds.min.z + colliderBounds.extents.z, areaBounds.max.z - colliderBounds.extents.z);

			base.MoveRigidbodyPosition(newPosition);
		}

        /// <summary>
        /// Each CacheModule gets the value read now, during Awake, paired with a setter that writes
        /// it back. Other modules reset IsDead, end poison, restore Animator states, set Idle and
        /// activate the GameObject. Subclasses call this base and add modules to the result.
        /// </summary>
        protected virtual Snapshot InternalAwake() {
			return new Snapshot(
				new GlobalPositionModule(transform),
				new GlobalScaleModule(transform),
				new ActionModule(() => { IsDead = false; }),
				new CacheModule<Direction>(CurrentLookingDirection, (Direction direction) => { CurrentLookingDirection = direction; }),
				new CacheModule<bool>(CanUpdateInternally, (bool lCanUpdateInternally) => { CanUpdateInternally = lCanUpdateInternally; }),
				new CacheModule<bool>(DetectCollisions, (bool lDetectCollisions) => { DetectCollisions = lDetectCollisions; }),
				new CacheModule<bool>(IsTravellingWithHook, (bool lIsTravellingWithHook) => { IsTravellingWithHook = lIsTravellingWithHook; }),
                new ActionModule(() => { TryEndPoisonEffect(false); }),
                new RestoreObjectStatesModule(Animator),
				new ActionModule(() => { StateMachine.SetState(CharacterStates.IDLE_STATE, false); }),
				new ActivateObjectModule(gameObject)
			);
		}

        protected virtual void OnActivate() {
			Animator.enabled = true;
			mCurrentArea = AreaManager.Instance.CurrentArea;
		}

		protected virtual void OnSleep() {
			Animator.enabled = false;
            CancelMoveToPosition();
            CancelStun();
            StopPoisonEndSchedule();
		}

        /// <summary>
        /// Deactivates the GameObject, then raises the controller's sleep event so the OnSleep
        /// cleanup runs.
        /// </summary>
        protected void Remove() {
			gameObject.SetActive(false);
			mLifetimeController.InvokeOnSleep();
		}

        /// <summary>
        /// Reached when an animation bridge sends the OnEndDying message; removal is the default
        /// end of a death.
        /// </summary>
        protected virtual void OnEndDying() {
			Remove();
		}

        /// <summary>
        /// Runs on every controller awake and restores the values captured in Awake.
        /// </summary>
        private void OnAwake()
        {
            _mSnapshot.Recover();
        }
    }
}
