/*
 * Base behaviour for game characters. Awake wires each one to its pausable component, a created
 * rigidbody, two named child collider containers and a four-state machine. Each physics step then
 * moves the character either along a move-to provider toward a destination or by its own velocity.
 * Hits from traps or other characters share one path: it cancels any move-to, takes damage, and
 * then either knocks back through Damaged to Idle or switches to Dead. Stun and poison end through
 * game-time schedules that pause with the behaviour and are stopped on destroy. Hook pulling and
 * hook travel turn off internal updates and collisions while they run and restore them when they
 * finish.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using peldador.Utils;
using peldador.Utils.Pause;
using peldador.Skyfish.Props;
using peldador.Skyfish.Traps;
using peldador.Skyfish.Weapons;
using peldador.Skyfish.Effects;
using peldador.Skyfish.Effects.ShaderEffects;
using peldador.Skyfish.VelocityProviders;
using peldador.Skyfish.HookPullable;
using peldador.Skyfish.GamingSocialNetwork;

namespace  peldador.Skyfish.Characters{

	/// <summary>
	/// Awake reads PausableBehaviour with GetComponent and subscribes to it without a null check,
	/// so the component must be present.
	/// </summary>
	[RequireComponent(typeof(PausableBehaviour))]
	[DisallowMultipleComponent]
	public abstract class Character : MonoBehaviour, IHookPullable {
		/// <summary>
		/// Awake looks up children with these names and takes a ColliderContainer from each;
		/// DetectCollisions and Bounds dereference both containers.
		/// </summary>
		private const string SCENE_COLLIDER_CONTAINER = "SceneCollider";
		private const string COMBAT_COLLIDER_CONTAINER = "CombatCollider";

		/// <summary>
		/// Drag per second, used only in the free-movement branch of FixedUpdate; at zero the
		/// clamped subtraction leaves velocity unchanged, e.g. x 3 stays 3.
		/// </summary>
		private const float DRAG_PER_SECOND = 0f;
		/// <summary>
		/// Animator speed while poisoned; the speed from before the poison is saved in
		/// ApplyPoisonEffect and restored when the poison ends.
		/// </summary>
		private const float POISONED_ANIMATOR_VELOCITY = 0.5f;
		/// <summary>
		/// Factor applied by LimitToPoisonedVelocity while poisoned, so a speed of 4 becomes 2.
		/// </summary>
		private const float POISONED_VELOCITY_MULTIPLIER = 0.5f;

		#region Delegates and Events
		public delegate void CharacterHandler(Character character);
		public event CharacterHandler Death;
		public event CharacterHandler LifeChanged;
		public event CharacterHandler DamageTook;
		
		public delegate void CharacterParentChangedHandler(Character character, Transform newParent);
		public event CharacterParentChangedHandler ParentChanged;
		#endregion

		#region public properties
		[SerializeField]
		private Direction _currentDirection;
		/// <summary>
		/// Setting a different direction pushes it to every BaseCharacterPiece in the children,
		/// inactive ones included; assigning the current value does nothing.
		/// </summary>
		public Direction CurrentLookingDirection {
			get {
				return _currentDirection;
			}
			set {
				if (_currentDirection != value) {
					_currentDirection = value;
					OnDirectionChanged(value);
				}
			}
		}
		
		public Bounds CameraBounds {
			get {
				return Bounds.ConvertYToZ(transform.position.z);
			}
		}
		
		public Vector3 Position {
			get {
				return transform.position;
			}
			set {
				transform.position = value;
			}
		}
		
		private Vector3 _mVelocity;
		public Vector3 Velocity {
			get {
				return _mVelocity;
			}
			set {
				_mVelocity = value;
			}
		}

		/// <summary>
		/// Set by ApplyPoisonEffect and cleared by TryEndPoisonEffect; it controls the velocity
		/// factor and the animator speed.
		/// </summary>
		public bool IsPoisoned { get; private set; }

		/// <summary>
		/// Captured in Awake from the serialized direction; ResetToStartingDirection restores it.
		/// </summary>
		private Direction mStartingDirection;

		public Transform Parent {
			get {
				return transform.parent;
			}
			// Reparents only on an actual change, then raises ParentChanged with the new parent,
			// which may be null.
			set {
				bool hasChanged = false;
				
				if (transform.parent != value) {
					hasChanged = true;
				}
				
				if (hasChanged) {
					transform.parent = value;
					
					if (ParentChanged != null) {
						ParentChanged(this, value);
					}
				}
			}
		}
		#endregion
		
		#region protected members
		/// <summary>
		/// Every name returned here is reset on the Animator at each state change, so a trigger
		/// left unconsumed in the previous state is cleared.
		/// </summary>
		protected abstract IEnumerable<string> GetAnimationTriggers ();
		
		// Flags
		private bool mIsInStun;

		/// <summary>
		/// Mirrors the enabled state last written to both collider containers through
		/// DetectCollisions.
		/// </summary>
		private bool _mDetectCollisions = true;
		
		private bool _mIsMovingToPosition;
		
		private bool _mCanUpdateInternally = true;
		
		// Main properties
		private int _mCurrentLife;
		private Animator _mAnimator;

		public int CurrentLife {
			get {
				return _mCurrentLife;
			}
			// Clamped at 0, so damage beyond the remaining life stores 0 (3 minus 5 stores 0);
			// LifeChanged fires only when the stored value actually changes.
			set {
				int newLife = Mathf.Max (0, value);
				bool hasChanged = _mCurrentLife != newLife;
				_mCurrentLife = newLife;
				
				if (hasChanged && LifeChanged != null) {
					LifeChanged (this);
				}
			}
		}

		// Structure
		private ColliderContainer _mSceneColliderContainer;
		private ColliderContainer _mCombatColliderContainer;
		/// <summary>
		/// Scene collider bounds, available once Awake has found the container.
		/// </summary>
		public Bounds Bounds {
			get {
				return SceneColliderContainer.Collider.bounds;
			}
		}
		public ColliderContainer SceneColliderContainer {
			get {
				return _mSceneColliderContainer;
			}
		}
		public ColliderContainer CombatColliderContainer {
			get {
				return _mCombatColliderContainer;
			}
		}
		/// <summary>
		/// Optional component; when it is absent, ReceiveKnockback skips the knockback and runs its
		/// end callback at once.
		/// </summary>
		private KnockbackReceiver _mKnockbackReceiver;
		public KnockbackReceiver KnockbackReceiver {
			get {
				return _mKnockbackReceiver;
			}
		}
		/// <summary>
		/// Cleared during stun, hook pulling and hook travel, and on death. It gates
		/// InternalUpdate, InternalFixedUpdate and InternalLateUpdate, but not the move-to or
		/// velocity movement in FixedUpdate.
		/// </summary>
		public bool CanUpdateInternally {
			get {
				return _mCanUpdateInternally;
			}
			set {
				_mCanUpdateInternally = value;
			}
		}
		public bool DetectCollisions {
			get {
				return _mDetectCollisions;
			}
			// Toggles the scene and combat colliders together.
			set {
				_mDetectCollisions = value;
				
				_mCombatColliderContainer.Collider.enabled = value;
				_mSceneColliderContainer.Collider.enabled = value;
			}
		}

		/// <summary>
		/// Created with the object, so it exists before Awake adds the four states.
		/// </summary>
		private StateMachineManager _mStateMachine = new StateMachineManager();
		public StateMachineManager StateMachine {
			get {
				return _mStateMachine;
			}
		}

		/// <summary>
		/// Set in OnDeath; it makes CanMove false and makes OnHitTook ignore later hits.
		/// </summary>
		public bool IsDead { get; protected set; }

		private Rigidbody _mRigidbody;
		
		// Behaviour lifecycle handling
		private PausableBehaviour _mPausableBehaviour;

		// Timer controlling
		private SchedulePayload mStunSchedulePayload;
		private SchedulePayload mPoisonEffectSchedulePayload;
		
		// Move to positions
		protected bool IsTravellingWithHook { get; set; }

		/// <summary>
		/// Target of the current move-to, read on each fixed step while IsMovingToPosition is set.
		/// </summary>
		private IMoveToProvider mMoveToProvider;
		
		/// <summary>
		/// MoveToPosition sets at most one of these two providers; the velocity provider wins if
		/// the target implements both interfaces.
		/// </summary>
		private IVelocityProvider mVelocityProvider;
		
		private ICurrentPositionProvider mCurrentPositionProvider;
		
		private Vector3 mMoveToStartPosition;
		
		/// <summary>
		/// Time cap for the current move-to, set only for time-stoppable providers; when it is
		/// null, the move ends only on arrival.
		/// </summary>
		private float? mMoveToTime;
		
		private float mMoveToCurrentTime;
		
		/// <summary>
		/// Height captured in Awake; the end of every FixedUpdate moves the rigidbody back to this
		/// Y.
		/// </summary>
		private float mYPosition;
		
		/// <summary>
		/// Saved only when poison is first applied, so applying poison again does not overwrite it
		/// with the slowed speed.
		/// </summary>
		private float mNormalAnimatorVelocity;
		
		private bool mMoveToPositionEnforceDirection;
		
		/// <summary>
		/// End callbacks collected by ApplyTemporaryPoisonEffect, run or discarded and then cleared
		/// when the poison ends.
		/// </summary>
		private List<System.Action> mOnPoisonEndActions = new List<Action>();

		/// <summary>
		/// Runs after Stop on arrival or timeout; CancelMoveToPosition clears it.
		/// </summary>
		private System.Action mOnReachAction;
		public ShaderEffectCentral ShaderEffectCentral { get; private set; }
		
		private SingleChannelTintApplyEffect mSingleChannelTintApplyEffect;
		
		protected bool IsMovingToPosition {
			get {
				return _mIsMovingToPosition;
			}
			private set {
				_mIsMovingToPosition = value;
			}
		}
		public PausableBehaviour PausableBehaviour {
			get {
				return _mPausableBehaviour;
			}
		}

		protected Animator Animator {
			get {
				return _mAnimator;
			}
			// Each assignment calls OnAnimatorSet, so subclasses can configure the animator once
			// it is found.
			private set {
				_mAnimator = value;
				OnAnimatorSet();
			}
		}
		
		private void OnDirectionChanged (Direction direction) {
			var array = GetComponentsInChildren<BaseCharacterPiece>(true);
			foreach (var item in array) {
				item.CurrentDirection = direction;
			}
		}

		protected Rigidbody Rigidbody {
			get {
				return _mRigidbody;
			}
		}
		#endregion
		
		/// <summary>
		/// The Animator is assigned before the first SetState, because OnStateChanged resets
		/// triggers on it.
		/// </summary>
		protected virtual void Awake() {
			mStartingDirection = _currentDirection;
			
			// Instantiate lifecycle behaviour
			_mPausableBehaviour = GetComponent<PausableBehaviour> ();
			// Keeps the stun and poison schedule payloads paused in step with this behaviour.
			_mPausableBehaviour.PauseStateChanged += OnPauseStateChanged;
			
			// Handle physics
			_mRigidbody = RigidbodyFabric.Create (gameObject);
			
			// Get flags and observer entities
			_mKnockbackReceiver = GetComponent<KnockbackReceiver> ();
			
			// Handle structure
			_mSceneColliderContainer = transform.FindChild (SCENE_COLLIDER_CONTAINER, true).GetComponent<ColliderContainer> ();
			_mCombatColliderContainer = transform.FindChild (COMBAT_COLLIDER_CONTAINER, true).GetComponent<ColliderContainer> ();

			// Handle states
			StateMachine.AddState ("Idle");
			StateMachine.AddState ("Stunned");
			StateMachine.AddState ("Damaged");
			StateMachine.AddState ("Dead");
			StateMachine.OnStateChanged += OnStateChanged;
			
			//Animations
			Animator = GetComponentInChildren<Animator> ();
			
			gameObject.AddComponent<TreeInteractor> ();
			gameObject.AddComponent<BushInteractor> ();
			
			StateMachine.SetState ("Idle", false);
			
			// Save position
			mYPosition = transform.position.y;
			
			ShaderEffectCentral = gameObject.AddComponent<ShaderEffectCentral>();
		}

		protected virtual void OnAnimatorSet() {
		}
		
		public void ResetToStartingDirection() {
			CurrentLookingDirection = mStartingDirection;
		}

		private void OnStateChanged (StateMachineManager stateMachine) {
			ResetTriggers ();
			InternalOnStateChanged (stateMachine);
		}
		
		protected void ResetTriggers () {
			var animationTriggerNames = GetAnimationTriggers ();

			foreach (String triggerName in animationTriggerNames) {
				Animator.ResetTrigger (triggerName);
			}
		}

		protected abstract void InternalOnStateChanged(StateMachineManager stateMachine);

		/// <summary>
		/// Copies the pause flag onto any live stun or poison schedule, so their timers do not run
		/// while the character is paused.
		/// </summary>
		protected virtual void OnPauseStateChanged (PausableBehaviour pausableBehaviour) {
			if (mStunSchedulePayload != null) {
				mStunSchedulePayload.Paused = pausableBehaviour.IsPaused;
			}
			
			if (mPoisonEffectSchedulePayload != null) {
				mPoisonEffectSchedulePayload.Paused = pausableBehaviour.IsPaused;
			}
		}
		
		protected virtual void InternalFixedUpdate () {
		}
		
		protected virtual void InternalLateUpdate () {
		}
		
		/// <summary>
		/// Marks the character dead and turns off both colliders before ending the stun and raising
		/// Death; IsDead alone already blocks movement through CanMove.
		/// </summary>
		protected virtual void OnDeath() {
			IsDead = true;
			CanUpdateInternally = false;
			DetectCollisions = false;
			CancelStun ();
			
			if (Death != null) {
				Death (this);	
			}
		}
		
		/// <summary>
		/// Pushes the initial direction to the character pieces once, because the setter only does
		/// so when the direction changes.
		/// </summary>
		protected virtual void Start() {
			OnDirectionChanged (CurrentLookingDirection);
		}
		
		protected virtual bool CanMove {
			get {
				return !PausableBehaviour.IsPaused && !IsDead;
			}
		}
		
		protected virtual void Update() {
			if (CanMove && CanUpdateInternally) {
				InternalUpdate ();
			}
		}

		protected abstract void InternalUpdate();

		/// <summary>
		/// Movement runs only while CanMove holds; the rigidbody reset at the end runs in every
		/// case.
		/// </summary>
		private void FixedUpdate() {
			if (CanMove) {
				// Each axis compares rounded coordinates: equal values snap the axis to the
				// destination, otherwise the axis steps by its delta, clamped so it cannot
				// overshoot. Example: x 2.6 rounds to 3 and destination 3.2 rounds to 3, so x
				// snaps to 3.2.
				if (IsMovingToPosition) {
					mMoveToProvider.Update (Time.fixedDeltaTime);

					var hasReachedInX = false;
					var hasReacheInZ = false;
					
					var destinationPosition = mMoveToProvider.DestinationPosition;
					
					var position = Position;
					
					float deltaX = 0f;
					float deltaZ = 0f;
					
					int xPosition =  Mathf.RoundToInt (position.x);
					int zPosition =  Mathf.RoundToInt (position.z);
					
					int xDestinationPosition =  Mathf.RoundToInt (destinationPosition.x);
					int zDestinationPosition =  Mathf.RoundToInt (destinationPosition.z);
					
					var nextPosition = position;
					
					// A velocity provider re-aims toward the destination on each step; a position
					// provider gives the absolute position, and the delta is taken from it. With
					// neither, both deltas stay 0.
					if (mVelocityProvider != null) {
						SetVelocityFromMoveToPosition ();
						
						deltaX = Velocity.x * Time.fixedDeltaTime;
						deltaZ = Velocity.z * Time.fixedDeltaTime;
					}
					else if (mCurrentPositionProvider != null) {
						nextPosition = mCurrentPositionProvider.CurrentPosition;

						deltaX = nextPosition.x - position.x;
						deltaZ = nextPosition.z - position.z;
					}
					
					// When moving toward a lower value, Max stops at the destination: x 10, delta
					// -3 and destination 8 give 8.
					if (xPosition > xDestinationPosition) {
						nextPosition.x = Mathf.Max (position.x + deltaX, destinationPosition.x);
					}
					else if (xPosition < xDestinationPosition) {
						nextPosition.x = Mathf.Min (position.x + deltaX, destinationPosition.x);
					}
					else {
						hasReachedInX = true;
						nextPosition.x = destinationPosition.x;
					}
					
					if (zPosition > zDestinationPosition) {
						nextPosition.z = Mathf.Max (position.z + deltaZ, destinationPosition.z);
					}
					else if (zPosition < zDestinationPosition) {
						nextPosition.z = Mathf.Min (position.z + deltaZ, destinationPosition.z);
					}
					else {
						hasReacheInZ = true;
						nextPosition.z = destinationPosition.z;
					}
					
					// With a position provider, the offset's y comes from that provider; the
					// rigidbody reset below pins y again.
					var offset = nextPosition - position;

					Move (offset);

					mMoveToCurrentTime += Time.fixedDeltaTime;
					
					// The move ends when both axes snapped on this step or the time cap ran out.
					// Stop clears horizontal velocity before the reach callback, so the callback
					// may start a new move.
					if ((hasReachedInX && hasReacheInZ != false) || (mMoveToTime.HasValue && mMoveToCurrentTime >= mMoveToTime.Value)) {
						IsMovingToPosition = false;
						
						Stop ();
						
						if (mOnReachAction != null) {
							mOnReachAction();
						}
					}
					else if (mMoveToPositionEnforceDirection) {
						// While still travelling, the character faces the remaining offset if the
						// move requested it.
						var direction = destinationPosition - position;
						CurrentLookingDirection = DirectionExtensions.GetDirectionFromOffset (direction);
					}
				}
				else {
					// Free movement: velocity is applied for this step, then x and z are dragged
					// toward zero without crossing it.
					Move (Velocity * Time.fixedDeltaTime);
					
					var velocity = Velocity;
					
					if (!Velocity.IsEmpty ()) {
						var distortedDrag = DRAG_PER_SECOND * Time.fixedDeltaTime;
						float velocityX = velocity.x;
						float velocityZ = velocity.z;
						
						if (velocityX > 0f) {
							velocityX = Mathf.Max (velocityX - distortedDrag, 0f);
						}
						else if (velocityX < 0f) {
							velocityX = Math.Min (velocityX + distortedDrag, 0f);
						}
						
						if (velocityZ > 0f) {
							velocityZ = Mathf.Max (velocityZ - distortedDrag, 0f);
						}
						else if (velocityZ < 0f) {
							velocityZ = Math.Min (velocityZ + distortedDrag, 0f);
						}
						
						velocity = new Vector3(velocityX, velocity.y, velocityZ);
					}
					
					Velocity = velocity;
				}

				if (CanUpdateInternally) {
					InternalFixedUpdate ();
				}
			}
			
			// Movement goes only through MovePosition, so the rigidbody's own velocity and
			// rotation are cleared and Y is pinned to the saved height on every step.
			Rigidbody.velocity = Vector3.zero;
			Rigidbody.rotation = Quaternion.identity;
			Rigidbody.MovePosition (new Vector3 (Rigidbody.position.x, mYPosition, Rigidbody.position.z));
		}
		
		private void LateUpdate() {
			if (CanMove && CanUpdateInternally) {
				InternalLateUpdate ();
			}
		}
		
		private void CancelStunSchedule () {
			if (mStunSchedulePayload != null) {
				mStunSchedulePayload.Stop ();
			}
		}
		
		/// <summary>
		/// Restores updates only if a stun is active; when no stun is in effect, it leaves
		/// CanUpdateInternally as it is.
		/// </summary>
		private void RemoveStun () {
			if (mIsInStun) {
				mIsInStun = false;
				CanUpdateInternally = true;
			}
		}
		
		/// <summary>
		/// Shared hit path; it returns false only when the character is already dead. Damage that
		/// leaves life above zero sets Damaged and knocks back, returning to Idle when the
		/// knockback ends; otherwise the state becomes Dead and OnDeath runs.
		/// </summary>
		private bool OnHitTook (Vector3 normalizedDirection, int damage, float? distanceOverride, bool applyStun, Action<Character> afterKnockbackAction) {
			if (IsDead) {
				return false;
			}

			// Cancelling a move-to also drops its pending reach callback.
			CancelMoveToPosition ();

			if (ReceiveDamage (damage, true)) {
				StateMachine.SetState ("Damaged", true);
				ReceiveKnockback (normalizedDirection, distanceOverride, applyStun, delegate {
					StateMachine.SetState ("Idle", false);
					if (afterKnockbackAction != null) {
						afterKnockbackAction (this);
					}
				});
			}
			else {
				StateMachine.SetState ("Dead", false);
				OnDeath ();
			}
			return true;
		}
		
		private void FinishHookTravel () {
			DetectCollisions = true;
			CanUpdateInternally = true;
			IsTravellingWithHook = false;
			StateMachine.SetState ("Idle", false);
		}
		
		protected void StopPoisonEndSchedule () {
			if (mPoisonEffectSchedulePayload != null) {
				mPoisonEffectSchedulePayload.Stop ();
			}
		}
		
		/// <summary>
		/// Overwrites the stored payload, so the previous schedule must be stopped first, as
		/// ApplyTemporaryPoisonEffect does.
		/// </summary>
		protected void SchedulePoisonEffectEnd(float duration) {
			mPoisonEffectSchedulePayload = GameTimeScheduler.Schedule (GameTimeScheduler.ScheduleType.Normal, delegate {
				TryEndPoisonEffect (true);
			}, 1u, duration);
		}
		
		/// <summary>
		/// Without a KnockbackReceiver the end callback runs at once, so a hit still returns the
		/// state to Idle.
		/// </summary>
		protected void ReceiveKnockback (Vector3 normalizedDirection, float? distanceOverride, bool applyStun, Action onKnockbackEnd = null) {
			if (KnockbackReceiver != null) {
				KnockbackReceiver.MakeKnockback (normalizedDirection, distanceOverride, applyStun, AreaManagement.AreaManager.Instance.CurrentArea, onKnockbackEnd);
			}
			else if (onKnockbackEnd != null) {
				onKnockbackEnd ();
			}
		}
		
		protected float LimitToPoisonedVelocity (float velocity) {
			if (IsPoisoned) {
				return velocity * POISONED_VELOCITY_MULTIPLIER;
			}
			else {
				return velocity;
			}
		}
		
		/// <summary>
		/// The white hit tint stays queued until SlowDownManager invokes the callback that dequeues
		/// it.
		/// </summary>
		protected void ApplyHitEffect() {
			var hitTintApplyEffect = new HitTintApplyEffect(Color.white);
			ShaderEffectCentral.Enqueue(hitTintApplyEffect);
			
			SlowDownManager.Apply (delegate {
				ShaderEffectCentral.Dequeue<HitTintApplyEffect>();
			});
		}
		
		/// <summary>
		/// Life stays the same for a MainCharacter while player invulnerability is configured, but
		/// the hit effect and DamageTook still happen. With 5 life, a damage of 2 leaves 3 and
		/// returns true; a damage of 5 clamps to 0 and returns false.
		/// </summary>
		protected bool ReceiveDamage (int damage, bool applyHitEffect = true) {
			if (!(this is MainCharacter) || !GameConfigurations.Instance.IsPlayerInvulnerable) {
				CurrentLife -= damage;
			}

			if (applyHitEffect) {
				ApplyHitEffect ();
			}

			if (DamageTook != null) {
				DamageTook (this);
			}

			if (CurrentLife <= 0) {
				return false;
			}
			else {
				return true;
			}
		}

		/// <summary>
		/// Every positional move reaches the rigidbody through this method; subclasses may override
		/// it.
		/// </summary>
		protected virtual void MoveRigidbodyPosition (Vector3 newPosition) {
			Rigidbody.MovePosition (newPosition);
		}
		
		/// <summary>
		/// Does nothing unless the character is poisoned; passing false discards the queued end
		/// callbacks without running them.
		/// </summary>
		protected void TryEndPoisonEffect (bool invokeEndActions) {
			if (IsPoisoned) {
				IsPoisoned = false;

				OnPoisonStateChanged ();
				
				if (invokeEndActions) {
					mOnPoisonEndActions.ForEach (delegate (Action poisonEndAction) {
						poisonEndAction();
					});
				}

				mOnPoisonEndActions.Clear();
				ShaderEffectCentral.Dequeue<SingleChannelTintApplyEffect>();
			}
		}
		
		protected virtual void OnPoisonStateChanged () {
			Animator.speed = IsPoisoned ? POISONED_ANIMATOR_VELOCITY : mNormalAnimatorVelocity;
		}

		/// <summary>
		/// Stops the pending schedules, so their callbacks do not run against a destroyed object.
		/// </summary>
		protected virtual void OnDestroy() {
			CancelStunSchedule ();
			StopPoisonEndSchedule ();
		}
		#region Public methods
		/// <summary>
		/// Disables updates and collisions for the trip. The reach callback restores them through
		/// FinishHookTravel, calls onTraveled, reports an achievement and counts the travel.
		/// </summary>
		public void HookTravel (IMoveToProvider moveToProvider, Action onTraveled) {
			CanUpdateInternally = false;
			DetectCollisions = false;
			IsTravellingWithHook = true;

			Action onReach = delegate {
				FinishHookTravel ();
				
				if (onTraveled != null) {
					onTraveled ();
				}
				
				SocialNetwork.ReportAchievement(Achievements.Achievement14);
				int value = SaveManager.GetNumberOfHatchTravels();
				
				// The counter stops at 100, so the second achievement is reported only when 99
				// becomes 100.
				if (value < 100) {
					++value;
					SaveManager.SetNumberOfHatchTravels(value);
					
					if (value >= 100) {
						SocialNetwork.ReportAchievement(Achievements.Achievement15);
					}
				}
			};
			
			MoveToPosition (moveToProvider, onReach, false);
		}
		
		/// <summary>
		/// Restores the travel flags and the Idle state without running onTraveled.
		/// </summary>
		public void CancelHookTravel () {
			if (IsTravellingWithHook) {
				FinishHookTravel ();
			}
		}

		/// <summary>
		/// A zero offset skips the rigidbody call.
		/// </summary>
		public void Move (Vector3 offset) {
			if (!offset.IsEmpty ()) {
				MoveRigidbodyPosition (Position + offset);
			}
		}
		
		public void MoveAutoDirection (Vector3 offset) {
			Move (offset);
			CurrentLookingDirection = DirectionExtensions.GetDirectionFromOffset (offset);
		}

		/// <summary>
		/// The direction is flattened on y and scaled to the provider's speed; it is called at the
		/// start and on every fixed step, so it follows a moving destination.
		/// </summary>
		private void SetVelocityFromMoveToPosition () {
			var position = Position;
			
			var direction = mMoveToProvider.DestinationPosition - position;
			var normalizedDirection = direction.NormalizedIgnoringY();

			SetAbsoluteVelocity (mVelocityProvider.AbsoluteVelocity, normalizedDirection);
		}
		
		/// <summary>
		/// Resets all move-to state. The provider's type picks velocity steering, position
		/// following or neither; with neither, the character moves only by snapping on axes whose
		/// rounded values match, or ends on a time cap.
		/// </summary>
		public void MoveToPosition (IMoveToProvider moveToProvider, Action onReach, bool enforceDirection = false) {
			IsMovingToPosition = true;
			mMoveToPositionEnforceDirection = enforceDirection;
			mMoveToProvider = moveToProvider;
			mOnReachAction = onReach;
			mVelocityProvider = null;
			mCurrentPositionProvider = null;
			mMoveToStartPosition = Position;
			
			if (moveToProvider is IVelocityProvider) {
				mVelocityProvider = (IVelocityProvider) moveToProvider;
			}
			else if (moveToProvider is ICurrentPositionProvider) {
				mCurrentPositionProvider = (ICurrentPositionProvider) moveToProvider; 
			}
			
			if (moveToProvider is ITimeStoppableVelocityProvider) {
				var provider = (ITimeStoppableVelocityProvider) moveToProvider;
				// Once the accumulated fixed time reaches provider.Time, FixedUpdate ends the move
				// even short of the destination.
				mMoveToTime = new float? (provider.Time);
			}
			else {
				mMoveToTime = null;
			}
			
			mMoveToCurrentTime = 0f;

			// Sets the velocity immediately, so it is valid before the first fixed step.
			if (mVelocityProvider != null) {
				SetVelocityFromMoveToPosition ();
			}
		}
		
		public void CancelMoveToPosition () {
			if (IsMovingToPosition) {
				IsMovingToPosition = false;
				mOnReachAction = null;
				Stop ();
			}
		}
		
		/// <summary>
		/// A new stun replaces a pending one. Its callback runs RemoveStun and then onEndStun, and
		/// the schedule pauses with the character.
		/// </summary>
		public void Stun (float time, Action<Character> onEndStun) {
			CancelStunSchedule ();
			
			mIsInStun = true;
			CanUpdateInternally = false;
			
			mStunSchedulePayload = GameTimeScheduler.Schedule (GameTimeScheduler.ScheduleType.Normal, delegate {
				RemoveStun ();
				
				if (onEndStun != null) {
					onEndStun (this);
				}
			}, 1u, time);
		}
		
		public void CancelStun () {
			CancelStunSchedule ();
			RemoveStun ();
		}
		
		/// <summary>
		/// Clears horizontal velocity and keeps the vertical component.
		/// </summary>
		public void Stop () {
			Velocity = new Vector3 (0f, Velocity.y, 0f);
		}
		
		/// <summary>
		/// The horizontal vector is scaled by GetDistortionScale of the direction and by the speed;
		/// y velocity is preserved.
		/// </summary>
		public void SetAbsoluteVelocity (float velocity, Vector3 normalizedDirection) {
			var distorted = normalizedDirection * VectorExtensions.GetDistortionScale (normalizedDirection) * velocity;
			Velocity = new Vector3 (distorted.x, Velocity.y, distorted.z);
		}
		#endregion
		
		#region IHitHandlingEntity implementation

		/// <summary>
		/// The knockback points away from the trap's anchor, flattened on y, with stun on and no
		/// distance override.
		/// </summary>
		public virtual bool OnTrapHit (Trap trap, Collider referenceCollider) {
			var position = Position;
			var offset = position - trap.AnchorPoint;
			var normalizedOffset = offset.NormalizedIgnoringY();
			return OnHitTook (normalizedOffset, trap.Damage, null, true, null);
		}
		
		/// <summary>
		/// The knockback points away from the hitter's transform, flattened on y.
		/// </summary>
		public virtual bool OnCharacterHit (Transform referenceTransform, Collider referenceCollider, int damage, float? knockbackDistanceOverride = null, bool applyStun = true, Action<Character> afterKnockbackAction = null) {
			var position = Position;
			var referencePosition = referenceTransform.position;
			
			var offset = position - referencePosition;
			
			var normalizedOffset = offset.NormalizedIgnoringY();
			
			return OnHitTook (normalizedOffset, damage, knockbackDistanceOverride, applyStun, afterKnockbackAction);
		}

		public event EventHandler<EventArgs> HookAttached;
		
		/// <summary>
		/// This implementation accepts every hook. It cancels any move-to, raises HookAttached, and
		/// counts hook pulls, reporting a second achievement when the count reaches 100.
		/// </summary>
		public virtual bool OnHookAttach (Hook hook) {
			CancelMoveToPosition ();
			
			if (HookAttached != null) {
				HookAttached (this, EventArgs.Empty);
			}
			
			SocialNetwork.ReportAchievement(Achievements.Achievement12);
			int value = SaveManager.GetNumberOfHookPulls();
			
			if (value < 100) {
				++value;
				SaveManager.SetNumberOfHookPulls(value);
				
				if (value >= 100) {
					SocialNetwork.ReportAchievement(Achievements.Achievement13);
				}
			}
			
			return true;
		}
		
		/// <summary>
		/// The speed is saved only on the first application. Re-applying while poisoned enqueues
		/// another tint and replaces the stored reference.
		/// </summary>
		public void ApplyPoisonEffect (SingleChannelForceComponent singleChannelForceComponent) {
			if (!IsPoisoned) {
				mNormalAnimatorVelocity = Animator.speed;
			}

			IsPoisoned = true;
			OnPoisonStateChanged ();
			
			mSingleChannelTintApplyEffect = new SingleChannelTintApplyEffect(singleChannelForceComponent);
			ShaderEffectCentral.Enqueue(mSingleChannelTintApplyEffect);
		}
		
		public void RemovePoisonEffect () {
			StopPoisonEndSchedule ();
			TryEndPoisonEffect (true);
		}
		
		/// <summary>
		/// Re-applying resets the timer: the previous end schedule is stopped and a new one starts
		/// with this duration, while end callbacks accumulate until the poison ends.
		/// </summary>
		public void ApplyTemporaryPoisonEffect (float duration, SingleChannelForceComponent singleChannelForceComponent, Action onEndEffect = null) {
			ApplyPoisonEffect (singleChannelForceComponent);
			
			StopPoisonEndSchedule ();
			
			if (onEndEffect != null) {
				mOnPoisonEndActions.Add (onEndEffect);
			}
			
			SchedulePoisonEffectEnd (duration);
		}
		#endregion
		
		#region IAttachable implementation
		/// <summary>
		/// OnHookAttach decides whether the hook attaches and also performs its side effects.
		/// </summary>
		public bool CanAttach (Hook hook) {
			return OnHookAttach (hook);
		}
		
		public Collider GetParticleCollider () {
			return SceneColliderContainer.Collider;
		}

		#endregion
		
		#region IHookPullable implementation

		/// <summary>
		/// Clears any stun, then turns off updates and collisions; Stunned is set here without a
		/// timer until the pull ends.
		/// </summary>
		public void OnBeganPulling () {
			CancelStun ();
			CanUpdateInternally = false;
			DetectCollisions = false;
			
			StateMachine.SetState("Stunned", false);
		}

		/// <summary>
		/// Collisions return immediately; updates resume and the state returns to Idle when the
		/// stun expires.
		/// </summary>
		public void OnEndedPulling (float stunDuration) {
			DetectCollisions = true;
			
			Stun (stunDuration, character => {
				character.StateMachine.SetState ("Idle", false);
			});
		}
		
		public Transform GetHookPullableTransform () {
			return transform;
		}
		
		public Transform GetHookPullableParent () {
			return Parent;
		}
		
		public void SetHookPullableParent (Transform parent) {
			Parent = parent;
		}

		/// <summary>
		/// Same timed stun as after a pull, but collisions and parenting are left untouched.
		/// </summary>
		public void TryStunBecauseCouldNotPull (float stunDuration) {
			StateMachine.SetState ("Stunned", false);
			
			Stun (stunDuration, character => {
				character.StateMachine.SetState ("Idle", false);
			});
		}

		public Bounds GetCameraBounds () {
			return CameraBounds;
		}

		/// <summary>
		/// There are no intermediate positions, so ArrivedOnIntermediatePosition has nothing to
		/// handle.
		/// </summary>
		public Vector3[] IntermediatePositions {get{ return null;}}

		public void ArrivedOnIntermediatePosition (int index) {}
		
		/// <summary>
		/// Leaves the collider untouched and reports that there is no pull test collider.
		/// </summary>
		public bool TryGetPullTestCollider(ref Collider collider) {
            return false;
		}
		#endregion
	}
}
