/*
 * Drives the player character: on each internal update it reads walk and fishing input from a
 * gamepad, a custom controller or the mouse, moves the character through the Runner, aims and
 * casts the fishing rod, and moves to a neighbouring area once the camera bounds reach it. Events
 * from the fishing rod, its slasher, the inventory, the on-screen controller and the area manager
 * feed back into Animator triggers, life and speed limits. A hit starts a timed invulnerability
 * with sprite blinking, and the ground type is checked on every physics step to keep a lock count
 * that poisons the character and swaps its face sprite. Awake has to run before Start, because
 * Awake fetches the Runner, particles and life, and Start wires up the rod and the controller that
 * InternalUpdate reads.
 */
namespace peldador.Skyfish.Characters
{
    using System;
    using System.Collections.Generic;

    using UnityEngine;
    using UnityEngine.SceneManagement;

    using peldador.Skyfish.AreaManagement;
    using peldador.Skyfish.CameraManagement;
    using peldador.Skyfish.Configurations;
    using peldador.Skyfish.Controllers;
    using peldador.Skyfish.Inventory;
    using peldador.Skyfish.Inventory.Skins.MainCharacter;
    using peldador.Skyfish.LevelManagement;
    using peldador.Skyfish.Particles;
    using peldador.Skyfish.Projectiles;
    using peldador.Skyfish.Sorting;
    using peldador.Skyfish.Traps;
    using peldador.Skyfish.Views;
    using peldador.Skyfish.Weapons;

    using peldador.Utils;
    using peldador.Utils.Animations;
    using peldador.Utils.Pause;

    [RequireComponent(typeof(Runner))]
    public class MainCharacter : Character, ICameraFollowable
    {
        /// <summary>
        /// Event data for MainCharPoisonStateChanged, carrying the poison state read from
        /// IsPoisoned right after the base class changed it.
        /// </summary>
        public class MainCharPoisonStatedChangedEventArgs : EventArgs
        {
            public MainCharPoisonStatedChangedEventArgs(Boolean newState)
            {
                this.NewState = newState;
            }

            public Boolean NewState { get; private set; }
        }

        /// <summary>
        /// Event data for MainCharInvulnerabilityStateChanged, carrying the value just written to
        /// the invulnerability flag.
        /// </summary>
        public class MainCharInvulnerabilityStatedChangedEventArgs : EventArgs
        {
            public MainCharInvulnerabilityStatedChangedEventArgs(Boolean newState)
            {
                this.NewState = newState;
            }

            public Boolean NewState { get; private set; }
        }

        #region Constants

        private const Single DEFAULT_CROSS_FADE_TIME = 0.05f;
        /// <summary>
        /// Duration in seconds of the camera's move to the next area during an area transition.
        /// </summary>
        private const Single AREA_TRANSITION_TIME = 0.6f;
        /// <summary>
        /// Margin in world units added inside the next area's bounds, so the arrival position sits
        /// past the border that triggered the transition.
        /// </summary>
        private const Single AREA_SAFE_OFFSET = 10f;
        private const Single CAMERA_FOLLOW_TIME = 0.3f;
        /// <summary>
        /// Camera follow time while aiming, shorter than the 0.3 s used while walking, so the
        /// camera catches up to the aim direction faster.
        /// </summary>
        private const Single CAMERA_FOLLOW_TIME_WHEN_AIMING = 0.1f;
        private const Single CAMERA_OFFSET = 200f;
        private const Single CAMERA_OFFSET_VELOCITY = 300f;
        /// <summary>
        /// Offset speed while aiming: four times the walking value of 300.
        /// </summary>
        private const Single CAMERA_OFFSET_VELOCITY_WHEN_AIMING = 1200f;

        /// <summary>
        /// Seconds between two toggles of every sprite's enabled flag while invulnerable.
        /// </summary>
        private const Single INVULNERABLE_BLINKING_PERIOD = 0.2f;
        /// <summary>
        /// Age in seconds past which a recorded custom-controller aim angle is dropped from
        /// mFishingAnglesCache.
        /// </summary>
        private const Single TIMESPAN_MAXIMUM_CACHE_TIME = 0.04f;

        private const String DIRECTION_PARAMETER = "mDirection";
        private const String VELOCITY_PARAMETER = "mVelocity";
        private const String PRE_ATTACK_SPEED_PARAMETER = "mPreAttackSpeed";
        
        /// <summary>
        /// Local rotation and position given to the footprints particle once it is parented to the
        /// character in Awake.
        /// </summary>
        private static readonly Vector3 FOOTPRINTS_ROTATION = new Vector3(275f, 0f, 0f);
        private static readonly Vector3 FOOTPRINTS_POSITION = new Vector3(0f, 4f, 0.3f);

		private const String IDLE_ANIMATION = "Idle";
		private const String LEVEL_FINISHED_ANIMATION = "LevelFinished";
		
		#endregion

        #region Properties

		/// <summary>
		/// Set in Awake, so the last MainCharacter to wake is the one returned.
		/// </summary>
		public static MainCharacter Instance { get; private set; }

		public MainCharacterConfiguration Configuration 
		{ 
			// Looked up again on every access by the runtime type, so any change in the stored
			// configuration is seen on the next read.
			get { return CharactersConfigurations.GetCharacterConfiguration<MainCharacterConfiguration>(this.GetType()); }
		} 

        public FishingRod FishingRod { get { return _fishingRod; } }

        public Boolean IsAimingFishRod { get { return _fishingRod.IsAiming; } }

        public Single LookingAngleInRadians
        {
            get { return _mLookingAngleInRadians; }
            // Besides storing the angle, the setter points the rod the same way and derives the
            // two-way facing direction from it. This is why every aim and walk path writes through
            // the property and not through the field.
            private set
            {
                this._mLookingAngleInRadians = value;
                this._fishingRod.PointingAngleInRadians = value;
                CurrentLookingDirection = DirectionExtensions.GetDirectionFromAngleFor2Directions(value);
            }
        }

        public event EventHandler<MainCharPoisonStatedChangedEventArgs> MainCharPoisonStateChanged;

        public event EventHandler<MainCharInvulnerabilityStatedChangedEventArgs> MainCharInvulnerabilityStateChanged;

        /// <summary>
        /// Raises MainCharInvulnerabilityStateChanged on every assignment, even when the value does
        /// not change.
        /// </summary>
        private Boolean mIsInvulnerable
        {
            get { return this._isInvulnerable; }
            set
            {
                this._isInvulnerable = value;

                if (this.MainCharInvulnerabilityStateChanged != null)
                {
                    this.MainCharInvulnerabilityStateChanged(this, new MainCharInvulnerabilityStatedChangedEventArgs(value));
                }
            }
        }
		
