/*
 * Drives enemy aggression and a staged attack cycle on top of CharacterWithLifetime.
 * InternalUpdate measures the horizontal squared distance to the main character, throttles that
 * check when the player is far, and toggles aggressive mode against the configured activation and
 * deactivation ranges. While aggressive and out of attack range, the enemy takes the Aggressive
 * state and InternalFixedUpdate moves it toward the player. In range it runs PreDelay,
 * Threatening, Attacking, PosAttack and PosDelay, and subclasses can hold each hook step until
 * they call the action passed in. CurrentAttackingState stays non-null for the whole cycle, which
 * blocks distance checks; hits, traps, hook attaches, sleep and death stop the delay schedules.
 */
using System;
using peldador.Skyfish.AreaManagement;
using peldador.Skyfish.Configurations;
using peldador.Skyfish.Weapons;
using peldador.Skyfish.Traps;
using UnityEngine;
using peldador.Utils;
using peldador.Utils.Pause;
using peldador.Skyfish.Characters.Enemies.IdleScripts;
using peldador.Skyfish.Snapshots;
using peldador.Skyfish.GamingSocialNetwork;

namespace peldador.Skyfish.Characters.Enemies
{
    [RequireComponent(typeof(Warner))]
    public abstract class BaseEnemy : CharacterWithLifetime {
        private const float OVERLAP_TEST_INTERVAL = 0.2f;
        private const float OVERLAP_TEST_Y_POSITION = 5;
        private const float OVERLAP_DEVIATION_TIME = 0.2f;

        private EnemyConfiguration _mConfiguration;
        /// <summary>
        /// Null whenever no attack cycle is running; read through CurrentAttackingState.
        /// </summary>
        private AttackingState? _mAttackingState;
        private bool mIsInAggressiveMode;
        /// <summary>
        /// Seconds left before the next distance check. It starts at -1 so the first update checks
        /// at once, and it stays negative while the player is near, so the check then runs every
        /// frame.
        /// </summary>
        private float mCurrentRemainingWaitingSecondsUntilDistanceCheck = -1;
        private int mEnemiesSceneLayerMask;

        /// <summary>
        /// Pending delay callbacks, kept so they can be paused, resumed and stopped when the attack
        /// is interrupted.
        /// </summary>
        private SchedulePayload mPreAttackDelaySchedule, mPosAttackDelaySchedule;
        private BasePatrolScript mPatrolScript;

        protected BaseEnemy() { }

        protected override Snapshot InternalAwake()
        {
            // Only makes sure some patrol script exists; mPatrolScript itself is filled later, in
            // OnActivate.
            var patrolScript = GetComponent<BasePatrolScript>();
            if (patrolScript == null)
            {
                gameObject.AddComponent<StandStillPatrolScript>();
            }

            // Bit mask holding only the EnemiesScene layer, used by the raycast in
            // IsOtherEnemyInWay.
            var enemiesSceneLayer = LayerMask.NameToLayer("EnemiesScene");
            mEnemiesSceneLayerMask = 1 << enemiesSceneLayer;

            // Adds the two states this class sets by name, alongside the CharacterStates ones.
            StateMachine.AddState("Attacking");
            StateMachine.AddState("Aggressive");

            StateMachine.OnStateChanged += OnStateChanged;
            // KnockbackReceiver may be absent; then knockbacks do not turn the enemy.
            if (KnockbackReceiver != null)
            {
                KnockbackReceiver.Received += OnKnockbackReceived;
            }

            // Base modules come first, then life, the aggressive flag as read now (false at Awake)
            // and a call that clears any attack in progress and its schedules.
            var snapshot = base.InternalAwake();
            snapshot.AddModules(
                new RestoreLifeModule(this),
                new CacheModule<bool>(mIsInAggressiveMode, (bool lIsInAggressiveMode) => { mIsInAggressiveMode = lIsInAggressiveMode; }),
                new ActionModule(OnFreeAnotherAttack)
            );
            return snapshot;
        }