		#endregion

		#region Editor Exposed

        [SerializeField] private FishingRod _fishingRod;
        [SerializeField] private Transform _body;
        [SerializeField] private CustomCurve _cameraTransitionCurve;

        [SerializeField] private SpriteRenderer _disgustingSpriteRenderer;
        [SerializeField] private SpriteRenderer _normalSpriteRenderer;
        
        [SerializeField] private SpriteRenderer _bodySpriteRenderer;
        [SerializeField] private SpriteRenderer _capeSpriteRenderer;

        private Boolean _isInvulnerable;
        #endregion

        #region Enums

        /// <summary>
        /// Member names are used as Animator trigger names through ToString, and
        /// GetAnimationTriggers returns all of them, so renaming a member also needs the trigger in
        /// the Animator controller renamed.
        /// </summary>
        private enum Animations
        {
            PreAttack,
            PosAttack,
            Casting,
            Pulling,
            EmptyPulling,
            Travelling,
            Recovery,
            Damage,
            Death
        }

        #endregion

        #region Fields

        private AreaIdentification mNextAreaIdentification;
        private GameobjectPositionAnimation mAreaTransitionAnimation;
        private Runner mRunner;
        private Vector3 mWalkNormalizedDirectionForCamera;
        private Boolean mCameraArrived;
        private Boolean mPlayerArrived;
        private Boolean mIsTransitioningBetweenAreas;
        private Boolean mIsInMovingPlatform;
        /// <summary>
        /// Handles to the two GameTimeScheduler jobs of the current invulnerability. They stay set
        /// after the jobs end and are stopped and replaced on the next hit.
        /// </summary>
        private SchedulePayload mInvulnerableSchedulePayload;
        private SchedulePayload mInvulnerableBlinkingSchedulePayload;
        /// <summary>
        /// Every SpriteRenderer under the character, inactive ones included, toggled together by
        /// the invulnerability blink.
        /// </summary>
        private SpriteRenderer[] mSprites;
        private ParticleSystem mWalkingEffect;
        private ParticleSystem mWalkingSlimyGroundEffect;
        /// <summary>
        /// Child particle systems of the slimy-ground effect, switched along with their parent
        /// because emission is set on each system separately.
        /// </summary>
        private List<ParticleSystem> mWalkingSlimyGroundEffectChildren;
        private ParticleSystem mFootstepsEffect;
        private RewiredController mRewiredController;
        private IWalkJoystickOwner mWalkJoystickOwnerController;
        private IFishingJoystickOwner mFishingJoystickOwnerController;
        private MainCharacterSkinReceiver mSkinReceiver;
        private Int32 mCurrentMaximumLife;
        private TinyFlyingFish mTinyFish;
        /// <summary>
        /// Ground type seen on the previous FixedUpdate, used so the slime lock is added or removed
        /// only when the ground changes.
        /// </summary>
        private GroundType mPreviousGroundType;
        /// <summary>
        /// Counts slime locks. IsInSlimyGround is true while the count holds at least one lock, and
        /// the callback given in Awake reacts to each change of that state.
        /// </summary>
        private Semaphore mIsInSlimyGroundSemaphore;
        /// <summary>
        /// Maps Time.timeSinceLevelLoad at the moment of recording to the aim angle recorded then,
        /// for the custom-controller release path. Two recordings in the same frame share a key,
        /// and the later one replaces the earlier.
        /// </summary>
        private Dictionary<Single, Single> mFishingAnglesCache = new Dictionary<Single, Single>();
        private Int32 mCurrentCampaignIndex;
        private Single _mLookingAngleInRadians;

        #endregion

        #region Camera

        /// <summary>
        /// While aiming, the camera offset points along the looking angle. Otherwise it follows the
        /// raw walk stick direction stored by InternalUpdate, which is zero when the stick is
        /// centered.
        /// </summary>
        public Vector3 NormalizedOffset 
        { 
            get 
            {
                if (this.IsAimingFishRod)
                {
                    return VectorExtensions.Build3DDirection(this.LookingAngleInRadians);
                }
                return this.mWalkNormalizedDirectionForCamera;
            } 
        }

        public Single OffsetVelocity
        {
            get
            {
                if (this.IsAimingFishRod)
                {
                    return CAMERA_OFFSET_VELOCITY_WHEN_AIMING;
                }
                return CAMERA_OFFSET_VELOCITY;
            }
        }

        public Single Offset { get { return CAMERA_OFFSET; } }

        public Single? FollowTime
        {
            get
            {
                if (this.IsAimingFishRod)
                {
                    return CAMERA_FOLLOW_TIME_WHEN_AIMING;
                }
                return CAMERA_FOLLOW_TIME;
            }
        }

        #endregion

        #region Slimy Ground

        public Boolean IsInSlimyGround { get { return this.mIsInSlimyGroundSemaphore.IsLocked; } }

        /// <summary>
        /// Callback invoked by the slime semaphore: a held lock applies poison on channel G and
        /// shows the disgusted face, and release removes the poison and restores the normal face.
        /// </summary>
        private void IsInSlimyGroundSemaphoreChanged(Semaphore semaphore)
        {
            if (semaphore.IsLocked)
            {
                this.ApplyPoisonEffect(SingleChannelForceComponent.G);
            }
            else
            {
                this.RemovePoisonEffect();
            }

            this.ChangeDisgustingExpressionVisibility(semaphore.IsLocked);
        }

        #endregion

        /// <summary>
        /// Being parented to an object carrying a MovingPlatform marks the character as on a
        /// platform. This suppresses every walking particle in SetWalkingParticlesEmission. A null
        /// parent clears the flag.
        /// </summary>
        private void OnParentChanged(Character character, Transform newParent)
        {
            this.mIsInMovingPlatform = (newParent != null) && (newParent.GetComponent<MovingPlatform>() != null);
        }

        /// <summary>
        /// Spawns the hit particle at the point where the character's scene collider meets the
        /// collider that struck it.
        /// </summary>
        private void PlayCombatHitEffect(Collider referenceCollider)
        {
            Vector3 collisionPoint = this.SceneColliderContainer.Collider.GetCollisionPoint(referenceCollider);
            peldador.Skyfish.Particles.CombatHitMaker.Create(collisionPoint);
        }

        /// <summary>
        /// Drops every cached aim angle recorded more than 0.04 s ago. The keys are gathered first
        /// and removed afterwards because a Dictionary cannot be changed while its keys are being
        /// enumerated.
        /// </summary>
        private void UpdateFishingAngleCache()
        {
            List<Single> keysToRemove = new List<Single>();
            Single currentTime = Time.timeSinceLevelLoad;

            foreach (Single registryTime in this.mFishingAnglesCache.Keys)
            {
                Single timeSpan = currentTime - registryTime;

                if (timeSpan > TIMESPAN_MAXIMUM_CACHE_TIME)
                {
                    keysToRemove.Add(registryTime);
                }
            }

            foreach (Single keyToRemove in keysToRemove)
            {
                this.mFishingAnglesCache.Remove(keyToRemove);
            }
        }

        /// <summary>
        /// Orders the cache keys by their recorded time and returns the angle of the first key, or
        /// null when the cache is empty. For entries at 1.00, 1.02 and 1.04, the angle from 1.00 is
        /// returned.
        /// </summary>
        private Single? GetFishingAngleCachedValue()
        {
            Single[] cachedAngles = this.mFishingAnglesCache.Keys.NewOrderBy(time => time).ToArray();

            if (cachedAngles.Length > 0)
            {
                return this.mFishingAnglesCache[cachedAngles.First()];
            }

            return null;
        }

        #region FishingRodEvents

        /// <summary>
        /// Chooses the pull animation from how the hook comes back. Any other return type fires no
        /// trigger.
        /// </summary>
        private void OnFishingReturning(FishingRod fishingRod, HookReturnType returnType)
        {
            switch (returnType)
            {
                case HookReturnType.Empty:
                    Animator.SetTrigger(Animations.EmptyPulling.ToString());
                    break;

                case HookReturnType.Travelling:
                    Animator.SetTrigger(Animations.Travelling.ToString());
                    break;

                case HookReturnType.Default:
                    Animator.SetTrigger(Animations.Pulling.ToString());
                    break;
            }
        }

        /// <summary>
        /// Hook travel is cancelled first. Then a cancelled cast or one that caught something jumps
        /// straight to Idle, while an empty, uncancelled cast plays Recovery.
        /// </summary>
        private void OnFishingFinished(FishingRod fishingRod, Boolean canceled, Boolean gotSomething)
        {
            this.CancelHookTravel();

            if (canceled || gotSomething)
            {
                this.PlayIdleAnimation();
            }
            else
            {
                this.Animator.SetTrigger(Animations.Recovery.ToString());
            }
        }

        /// <summary>
        /// Passes the pre-attack duration to SetTime with the pre-attack speed parameter before
        /// firing the trigger, so the clip is given the slasher's timing.
        /// </summary>
        private void OnPreAttackBegan(FishingRodSlasher slasher, Single preAttackDuration)
        {
            this.Animator.SetTime(Animations.PreAttack.ToString(), PRE_ATTACK_SPEED_PARAMETER, preAttackDuration);
            this.Animator.SetTrigger(Animations.PreAttack.ToString());
        }

        private void OnFishingRodSlasherFinished(FishingRodPart slasher, Boolean canceled)
        {
            this.Animator.SetTrigger(Animations.PosAttack.ToString());
        }

        /// <summary>
        /// Clears pending triggers so a queued one cannot fire after the jump, then restarts Idle
        /// at normalized time 0 on layer 0.
        /// </summary>
        private void PlayIdleAnimation()
        {
            this.ResetTriggers();
            this.Animator.Play(IDLE_ANIMATION, 0, 0f);
        }

        #endregion

        /// <summary>
        /// Only the state machine's "Damaged" state, matched by its string name, plays a sound.
        /// Other states are ignored.
        /// </summary>
        private void OnStateChanged(StateMachineManager stateMachine)
        {
            switch (stateMachine.CurrentState.ToString())
            {
                case "Damaged":
                    SoundManager.PlayCharacterDamageTakenShout();
                    break;
            }
        }

        /// <summary>
        /// Chooses one of four speed caps from aiming and poison. For example, aiming while
        /// poisoned uses PoisonedVelocityWhenFishing. It is called again whenever aiming starts or
        /// ends or the poison state changes.
        /// </summary>
        private void UpdateMaximumVelocity()
        {
            if (this.IsAimingFishRod)
            {
                this.mRunner.MaxVelocity = this.IsPoisoned
                    ? this.Configuration.PoisonedVelocityWhenFishing
                    : this.Configuration.MaximumVelocityWhenFishing;
            }
            else
            {
                this.mRunner.MaxVelocity = this.IsPoisoned
                    ? this.Configuration.PoisonedMaximumVelocity
                    : this.Configuration.MaximumVelocity;
            }
        }

        private void OnStop()
        {
        }

        /// <summary>
        /// Runs only while the character moves and no transition is underway. The first neighbour
        /// whose bounds overlap the camera bounds on X and Z is used, and the loop breaks after it,
        /// so at most one transition starts per call.
        /// </summary>
        private void TestAreaTransition()
        {
            Vector3 position = transform.position;
            Bounds cameraBounds = this.CameraBounds;

            AreaIdentification currentAreaIdentification = AreaManager.Instance.CurrentArea.Identification;

            foreach (Neighbor neighbor in AreaManager.Instance.GetNeighborhood(currentAreaIdentification))
            {
                Area nextArea = neighbor.Area;
                Direction direction = neighbor.Direction;

                Bounds nextAreaBounds = nextArea.Bounds;

                if (nextAreaBounds.IntersectsXAndZOnly(cameraBounds))
                {
                    // Setting this flag makes InternalUpdate skip all input until
                    // CheckCameraAndPlayerArrival clears it.
                    this.mIsTransitioningBetweenAreas = true;
                    this.mRunner.Stop();
                    this.mNextAreaIdentification = nextArea.Identification;

                    Single positionXOffset = position.x;
                    Single positionZOffset = position.z;

                    switch (direction)
                    {
                        // For East, the arrival X is the next area's left edge plus half the
                        // camera width plus the margin. For example, a min.x of 1000 and extents.x
                        // of 320 give 1000 + 320 + 10 = 1330. North adds only the margin, while
                        // South subtracts the full camera depth and the margin from max.z.
                        case Direction.East:
                            positionXOffset = nextAreaBounds.min.x + cameraBounds.extents.x + AREA_SAFE_OFFSET;
                            break;

                        case Direction.West:
                            positionXOffset = nextAreaBounds.max.x - cameraBounds.extents.x - AREA_SAFE_OFFSET;
                            break;

                        case Direction.North:
                            positionZOffset = nextAreaBounds.min.z + AREA_SAFE_OFFSET;
                            break;

                        case Direction.South:
                            positionZOffset = nextAreaBounds.max.z - cameraBounds.size.z - AREA_SAFE_OFFSET;
                            break;
                    }

                    Vector3 arrivedPosition = new Vector3(positionXOffset, position.y, positionZOffset);
                    Vector3 cameraArrivedPosition = GameCamera.Instance.GetFocusedPosition(arrivedPosition, nextArea);

                    // The camera is detached and moved over 0.6 s, while the character's position
                    // animation lasts CAMERA_FOLLOW_TIME (0.3 s). The two finish at different
                    // times, so each reports arrival separately.
                    GameCamera.Instance.Detach();
                    GameCamera.Instance.MoveTo(cameraArrivedPosition, AREA_TRANSITION_TIME, this._cameraTransitionCurve, this.OnCameraArrive);

                    this.mAreaTransitionAnimation = new GameobjectPositionAnimation(new Single[1] { CAMERA_FOLLOW_TIME }, new ValueType[1] { arrivedPosition }, position, false);
                    this.mAreaTransitionAnimation.AnimationEnded += this.OnAreaTransitionAnimationEnded;
                    CodeAnimationManager.Instance.ActivateAnimation(this.mAreaTransitionAnimation, new GameObject[1] { this.gameObject }, false, 1f);
                    // Objects of the next area are woken before either move finishes, so they are
                    // active by the time the transition completes.
                    AreaManager.Instance[this.mNextAreaIdentification].AwakeObjects();

                    break;
                }
            }
        }