        /// <summary>
        /// Turns the enemy toward where the hit came from: the knockback direction's angle on the
        /// x-z plane minus pi points back along it.
        /// </summary>
        private void OnKnockbackReceived(KnockbackReceiver knockbackReceiver, Vector3 normalizedDirection, bool applyStun)
        {
            var angle = peldador.Skyfish.VectorExtensions.GetAngle(new Vector2(normalizedDirection.x, normalizedDirection.z));
            CurrentLookingDirection = DirectionExtensions.GetDirectionFromAngleFor2Directions(angle - Mathf.PI);
        }

        /// <summary>
        /// Stun or damage halts patrol; InternalUpdate restarts it when the enemy is not
        /// aggressive.
        /// </summary>
        private void OnStateChanged(StateMachineManager stateMachine) {
			if (stateMachine.CurrentState.Equals(CharacterStates.STUNNED_STATE) || stateMachine.CurrentState.Equals(CharacterStates.DAMAGED_STATE))
			{
				TryStopPatrol();
			}
		}

        /// <summary>
        /// Keeps the player's hooks from colliding physically with this enemy's scene collider;
        /// subscribed in Start and unsubscribed in OnDestroy.
        /// </summary>
        protected virtual void OnHookCreated(Hook hook) {
            Physics.IgnoreCollision(hook.SceneCollider, SceneColliderContainer.Collider);
        }

        protected override void Start() {
            base.Start();

            MainCharacter.Instance.FishingRod.HookCreated += OnHookCreated;
        }

        /////////////AGGRESSIVE MANAGEMENT
        protected void ActivateAggressiveMode()
        {
            mIsInAggressiveMode = true;
            InvokeAggressiveStateChanged();
        }

        /// <summary>
        /// Does nothing while an attack cycle runs. Otherwise a dead main character ends aggression
        /// and resumes patrol; an expired wait triggers the distance evaluation; any other frame
        /// counts the wait down by the frame time.
        /// </summary>
        protected override void InternalUpdate()
        {
            if (CurrentAttackingState == null)
            {
                if (MainCharacter.Instance.IsDead)
                {
                    if (mIsInAggressiveMode)
                    {
                        DisableAggressiveMode();
                        TryRestartPatrol();
                    }
                }
                else if (mCurrentRemainingWaitingSecondsUntilDistanceCheck < 0)
                {
                    var squaredLocalDistanceFromMainCharacter = GetSquaredDistanceFromMainCharacter();

                    var squaredAggressiveActivationRange = Configuration.SquaredAggressiveActivationRange;
                    var squaredAggressiveDeactivationRange = Configuration.SquaredAggressiveDeactivationRange;

                    if (squaredAggressiveActivationRange.HasValue)
                    {
                        // Beyond twice the activation range (four times its square), the next
                        // check waits round(squared distance / squared range) / 6 seconds.
                        // Example: range 5 gives 25; at distance 15 the square 225 exceeds 100,
                        // and 225 / 25 = 9 gives a 1.5 s wait. The rest of this check still runs
                        // this frame.
                        var squaredDoubleActivationRange = squaredAggressiveActivationRange * 4;
                        if (squaredDoubleActivationRange.HasValue && squaredLocalDistanceFromMainCharacter > squaredDoubleActivationRange.Value)
                        {
                            mCurrentRemainingWaitingSecondsUntilDistanceCheck = Mathf.Round(squaredLocalDistanceFromMainCharacter / squaredAggressiveActivationRange.Value) / 6;
                        }
                    }

                    if (!mIsInAggressiveMode)
                    {
                        // With no activation range, the enemy turns aggressive at any distance.
                        if (!squaredAggressiveActivationRange.HasValue || squaredLocalDistanceFromMainCharacter <= squaredAggressiveActivationRange.Value)
                            ActivateAggressiveMode();
                    }

                    if (mIsInAggressiveMode)
                    {
                        // With no deactivation range, distance never ends aggression; only the
                        // main character's death does.
                        if (squaredAggressiveDeactivationRange.HasValue && squaredLocalDistanceFromMainCharacter >= squaredAggressiveDeactivationRange.Value)
                        {
                            DisableAggressiveMode();
                        }
                    }

                    if (mIsInAggressiveMode)
                    {
                        TryStopPatrol();

                        var squaredAttackRange = Configuration.SquaredAttackRange;
                        // Out of attack range the enemy chases through the Aggressive state, which
                        // InternalFixedUpdate acts on. With no attack range set, it attacks at any
                        // distance.
                        if (squaredAttackRange.HasValue && squaredLocalDistanceFromMainCharacter > squaredAttackRange.Value)
                        {
                            CurrentAttackingState = null;
                            StateMachine.SetState("Aggressive", false);
                        }
                        else
                        {
                            // Starts a cycle. A delay approximately equal to zero skips the
                            // scheduler and continues in this same frame.
                            StateMachine.SetState(CharacterStates.IDLE_STATE, false);
                            CurrentAttackingState = AttackingState.PreDelay;
                            var preAttackDelay = Configuration.PreAttackDelay;
                            if (!Mathf.Approximately(preAttackDelay, 0))
                            {
                                mPreAttackDelaySchedule = GameTimeScheduler.Schedule(GameTimeScheduler.ScheduleType.Normal, () => CallOnAfterPreAttackDelay(), 1, preAttackDelay);
                            }
                            else
                            {
                                CallOnAfterPreAttackDelay();
                            }
                        }
                    }
                    else
                    {
                        // Not aggressive, so patrol resumes; TryRestartPatrol and TryStopPatrol do
                        // nothing when no patrol script was found.
                        TryRestartPatrol();
                    }
                }
                else
                {
                    mCurrentRemainingWaitingSecondsUntilDistanceCheck -= Time.deltaTime;
                }
            }
        }