        private void OnCameraArrive()
        {
            this.mCameraArrived = true;
            this.CheckCameraAndPlayerArrival();
        }

        private void OnAreaTransitionAnimationEnded(object sender, AbstractCodeAnimation.AnimationEndedEventArgs e)
        {
            this.mPlayerArrived = true;
            this.CheckCameraAndPlayerArrival();
        }

        /// <summary>
        /// The transition completes only when both the camera and the character have reported
        /// arrival, in either order. Then the flags are reset, the old area's objects are put to
        /// sleep, the next area becomes current and the camera re-attaches smoothly.
        /// </summary>
        private void CheckCameraAndPlayerArrival()
        {
            if (this.mCameraArrived && this.mPlayerArrived)
            {
                this.mCameraArrived = false;
                this.mPlayerArrived = false;
                this.mIsTransitioningBetweenAreas = false;

                AreaManager.Instance.CurrentArea.SleepObjects(AreaManager.Instance[this.mNextAreaIdentification]);

                AreaManager.Instance.SetCurrentArea(this.mNextAreaIdentification, true);
                this.mNextAreaIdentification = null;

                this.AttachToCamera(false);
            }
        }

        private void AttachToCamera(Boolean attachInstantly)
        {
            GameCamera.Instance.Attach(this, attachInstantly);
        }

        #region Invulnerable

        /// <summary>
        /// Either payload is null until the first hit, hence the null checks.
        /// </summary>
        private void StopInvulnerabilityBlinkingSchedule()
        {
            if (this.mInvulnerableBlinkingSchedulePayload != null)
            {
                this.mInvulnerableBlinkingSchedulePayload.Stop();
            }
        }

        private void StopInvulnerableSchedule()
        {
            if (this.mInvulnerableSchedulePayload != null)
            {
                this.mInvulnerableSchedulePayload.Stop();
            }
        }

        /// <summary>
        /// Any running invulnerability jobs are stopped first, so a second hit restarts the full
        /// timer instead of stacking jobs. The blink job toggles every sprite every 0.2 s.
        /// </summary>
        private void BecameInvulnerable()
        {
            this.Animator.SetTrigger(Animations.Damage.ToString());
            this.StopInvulnerableSchedule();
            this.StopInvulnerabilityBlinkingSchedule();

            this.mIsInvulnerable = true;
            this.mInvulnerableBlinkingSchedulePayload = GameTimeScheduler.Schedule(
                GameTimeScheduler.ScheduleType.Normal,
                () => this.mSprites.ForEach(sprite => sprite.enabled = !sprite.enabled),
                INVULNERABLE_BLINKING_PERIOD);

            // Given a count of 1 and the configured InvulnerabilityTime, this job clears the flag,
            // stops blinking and re-enables every sprite, so none stays hidden if the blink ended
            // on an off phase.
            this.mInvulnerableSchedulePayload = GameTimeScheduler.Schedule(
                GameTimeScheduler.ScheduleType.Normal,
                () =>
                {
                    this.mIsInvulnerable = false;
                    this.StopInvulnerabilityBlinkingSchedule();
                    this.mSprites.ForEach(sprite => sprite.enabled = true);
                },
                1,
                this.Configuration.InvulnerabilityTime);
        }

        #endregion
        
        private void RefreshAnimatorVelocityParameter()
        {
            this.Animator.SetFloat(VELOCITY_PARAMETER, this.mRunner.CurrentAbsoluteVelocity);
        }

        #region Particles

        /// <summary>
        /// The dust and footprints emit only on normal ground, and the slime effect and its
        /// children only on slime. Neither emits on a moving platform or when emission is disabled.
        /// For example, walking on slime off a platform enables only the slime systems.
        /// </summary>
        private void SetWalkingParticlesEmission(Boolean enabled)
        {
            this.mWalkingEffect.SetEmissionEnabled(enabled && !this.IsInSlimyGround && !this.mIsInMovingPlatform);

            Boolean slimyEmission = enabled && this.IsInSlimyGround && !this.mIsInMovingPlatform;
            this.mWalkingSlimyGroundEffect.SetEmissionEnabled(slimyEmission);
            this.mWalkingSlimyGroundEffectChildren.ForEach(slimyPart => slimyPart.SetEmissionEnabled(slimyEmission));

            this.mFootstepsEffect.SetEmissionEnabled(enabled && !this.IsInSlimyGround && !this.mIsInMovingPlatform);
        }

        #endregion

        private void StopRunnerAndAnimationAndParticles()
        {
            this.mRunner.Stop();
            this.RefreshAnimatorVelocityParameter();
            this.SetWalkingParticlesEmission(false);
        }

        #region Events

        /// <summary>
        /// Any aim is ended, and the character is stopped with its animation and particles, before
        /// internal updates are turned on or off to match the on-screen controller's visibility.
        /// </summary>
        private void OnControllerVisibilityChanged(Boolean isShowing)
        {
            if (this.IsAimingFishRod)
            {
                this.FishingRod.EndAiming();
            }

            this.StopRunnerAndAnimationAndParticles();
            this.CanUpdateInternally = isShowing;
        }

        /// <summary>
        /// Stops the character's own collider from colliding with the hook it just cast.
        /// </summary>
        private void OnHookCreated(Hook hook)
        {
            Physics.IgnoreCollision(hook.SceneCollider, this.SceneColliderContainer.Collider);
        }

        private void OnAimingStarted(FishingRod fishingRod)
        {
            this.UpdateMaximumVelocity();
        }

        private void OnAimingEnded(FishingRod fishingRod)
        {
            this.UpdateMaximumVelocity();
        }

        /// <summary>
        /// The new maximum is read from the configuration's StartingLife. A larger maximum adds the
        /// difference to current life, and a smaller one removes it only when life was full. For
        /// example, going from 5 to 6 with 3 life gives 4, and going from 5 to 4 gives 4 from full
        /// life but leaves 3 unchanged.
        /// </summary>
        private void OnInventoryManagerEquipChanged()
        {
            Int32 previousMaximumLife = this.mCurrentMaximumLife;
            Int32 newMaximumLife = this.Configuration.StartingLife;
            Int32 lifeDifference = newMaximumLife - previousMaximumLife;

            this.mCurrentMaximumLife = newMaximumLife;

            if (newMaximumLife > previousMaximumLife || (newMaximumLife < previousMaximumLife && this.CurrentLife == previousMaximumLife))
            {
                this.CurrentLife += lifeDifference;
            }

            this.ConfigureRunner();
        }

        #endregion

        /// <summary>
        /// Resets the Runner with the configuration's walking values and OnStop as its stop
        /// callback.
        /// </summary>
        private void ConfigureRunner()
        {
            this.mRunner.Configure(
                this.Configuration.StartingWalkVelocity,
                this.Configuration.MaximumVelocity,
                this.Configuration.AccelerationTime,
                this.Configuration.DeccelerationTime,
                this.OnStop);
        }

        /// <summary>
        /// Casts along the current looking angle flattened onto the XZ plane, stopping movement and
        /// firing the Casting trigger first.
        /// </summary>
        private void Fish()
        {
            Vector3 shootingDirection = VectorExtensions.Create3DAngularPosition(this.LookingAngleInRadians);

            this.mRunner.Stop();
            this.Animator.SetTrigger(Animations.Casting.ToString());
            this._fishingRod.Fish(shootingDirection.NormalizedIgnoringY());
        }

        #region Hooks

        /// <summary>
        /// Collects and parents the walking particles, detaches the tiny fish so it follows the
        /// character instead of moving with the hierarchy, fills life to the configured maximum and
        /// subscribes to events. The slime semaphore is created here, before any FixedUpdate reads
        /// IsInSlimyGround.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            MainCharacter.Instance = this;

            this.mCurrentCampaignIndex = LevelNameManager.GetLevelIdentificationFromSceneName(SceneManager.GetActiveScene().name).CampaignId;
            this.mWalkingEffect = ParticleRetriever.GetParticle(ParticleAlias.WalkingDustMainCharacter);
            this.mWalkingSlimyGroundEffect = ParticleRetriever.GetParticle(ParticleAlias.WalkingSlimyGroundMainCharacter);
            this.mWalkingSlimyGroundEffectChildren = new List<ParticleSystem>(this.mWalkingSlimyGroundEffect.GetComponentsInChildren<ParticleSystem>());
            this.mFootstepsEffect = ParticleRetriever.GetParticle(ParticleAlias.FootprintsMainCharacter);

            this.mFootstepsEffect.transform.parent = this.transform;
            this.mWalkingSlimyGroundEffect.transform.parent = this.transform;
            this.mWalkingEffect.transform.parent = this.transform;
            this.mWalkingEffect.transform.localPosition = Vector3.zero;
            this.mWalkingSlimyGroundEffect.transform.localPosition = Vector3.zero;
            this.mFootstepsEffect.transform.localPosition = FOOTPRINTS_POSITION;
            this.mFootstepsEffect.transform.localEulerAngles = FOOTPRINTS_ROTATION;

            this.mRunner = this.GetComponent<Runner>();
            this.mTinyFish = this.GetComponentInChildren<TinyFlyingFish>();
            this.mTinyFish.transform.parent = null;
            this.mTinyFish.ToFollowGameObj = this.gameObject;

            this.mSprites = this.GetComponentsInChildren<SpriteRenderer>(true);
            this.ConfigureRunner();

            this.mIsTransitioningBetweenAreas = false;

            this.mCurrentMaximumLife = this.Configuration.StartingLife;
            this.CurrentLife = this.mCurrentMaximumLife;

            this.StateMachine.OnStateChanged += this.OnStateChanged;

            this.mSkinReceiver = this.GetComponent<MainCharacterSkinReceiver>();
            InventoryManager.EquipChanged += this.OnInventoryManagerEquipChanged;
            this.ParentChanged += this.OnParentChanged;

            this.mIsInSlimyGroundSemaphore = new Semaphore(this.IsInSlimyGroundSemaphoreChanged);
        }

        /// <summary>
        /// Subscribes to the rod and slasher events, takes the Rewired controller as both the walk
        /// and the fishing input source, snaps the camera onto the character, and places the tiny
        /// fish at its follow point.
        /// </summary>
        protected override void Start()
        {
            base.Start();

            this._fishingRod.Configure(this);
            this._fishingRod.AimingStarted += this.OnAimingStarted;
            this._fishingRod.AimingEnded += this.OnAimingEnded;
            this._fishingRod.OnFishingReturning += this.OnFishingReturning;
            this._fishingRod.OnFishingFinished += this.OnFishingFinished;
            this._fishingRod.Slasher.PreAttackBegan += this.OnPreAttackBegan;
            this._fishingRod.Slasher.Finished += this.OnFishingRodSlasherFinished;
            this._fishingRod.HookCreated += this.OnHookCreated;
            OnScreenController.VisibilityChanged += this.OnControllerVisibilityChanged;

            this.mRewiredController = ControllerManager.GetController<RewiredController>();
            this.mWalkJoystickOwnerController = this.mRewiredController;
            this.mFishingJoystickOwnerController = this.mRewiredController;

            AttachToCamera(true);

            this.mTinyFish.TeleportToToFollowPosition();
            this.mTinyFish.gameObject.AddComponent<DynamicLayerSorter>();

            AreaManager.Instance.CurrentAreaSet += this.HandleCurrentAreaSet;
        }

        /// <summary>
        /// Life refills only when the area change activated a checkpoint.
        /// </summary>
        private void HandleCurrentAreaSet(object sender, AreaManager.CurrentAreaSetEventArgs e)
        {
            if (e.ActivatedCheckpoint)
            {
                this.RefillAllLife();
            }
        }

        public void OnHeartCollected()
        {
            this.RefillAllLife();
        }

        private void RefillAllLife()
        {
            this.CurrentLife = this.Configuration.StartingLife;
        }

        protected override IEnumerable<String> GetAnimationTriggers()
        {
            return Enum.GetValues(typeof(Animations)).Cast<object>().Select(lAnimation => lAnimation.ToString());
        }

        protected override void InternalOnStateChanged(StateMachineManager stateMachine) { }