        /// <summary>
        /// Casts an unbounded ray from this x-z position at the fixed test height, hitting only the
        /// EnemiesScene layer. Returns true when anything on that layer lies along the direction.
        /// </summary>
        private bool IsOtherEnemyInWay(Vector3 normalizedDirection) {
			RaycastHit raycastHit;
            var position = transform.position;
            var origin = new Vector3(position.x, OVERLAP_TEST_Y_POSITION, transform.position.z);
            return Physics.Raycast(origin, normalizedDirection, out raycastHit, float.PositiveInfinity, mEnemiesSceneLayerMask);
		}

        /// <summary>
        /// Also returns the enemy to Idle, which stops the chase in InternalFixedUpdate.
        /// </summary>
        private void DisableAggressiveMode()
        {
            mIsInAggressiveMode = false;
            StateMachine.SetState(CharacterStates.IDLE_STATE, false);
            InvokeAggressiveStateChanged();
        }

		/// <summary>
		/// Subclasses learn of every aggression change through OnAggroStateChanged.
		/// </summary>
		private void InvokeAggressiveStateChanged() {
			OnAggroStateChanged(mIsInAggressiveMode);
		}

		protected virtual void OnAggroStateChanged(bool value) {}

		private void TryRestartPatrol() {
			if (mPatrolScript != null)
				mPatrolScript.RestartPatrol();
		}

		private void TryStopPatrol() {
			if (mPatrolScript != null)
				mPatrolScript.StopPatrol();
		}

		/// <summary>
		/// Either schedule may be null if it was never started.
		/// </summary>
		private void StopSchedules() {
            if(mPreAttackDelaySchedule != null)
                mPreAttackDelaySchedule.Stop();
			if (mPosAttackDelaySchedule != null)
                mPosAttackDelaySchedule.Stop();
		}

		protected float GetSquaredDistanceFromMainCharacter() { return GetDifferenceVectorFromMainCharacter().sqrMagnitude; }