        /// <summary>
        /// After death, the rod is reparented to the body transform.
        /// </summary>
        protected override void OnDeath()
        {
            base.OnDeath();
            SoundManager.PlayCharacterDeath(this.transform.position);
            this.Animator.SetTrigger(Animations.Death.ToString());
            this._fishingRod.transform.parent = this._body;
        }

        /// <summary>
        /// While internal updates are off, only releasing the aim is still handled: AIM released on
        /// a joystick or mouse, or the fishing stick centered on a custom controller, ends aiming.
        /// This keeps the aim from staying stuck.
        /// </summary>
        protected override void Update()
        {
            base.Update();
            
            if (!this.CanUpdateInternally)
            {
                if (this.mRewiredController.HasJoystickAssigned || this.mRewiredController.HasMouseAssigned)
                {
                    if (ControllerManager.TestCommandUp("AIM") && this.IsAimingFishRod)
                    {
                        this._fishingRod.EndAiming();
                    }
                }
                else if (this.mRewiredController.HasCustomControllerAssigned)
                {
                    Vector2 fishingOffset = this.mFishingJoystickOwnerController.FishingJoystickOffset;
                    Boolean isFishingOffsetEmpty = fishingOffset.IsEmpty();

                    if (isFishingOffsetEmpty && this.IsAimingFishRod)
                    {
                        this._fishingRod.EndAiming();
                    }
                }
            }
        }

        /// <summary>
        /// The stick counts as moved when either axis reaches 0.2 in magnitude. For example, (0.15,
        /// 0.19) is not moved and (0, -0.25) is.
        /// </summary>
        private Boolean IsGamepadFishingAnalogMoved()
        {
            Vector2 fishingOffset = this.mFishingJoystickOwnerController.FishingJoystickOffset;
            return Mathf.Abs(fishingOffset.x) >= 0.2 || Mathf.Abs(this.mFishingJoystickOwnerController.FishingJoystickOffset.y) >= 0.2;
        }

        sealed protected override void InternalUpdate()
        {
            // Movement state is sampled before this update's input, and the same value decides
            // braking, the area test and particle emission at the end.
            Boolean isStopped = this.Velocity.IsStoppedOnlyXAndZ();

            if (!this.mIsTransitioningBetweenAreas)
            {
                Vector3? normalizedDirection = null;
                Vector2 walkJoystickOffset = this.mWalkJoystickOwnerController.WalkJoystickOffset;

                // The dead zone is clamped only for a joystick. Other controllers pass their
                // offset through unchanged.
                if (this.mRewiredController.HasJoystickAssigned)
                {
                    walkJoystickOffset = walkJoystickOffset.ClampDeadzone();
                }

                this.mWalkNormalizedDirectionForCamera = new Vector3(walkJoystickOffset.x, 0f, walkJoystickOffset.y).NormalizedIgnoringY();

                // The walk stick turns the character only when it is off centre, not aiming on
                // Apple TV and not fishing. Otherwise no direction is set and the runner brakes.
                if (!walkJoystickOffset.IsEmpty() && !this.mRewiredController.IsAppleTVAiming() && !this._fishingRod.IsFishing)
                {
                    this.LookingAngleInRadians = Mathf.Atan2(walkJoystickOffset.y, walkJoystickOffset.x);
                    normalizedDirection = new Vector3(walkJoystickOffset.x, 0f, walkJoystickOffset.y).NormalizedIgnoringY();
                }

                if (!normalizedDirection.HasValue)
                {
                    if (!isStopped)
                    {
                        this.mRunner.BeginBreaking();
                    }
                }
                else if (!this._fishingRod.IsFishing && !this._fishingRod.Slasher.IsSlashing)
                {
                    this.mRunner.Run(normalizedDirection.Value);
                }

                if (!isStopped)
                {
                    this.TestAreaTransition();
                }

                #region Fishing Test

                // Joystick fishing: the chain handles only the first matching case per update. AIM
                // during a cast whose hook pulls nothing cancels it, a centered stick ends the
                // aim, a moved stick starts aiming, and AIM while aiming casts.
                if (this.mRewiredController.HasJoystickAssigned)
                {
                    Vector2 fishingOffset = this.mFishingJoystickOwnerController.FishingJoystickOffset;
					Boolean isFishingOffsetEmpty = fishingOffset.IsAxisEmpty();

                    Action assignLookingAngle = () =>
                    {
                        if (this.IsAimingFishRod && !isFishingOffsetEmpty)
                        {
                            this.LookingAngleInRadians = Mathf.Atan2(fishingOffset.y, fishingOffset.x);
                        }
                    };

                    Boolean isGamepadFishingAnalogMoved = this.IsGamepadFishingAnalogMoved();

                    if (ControllerManager.TestCommandDown("AIM") && this._fishingRod.IsFishing && this._fishingRod.CurrentWorkingHook != null && this._fishingRod.CurrentWorkingHook.PulledElement == null)
                    {
                        this._fishingRod.CancelFishing();
                    }
                    else if (!isGamepadFishingAnalogMoved && this.IsAimingFishRod)
                    {
                        this._fishingRod.EndAiming();
                    }
                    else if (isGamepadFishingAnalogMoved && !this._fishingRod.IsFishing && !this.IsAimingFishRod)
                    {
                        this._fishingRod.StartAiming();
                    }
                    else if (ControllerManager.TestCommandDown("AIM") && this.IsAimingFishRod)
                    {
                        // The angle is refreshed from the stick before the cast so the throw uses
                        // this update's direction.
                        assignLookingAngle();
                        this._fishingRod.EndAiming();
                        if (!this._fishingRod.IsFishing && !this._fishingRod.Slasher.IsSlashing)
                        {
                            this.Fish();
                        }
                    }

                    // Runs on every joystick update so the aim keeps following the stick. It only
                    // changes the angle while aiming with the stick off centre.
                    assignLookingAngle();
                }
                else if (this.mRewiredController.HasCustomControllerAssigned)
                {
                    Vector2 fishingOffset = this.mFishingJoystickOwnerController.FishingJoystickOffset;
                    Boolean isFishingOffsetEmpty = fishingOffset.IsEmpty();

                    if (!isFishingOffsetEmpty)
                    {
                        if (!this._fishingRod.IsFishing)
                        {
                            this.LookingAngleInRadians = Mathf.Atan2(fishingOffset.y, fishingOffset.x);
                            // Old entries are pruned before the new one is added, so the cache
                            // keeps only angles from the last 0.04 s of the hold.
                            this.UpdateFishingAngleCache();
                            this.mFishingAnglesCache[Time.timeSinceLevelLoad] = this.LookingAngleInRadians;
                            this._fishingRod.StartAiming();
                        }
                    }
                    else if (this._fishingRod.IsAiming)
                    {
                        this._fishingRod.EndAiming();
                        if (!this._fishingRod.IsFishing && !this._fishingRod.Slasher.IsSlashing)
                        {
                            // The cast uses the earliest angle still cached, not the latest. With
                            // recordings at 1.00, 1.02 and 1.04 s, the 1.04 prune keeps 1.00,
                            // since its age of 0.04 is not above the limit, and the angle from
                            // 1.00 is used.
                            Single? cachedAngle = this.GetFishingAngleCachedValue();

                            if (cachedAngle.HasValue)
                            {
                                this.LookingAngleInRadians = cachedAngle.Value;
                            }

                            this.Fish();
                        }

                        // Cleared on release whether or not a cast happened, so the next hold
                        // starts empty.
                        this.mFishingAnglesCache.Clear();
                    }
                }
                else if (this.mRewiredController.HasMouseAssigned) 
                {
                    // Mouse: the looking angle is updated every update from the character, shifted
                    // by the rod's caster height in Z, toward the cursor's world point.
                    Vector2 mousePosition = (Vector2)Input.mousePosition;
                    Vector3 worldPointPosition = GameCamera.Instance.ScreenToWorldPoint(mousePosition);

                    Vector3 characterPosition = this.Position;
                    characterPosition.z = characterPosition.z + _fishingRod.FishingCasterYPosition;

                    this.LookingAngleInRadians = VectorExtensions.AngleBetweenInRadians(characterPosition, worldPointPosition);

                    // CANCEL_CAST cancels a cast only while its hook has pulled nothing. When only
                    // aiming, it ends the aim without casting.
                    if (ControllerManager.TestCommandDown("CANCEL_CAST") && (this._fishingRod.IsFishing || this.IsAimingFishRod))
                    {
                        if (this._fishingRod.IsFishing)
                        {
                            if (this._fishingRod.CurrentWorkingHook != null && this._fishingRod.CurrentWorkingHook.PulledElement == null )
                            {
                                this._fishingRod.CancelFishing();
                            }
                        }
                        else
                        {
                            this._fishingRod.EndAiming();
                        }
                    }
                    else if (ControllerManager.TestCommandDown("AIM") && !this._fishingRod.IsFishing)
                    {
                        this._fishingRod.StartAiming();
                    }
                    else if (ControllerManager.TestCommandUp("AIM") && this.IsAimingFishRod)
                    {
						// Releasing AIM casts unless a cast or slash is already running.
						this._fishingRod.EndAiming();
						if (!this._fishingRod.IsFishing && !this._fishingRod.Slasher.IsSlashing)
						{
							this.Fish();
						}
                    }
                }

                #endregion

                // An attack stops the character first and is ignored while fishing.
                if (ControllerManager.TestCommandDown("ATTACK") && !this._fishingRod.IsFishing)
                {
                    this.mRunner.Stop();
                    this._fishingRod.Attack();
                }
            }

            // Runs even during an area transition, so particles follow actual movement and not
            // input.
            this.SetWalkingParticlesEmission(!isStopped);
        }