		/// <summary>
		/// Offset toward the main character with y zeroed, so ranges are measured on the ground
		/// plane. Squared lengths avoid a square root and are compared against squared ranges.
		/// </summary>
		protected Vector3 GetDifferenceVectorFromMainCharacter() {
			var playerPosition = MainCharacter.Instance.Position;
            var vector = playerPosition - Position;
            vector.y = 0;
            return vector;
        }

		/// <summary>
		/// Hands a continuation to the subclass. On false the attack starts now; otherwise it waits
		/// until the subclass calls the action.
		/// </summary>
		private void CallOnAfterPreAttackDelay() {
			CurrentAttackingState = AttackingState.Threatening;

			Action updateAction = () => CallOnAttack();
			if (!OnAfterPreAttackDelay(updateAction))
				updateAction();
		}

		/// <summary>
		/// Ends or interrupts a cycle: pending delays stop and the state clears, so InternalUpdate
		/// can start a new cycle.
		/// </summary>
		protected virtual void OnFreeAnotherAttack() {
            StopSchedules();
            CurrentAttackingState = null;
		}

		/// <summary>
		/// Hits, trap hits and hook attaches cancel the current attack before the base handling.
		/// </summary>
		public override bool OnCharacterHit(Transform referenceTransform, Collider referenceCollider, int damage, float? knockbackDistanceOverride, bool applyStun, Action<Character> afterKnockbackAction) {
			OnFreeAnotherAttack();
			return base.OnCharacterHit(referenceTransform, referenceCollider, damage, knockbackDistanceOverride, applyStun, afterKnockbackAction);
		}

		public override bool OnTrapHit(Trap trap, Collider referenceCollider) {
			OnFreeAnotherAttack();
            return base.OnTrapHit(trap, referenceCollider);
		}

		public override bool OnHookAttach(Hook hook) {
			OnFreeAnotherAttack();
            return base.OnHookAttach(hook);
		}

		/// <summary>
		/// Sets the Attacking state, then gives the subclass OnAttack; CallOnBeforePosAttackDelay
		/// runs now on false, or later through the action.
		/// </summary>
		private void CallOnAttack() {
            StateMachine.SetState("Attacking", true);
            CurrentAttackingState = AttackingState.Attacking;
			if (!OnAttack(CallOnBeforePosAttackDelay))
				CallOnBeforePosAttackDelay();
		}

		/// <summary>
		/// Back to Idle while the subclass finishes; CallPosAttackDelay continues the chain.
		/// </summary>
		private void CallOnBeforePosAttackDelay() {
            StateMachine.SetState(CharacterStates.IDLE_STATE, false);
            CurrentAttackingState = AttackingState.PosAttack;
			if (!OnBeforePosAttackDelay(CallPosAttackDelay))
				CallPosAttackDelay();
		}

		/// <summary>
		/// Uses the same zero-delay shortcut as the pre-attack delay.
		/// </summary>
		private void CallPosAttackDelay() {
            CurrentAttackingState = AttackingState.PosDelay;
            var posAttackDelay = Configuration.PosAttackDelay;
            if (!Mathf.Approximately(posAttackDelay, 0))
            {
                mPosAttackDelaySchedule = GameTimeScheduler.Schedule(GameTimeScheduler.ScheduleType.Normal, () => CallAfterPosAttackDelay(), 1, posAttackDelay);
            }
			else {
				CallAfterPosAttackDelay();
			}
		}

		/// <summary>
		/// The state clears before OnAfterPosAttackDelay, so a subclass already sees the enemy free
		/// to attack again.
		/// </summary>
		private void CallAfterPosAttackDelay() {
			OnFreeAnotherAttack();
			OnAfterPosAttackDelay();
		}

        /// <summary>
        /// Returns true when the subclass takes over; it then has to call {hangUpAction}
        /// to go on with CallOnAttack. Returns false to go on at once.
        /// </summary>
        protected abstract bool OnAfterPreAttackDelay(Action hangUpAction);

        /// <summary>
        /// Returns true when the subclass takes over; it then has to call {hangUpAction}
        /// to go on with CallOnBeforePosAttackDelay. Returns false to go on at once.
        /// </summary>
        protected abstract bool OnAttack(Action hangUpAction);