        protected override void InternalLateUpdate()
        {
            this.RefreshAnimatorVelocityParameter();

            if (!this.Velocity.IsStoppedOnlyXAndZ())
            {
				// The direction parameter is -1 when moving horizontally against the facing, and 1
				// otherwise. For example, facing East with velocity.x of -3 gives -1, while facing
				// East with +3, or a near-zero x, gives 1.
				Single horizontalVelocityDirection = Mathf.Sign(this.Velocity.x);
                this.Animator.SetInteger(
                   DIRECTION_PARAMETER,
                   !Mathf.Approximately(this.Velocity.x, 0f) && ((this.CurrentLookingDirection != Direction.West || horizontalVelocityDirection != -1f) && (this.CurrentLookingDirection != Direction.East || horizontalVelocityDirection != 1f)) ? -1 : 1);
            }
        }

        /// <summary>
        /// Unsubscribes from the rod, slasher and static events, stops any area transition
        /// animation and ends the invulnerability jobs so none calls back into this destroyed
        /// object.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();

            this._fishingRod.AimingStarted -= this.OnAimingStarted;
            this._fishingRod.AimingEnded -= this.OnAimingEnded;
            this._fishingRod.OnFishingReturning -= this.OnFishingReturning;
            this._fishingRod.OnFishingFinished -= this.OnFishingFinished;
            this._fishingRod.Slasher.PreAttackBegan -= this.OnPreAttackBegan;
            this._fishingRod.Slasher.Finished -= this.OnFishingRodSlasherFinished;
            this._fishingRod.HookCreated -= this.OnHookCreated;

            OnScreenController.VisibilityChanged -= this.OnControllerVisibilityChanged;
            InventoryManager.EquipChanged -= this.OnInventoryManagerEquipChanged;
            AreaManager.Instance.CurrentAreaSet -= this.HandleCurrentAreaSet;
            
            if (this.mAreaTransitionAnimation != null)
            {
                CodeAnimationManager.Instance.StopAndRemoveAnimation(this.mAreaTransitionAnimation);
            }

            this.StopInvulnerableSchedule();
            this.StopInvulnerabilityBlinkingSchedule();
        }

        /// <summary>
        /// The invulnerability jobs pause and resume with the character, so pausing neither
        /// shortens the invulnerability nor changes the blink phase.
        /// </summary>
        protected override void OnPauseStateChanged(PausableBehaviour pausableBehaviour)
        {
            if (this.mInvulnerableSchedulePayload != null)
            {
                this.mInvulnerableSchedulePayload.Paused = pausableBehaviour.IsPaused;
            }

            if (this.mInvulnerableBlinkingSchedulePayload != null)
            {
                this.mInvulnerableBlinkingSchedulePayload.Paused = pausableBehaviour.IsPaused;
            }
            
            base.OnPauseStateChanged(pausableBehaviour);
        }

        /// <summary>
        /// Reapplies the speed cap for the new poison state before announcing it, so listeners see
        /// the updated limits.
        /// </summary>
        protected override void OnPoisonStateChanged()
        {
            base.OnPoisonStateChanged();
            this.UpdateMaximumVelocity();
            
            if (this.MainCharPoisonStateChanged != null) 
            {
                this.MainCharPoisonStateChanged(this, new MainCharPoisonStatedChangedEventArgs(this.IsPoisoned));
            }
        }

        /// <summary>
        /// A lock is added only on entering slime and removed only on leaving it, so standing on
        /// slime holds exactly one lock from this source. For example, normal then slime then slime
        /// then normal gives one add and one remove.
        /// </summary>
        protected override void InternalFixedUpdate()
        {
            GroundType currentGroundType = AreaManager.Instance.GetGroundType(this.Position);

            if (currentGroundType == GroundType.Slime)
            {
                if (this.mPreviousGroundType != GroundType.Slime)
                {
                    this.ApplySlimyGroundPoisonEffect();
                }
            }
            else if (this.mPreviousGroundType == GroundType.Slime)
            {
                this.RemoveSlimyGroundPoisonEffect();
            }

            this.mPreviousGroundType = currentGroundType;
        }

        #endregion

        /// <summary>
        /// Swaps between the disgusted and normal face objects. Exactly one is active afterwards.
        /// </summary>
        public void ChangeDisgustingExpressionVisibility(Boolean visible)
        {
            this._disgustingSpriteRenderer.gameObject.SetActive(visible);
            this._normalSpriteRenderer.gameObject.SetActive(!visible);
        }

        /// <summary>
        /// Callable from other code too. Each call adds one slime lock, which has to be matched by
        /// a remove before the slime effect ends.
        /// </summary>
        public void ApplySlimyGroundPoisonEffect()
        {
            this.mIsInSlimyGroundSemaphore.AddLock();
        }

        public void RemoveSlimyGroundPoisonEffect()
        {
            this.mIsInSlimyGroundSemaphore.RemoveLock();
        }

        #region Public Methods

        /// <summary>
        /// Jumps straight to the level-finished clip at its start and plays the celebration sound
        /// and the level-end jingle.
        /// </summary>
        public void CommemorateLevelEnd()
        {
            this.Animator.Play(LEVEL_FINISHED_ANIMATION, 0, 0f);
            SoundManager.PlayCharacterLevelEndCelebration(this.transform.position);
            SoundManager.PlayLevelEndJingle();
        }

        /// <summary>
        /// Ignored and returns false while invulnerable or dead. Otherwise it cancels any cast,
        /// stops the character, applies the base hit, shakes the camera, starts invulnerability and
        /// returns true. The hit particle is skipped when the striking transform carries
        /// CancelCombatHitParticle.
        /// </summary>
        public override Boolean OnCharacterHit(Transform referenceTransform, Collider referenceCollider, Int32 damage, Single? knockbackDistanceOverride = null, Boolean applyStun = true, Action<Character> afterKnockbackAction = null)
        {
            if (!this.mIsInvulnerable && !this.IsDead)
            {
                if (this._fishingRod.IsFishing)
                {
                    this._fishingRod.CancelFishing();
                }
            
                this.mRunner.Stop();
                base.OnCharacterHit(referenceTransform, referenceCollider, damage, knockbackDistanceOverride, applyStun, afterKnockbackAction);
                GameCamera.Instance.CameraShaker.Shake(5f, AREA_SAFE_OFFSET, CAMERA_FOLLOW_TIME, 10);
                this.BecameInvulnerable();

                if (referenceTransform.GetComponent<CancelCombatHitParticle>() == null)
                {
                    this.PlayCombatHitEffect(referenceCollider);
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Follows the same guard and steps as a combat hit, without the camera shake, and returns
        /// the base trap result instead of always true.
        /// </summary>
        public override Boolean OnTrapHit(Trap trap, Collider referenceCollider)
        {
            if (!this.mIsInvulnerable && !this.IsDead)
            { 
                if (this._fishingRod.IsFishing)
                {
                    this._fishingRod.CancelFishing();
                }

                this.mRunner.Stop();

                Boolean applyKnockback = base.OnTrapHit(trap, referenceCollider);
				
				if(trap.GetComponent<CancelCombatHitParticle>() == null) 
				{
                	this.PlayCombatHitEffect(referenceCollider);
				}
					
                this.BecameInvulnerable();
                
                return applyKnockback;
            }
            
            return false;
        }

        #endregion

        #region Animation Events

        /// <summary>
        /// Animation event for each step: plays the sound for the ground under the character. Its
        /// flag is true only while poisoned and when the campaign id read in Awake equals 2.
        /// </summary>
        public void OnStepTook()
        {
            GroundType currentGroundType = AreaManager.Instance.GetGroundType(this.Position);
			SoundManager.PlayGroundWalk(currentGroundType, this.IsPoisoned && this.mCurrentCampaignIndex == 2);
        }

        /// <summary>
        /// Animation event at the end of the death clip: it reloads the active scene by name.
        /// </summary>
        public void OnDeathAnimationFinished()
        {
            LoadingManager.LoadAnotherScene(SceneManager.GetActiveScene().name);
        }

        /// <summary>
        /// Animation events that put the matching body and cape sprites from the skin receiver onto
        /// the two renderers.
        /// </summary>
        public void SetIdleParts()
        {
            this._bodySpriteRenderer.sprite = this.mSkinReceiver.BodyIdle;
            this._capeSpriteRenderer.sprite = this.mSkinReceiver.CapeIdle;
        }

        public void SetWalkParts()
        {
            this._bodySpriteRenderer.sprite = this.mSkinReceiver.BodyWalk;
            this._capeSpriteRenderer.sprite = this.mSkinReceiver.CapeWalk;
        }

        public void SetRunParts()
        {
            this._bodySpriteRenderer.sprite = this.mSkinReceiver.BodyRun;
            this._capeSpriteRenderer.sprite = this.mSkinReceiver.CapeRun;
        }

        public void SetRunBackParts()
        {
            this._bodySpriteRenderer.sprite = this.mSkinReceiver.BodyRunBack;
            this._capeSpriteRenderer.sprite = this.mSkinReceiver.CapeRunBack;
        }

        #endregion

        #region Tiny Fish

        /// <summary>
        /// Forwards to the tiny fish that Awake detached from the hierarchy.
        /// </summary>
        public void OnCollidedWithTinyFishHighlightable(AbstractTinyFishHighlightable highlightable)
        {
            this.mTinyFish.OnActivatedHighlitghtable(highlightable);
        }

        public void AddSecretAreaTrigger(SecretAreaTrigger trigger)
        {
            this.mTinyFish.AddSecretAreaTrigger(trigger);
        }

        public void RemoveSecretAreaTrigger(SecretAreaTrigger trigger)
        {
            this.mTinyFish.RemoveSecretAreaTrigger(trigger);
        }

        /// <summary>
        /// Only an orb that carries an AbstractTinyFishHighlightable is passed on to the tiny fish.
        /// Any other orb is ignored.
        /// </summary>
        public void OnEnergyTurretSummonedOrb(SkyfishBossPingPongProjectile orb)
        {
            AbstractTinyFishHighlightable highlightable = orb.GetComponent<AbstractTinyFishHighlightable>();

            if (highlightable != null)
            {
                this.mTinyFish.OnActivatedHighlitghtable(highlightable);
            }
        }

        #endregion
    }
}