        /// <summary>
        /// Returns true when the subclass takes over; it then has to call {hangUpAction}
        /// to go on with CallPosAttackDelay. Returns false to go on at once.
        /// </summary>
        protected abstract bool OnBeforePosAttackDelay(Action hangUpAction);

        /// <summary>
        /// Called once per completed cycle, after the post-attack delay.
        /// </summary>
        protected abstract void OnAfterPosAttackDelay();
        /// <summary>
        /// Only this class advances it; subclasses read it to learn the current stage.
        /// </summary>
        protected System.Nullable<AttackingState> CurrentAttackingState {
			get { return _mAttackingState; }
			private set { _mAttackingState = value; }
		}
		/// <summary>
		/// Chase speed, passed through LimitToPoisonedVelocity.
		/// </summary>
		protected virtual float AggressiveSpeedMovement { get { return LimitToPoisonedVelocity(Configuration.AggressiveSpeedMovement); } }

        public virtual float PatrolMovementSpeed {
			get { return LimitToPoisonedVelocity(Configuration.NormalSpeedMovement); }
		}

        /// <summary>
        /// Looked up on each access by the enemy's runtime type.
        /// </summary>
        public EnemyConfiguration Configuration { get {
			return CharactersConfigurations.GetCharacterConfiguration<EnemyConfiguration>(GetType());
		} }

		/// <summary>
		/// While free and in the Aggressive state, moves toward the main character each physics
		/// step by the horizontal unit direction times the distortion scale, the chase speed and
		/// the fixed step time.
		/// </summary>
		protected override void InternalFixedUpdate()
		{
			if (CurrentAttackingState == null)
			{
				if (StateMachine.CurrentState.Equals("Aggressive")) {
					
					var vector = MainCharacter.Instance.Position - Position;
                    var normalized = vector.NormalizedIgnoringY();
					var scale = normalized.GetDistortionScale();
					MoveAutoDirection(normalized * scale * AggressiveSpeedMovement * Time.fixedDeltaTime);
				}
			}
		}

		/// <summary>
		/// The patrol script is fetched again on every activation.
		/// </summary>
		protected override void OnActivate() {
			base.OnActivate();
			mPatrolScript = SafeBehaviourManager.GetComponent<BasePatrolScript>(gameObject);
		}

        /// <summary>
        /// Stops pending delays so no attack step fires while asleep.
        /// </summary>
        protected override void OnSleep()
        {
            base.OnSleep();
            StopSchedules();
        }

		/// <summary>
		/// MainCharacter may already be gone when this enemy is destroyed, so the unsubscribe is
		/// guarded.
		/// </summary>
		protected override void OnDestroy() {
			base.OnDestroy();
            StopSchedules();
            if (MainCharacter.Instance != null)
                MainCharacter.Instance.FishingRod.HookCreated -= OnHookCreated;
		}

		/// <summary>
		/// Stops any attack delays, notifies the Warner with true, plays the generic death sound
		/// and reports an achievement.
		/// </summary>
		protected override void OnDeath() {
            base.OnDeath();
            StopSchedules();

            GetComponent<Warner>().OnClearStateChanged(true);
			SoundManager.PlayEnemyGenericDeath(this.transform.position);
			SocialNetwork.ReportAchievement(Achievements.Achievement16);
		}

        /// <summary>
        /// Pause is mirrored onto both delay schedules before the base handling.
        /// </summary>
        protected override void OnPauseStateChanged(PausableBehaviour pausableBehaviour)
        {
            if(mPreAttackDelaySchedule != null)
                mPreAttackDelaySchedule.Paused = pausableBehaviour.IsPaused;
            if(mPosAttackDelaySchedule != null)
                mPosAttackDelaySchedule.Paused = pausableBehaviour.IsPaused;
            base.OnPauseStateChanged(pausableBehaviour);
        }
    }
}
