/*
 * Runs a flying boss fight as a loop of weighted random attacks. EvaluateNextAttack picks an
 * attack type, a Set…Attack method prepares its state, and RunPreActionAndSetState waits the
 * configured pre-attack delay. The next state change fires an Animator trigger, and the On…
 * handlers called back from outside carry the attack until OnAttackEnded draws the next one after
 * the post-attack delay. The death ray instead moves through DeathRayAttackPhase values in Update,
 * FixedUpdate and scheduled callbacks, while falls and rises are curves driven by hand on the
 * _emptyFix child, with a ground shadow following its X and Z. Pending schedules and code
 * animations are kept in fields so pause, death and destruction can reach them.
 */
namespace peldador.Skyfish.Characters.Bosses
{
    using peldador.Skyfish.AreaManagement;
    using peldador.Skyfish.CameraManagement;
    using peldador.Skyfish.Configurations;
    using peldador.Skyfish.GamingSocialNetwork;
    using peldador.Skyfish.Particles;
    using peldador.Skyfish.Projectiles;
    using peldador.Skyfish.Sorting;
    using peldador.Skyfish.Traps;
    using peldador.Skyfish.VelocityProviders;
    using peldador.Skyfish.Weapons;
    using peldador.Utils;
    using peldador.Utils.Animations;
    using peldador.Utils.Pause;
    using peldador.Utils.Probability;
    using System;
    using System.Collections.Generic;
    using UnityEngine;

    public class SkyfishBoss : BaseBoss
    {
        const float HEAVY_MASS = Mathf.Infinity;

        /// <summary>
        /// Clip names read through Animator.GetClip so the fail, fall and rise curve animations
        /// last as long as, or a share of, the matching body or wing clip.
        /// </summary>
        const string PING_PONG_FALL_ANIMATION = "PingPongFall";
        const string PING_PONG_RISING_ANIMATION = "PingPongRising";
        const string PING_PONG_FAIL_ANIMATION = "PingPongFail";
        const string WING_PING_PONG_RISING_ANIMATION = "WingPingPongRising";

        /// <summary>
        /// Each member's name doubles as an Animator trigger or state name: GetAnimationTriggers
        /// exposes all of them, and the code calls SetTrigger or Play with a member's ToString(),
        /// so renaming a member means renaming the matching Animator parameter.
        /// </summary>
        enum Animations
        {
            Idle,
            GuidedShotConjurationStart,
            GuidedShotConjurationEnd,
            ModifyArena,
            SuperRayStart,
            SuperRayAttacking,
            SuperRayEnd,

            PingPongStart,
            PingPongBeat,
            PingPongSuccess,
            PingPongFail,
            Final
        };
        /// <summary>
        /// Progress of the death-ray attack, held in the nullable mCurrentDeathRayPhase.
        /// InternalUpdate moves Pursuing to Charging, scheduled callbacks move Charging to
        /// Attacking and Attacking to Recovering, and the phase returns to null once the recovery
        /// animation and the return move have both finished.
        /// </summary>
        enum DeathRayAttackPhase
        {
            Pursuing,
            Charging,
            Attacking,
            Recovering
        }
        /// <summary>
        /// Wing Animator state names played directly by PlayWingsAnimation; Fall and Rising also
        /// switch the shadow animation.
        /// </summary>
        enum WingAnimations
        {
            WingAnimation,
            WingPingPongFail,
            WingPingPongFall,
            WingPingPongRising
        }

        [SerializeField]
        Animator _wingsAnimator;
        /// <summary>
        /// Visual child whose local Y and Z are animated for flight height and the fail knock-back,
        /// and whose scale shrinks while grounded; the shadow follows its world X and Z.
        /// </summary>
        [SerializeField]
        Transform _emptyFix;
        /// <summary>
        /// Outer trap groups as serialized; Awake appends _centerTrapGroup, so the center group is
        /// always the last entry and CenterTrapGroupIndex relies on that.
        /// </summary>
        [SerializeField]
        List<SkyfishTrapGroup> _trapGroups;
        [SerializeField]
        SkyfishTrapGroup _centerTrapGroup;
        /// <summary>
        /// Spawn and parent point for the ping-pong projectile, and the target it is sent back
        /// toward after a slash.
        /// </summary>
        [SerializeField]
        Transform _pingPongExit;
        [SerializeField]
        SpriteRenderer _deathRayOrbSprite;
        [SerializeField]
        SkyfishDeathRay _deathRay;
        /// <summary>
        /// Curves mapping normalized time to progress for the fall, the rise and the Z knock-back;
        /// Awake initializes all three before use.
        /// </summary>
        [SerializeField]
        CustomCurve _fallCurve;
        [SerializeField]
        CustomCurve _riseCurve;
        [SerializeField]
        CustomCurve _zTravelCurve;
        [SerializeField]
        SkyfishShadow _shadow;
        [SerializeField]
        Transform _riseParticleExit;
        [SerializeField]
        Transform _fallParticleExit;

        SkyfishBossConfiguration mConfiguration;
        SkyfishBossConfiguration.ExplosiveOrbAttack mExplosiveOrbConfiguration;
        SkyfishBossConfiguration.PingPongAttack mPingPongConfiguration;
        SkyfishBossConfiguration.DeathRayAttack mDeathRayConfiguration;

        /// <summary>
        /// Indices into _trapGroups used by OnDeactivateTrapGroup and OnActivateTrapGroup; a null
        /// deactivate index means nothing is switched off. mLastSortedTrapGroupIndex remembers the
        /// last outer group drawn, so the next draw skips it and the next trap attack switches it
        /// off.
        /// </summary>
        int? mTrapGroupToDeactivateIndex;
        int? mTrapGroupToActivateIndex;
        int? mLastSortedTrapGroupIndex;

        /// <summary>
        /// The death-ray attack ends only when both of these are true, in either order;
        /// SetDeathRayAttack clears them.
        /// </summary>
        bool mDeathRayRecoveryAnimationEnded;
        bool mDeathRayRecoveryMoveToEnded;
        /// <summary>
        /// Set while the FixedUpdate curve animations on _emptyFix run; each is cleared on the step
        /// that reaches its total time.
        /// </summary>
        bool mIsMakingYAnimation;
        bool mIsMakingZAnimation;
        /// <summary>
        /// Set once a reflect roll fails; the projectile's next arrival at the fail position then
        /// starts the fail sequence. SetPingPongAttack resets it.
        /// </summary>
        bool mWillFailPingPongAttack;
        /// <summary>
        /// Once the player has slashed any ping-pong projectile, later projectiles get neither the
        /// highlight component nor the OnEnergyTurretSummonedOrb call; nothing here sets it back to
        /// false.
        /// </summary>
        bool mHasPlayerAlreadyHitAPingPong;

        /// <summary>
        /// State of the Y curve animation, filled by DoYAnimation and advanced by
        /// Time.fixedDeltaTime in InternalFixedUpdate; the Z fields below work the same way.
        /// </summary>
        float mCurrentYAnimationTime;
        float mTotalYAnimationTime;
        float mYAnimationInitialValue;
        float mYAnimationDestinationValue;

        float mCurrentZAnimationTime;
        float mTotalZAnimationTime;
        float mZAnimationInitialValue;
        float mZAnimationDestinationValue;
        /// <summary>
        /// Chance in the 0 to 1 range, compared with a uniform roll each time the projectile
        /// returns to the launch position; it starts at the configured value for each ping-pong
        /// attack and drops by the decay after each successful beat.
        /// </summary>
        float mCurrentPingPongReflectChance;

        CustomCurve mCurrentYAnimationCurve;
        CustomCurve mCurrentZAnimationCurve;

        /// <summary>
        /// Invoked once when the matching curve animation finishes; starting a new animation
        /// replaces it.
        /// </summary>
        Action mYAnimationEndCallback;
        Action mZAnimationEndCallback;

        /// <summary>
        /// Handles of pending GameTimeScheduler calls, kept so OnPauseStateChanged can pause them
        /// and StopSchedulesAndAnimations can stop them; each field only holds the latest schedule
        /// of its kind.
        /// </summary>
        SchedulePayload mPreDelaySchedulePayload;
        SchedulePayload mPosDelaySchedulePayload;
        SchedulePayload mChargingDeathRayEndSchedulePayload;
        SchedulePayload mAttackDeathRayEndSchedulePayload;

        /// <summary>
        /// Boss position at Awake; the death-ray recovery returns to its X and Z.
        /// </summary>
        Vector3 mCentralPosition;
        /// <summary>
        /// Scale of _emptyFix at Awake, the reference for the grounded shrink and for the restore
        /// on rise.
        /// </summary>
        Vector3 mOriginalEmptyScale;
        /// <summary>
        /// Horizontal offset from _emptyFix to the shadow at Awake, with Y removed, applied again
        /// every frame by UpdateShadowPosition.
        /// </summary>
        Vector3 mShadowOffset;

        SkyfishBarrel mBarrel;
        /// <summary>
        /// Parent the ping-pong projectile had when created; it is restored before launch so the
        /// projectile stops following _pingPongExit.
        /// </summary>
        Transform mOriginalPingPongProjectileParent;
        SkyfishBossPingPongProjectile mPingPongProjectile;

        GameobjectRelativeScaleAnimation mDeathRayOrbScaleAnimation;
        GameobjectAbsoluteScaleAnimation mScaleDownAnimation;
        GameobjectAbsoluteScaleAnimation mScaleUpAnimation;

        /// <summary>
        /// Chooses the next attack; Awake fills it with one entry per configured attack chance.
        /// </summary>
        TankSequenceManager mTankSequenceManager;

        /// <summary>
        /// ChangeInitialValue is called with a positive value when a rise starts and a negative one
        /// when a fall lands.
        /// </summary>
        ManualSorting mManualSortingScript;

        #region Properties
        /// <summary>
        /// Fetched on first use and cached; the three attack configuration properties below cache
        /// their own sections of it the same way.
        /// </summary>
        private SkyfishBossConfiguration Configuration
        {
            get
            {
                if (mConfiguration == null)
                    mConfiguration = CharactersConfigurations.GetBossConfiguration<SkyfishBossConfiguration>(GetType());

                return mConfiguration;
            }
        }
        private SkyfishBossConfiguration.ExplosiveOrbAttack ExplosiveOrbAttackConfiguration
        {
            get
            {
                if (mExplosiveOrbConfiguration == null)
                    mExplosiveOrbConfiguration = Configuration.GetAttackConfiguration<SkyfishBossConfiguration.ExplosiveOrbAttack>(SkyfishBossAttackType.ExplosiveOrbs);

                return mExplosiveOrbConfiguration;
            }
        }
        private SkyfishBossConfiguration.PingPongAttack PingPongAttackConfiguration
        {
            get
            {
                if (mPingPongConfiguration == null)
                    mPingPongConfiguration = Configuration.GetAttackConfiguration<SkyfishBossConfiguration.PingPongAttack>(SkyfishBossAttackType.PingPong);

                return mPingPongConfiguration;
            }
        }
        private SkyfishBossConfiguration.DeathRayAttack DeathRayAttackConfiguration
        {
            get
            {
                if (mDeathRayConfiguration == null)
                    mDeathRayConfiguration = Configuration.GetAttackConfiguration<SkyfishBossConfiguration.DeathRayAttack>(SkyfishBossAttackType.DeathRay);

                return mDeathRayConfiguration;
            }
        }
        /// <summary>
        /// Last index of _trapGroups, valid only after Awake has appended the center group. With
        /// three outer groups the center index is 3.
        /// </summary>
        private int CenterTrapGroupIndex
        {
            get
            {
                return _trapGroups.Count - 1;
            }
        }

        /// <summary>
        /// Attack in progress, or the one last started; OnAttackEnded and the Attacking state read
        /// its Value, so it must be set before either runs. Most attacks set it before the
        /// pre-delay, the death ray only once the pre-delay ends.
        /// </summary>
        SkyfishBossAttackType? mCurrentAttackType = null;
        private SkyfishBossAttackType? CurrentAttack
        {
            get
            {
                return mCurrentAttackType;
            }
            set
            {
                mCurrentAttackType = value;
            }
        }

        /// <summary>
        /// Null whenever no death ray is running; InternalUpdate and InternalFixedUpdate only act
        /// on it when it has a value.
        /// </summary>
        DeathRayAttackPhase? mCurrentDeathRayPhase = null;

        protected override bool CanMove
        {
            get
            {
                return !PausableBehaviour.IsPaused;
            }
        }

        protected override Achievements BeatAchievement
        {
            get
            {
                return Achievements.Achievement03;
            }
        }

        protected override Achievements BeatPrimaryEquipmentAchievement
        {
            get
            {
                return Achievements.Achievement06;
            }
        }
        #endregion

        #region Base
        /// <summary>
        /// Names of every Animations member, handed to the base class as trigger names.
        /// </summary>
        protected override IEnumerable<string> GetAnimationTriggers()
        {
            return Enum.GetValues(typeof(Animations)).Cast<Animations>().Select(animation => animation.ToString());
        }
        /// <summary>
        /// The center trap group must be appended before anything reads CenterTrapGroupIndex, and
        /// the configuration properties fill their caches here on first read.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();

            _fallCurve.Initialize();
            _riseCurve.Initialize();
            _zTravelCurve.Initialize();
            _trapGroups.Add(_centerTrapGroup);

            Rigidbody.mass = HEAVY_MASS;

            // Registers Attacking, Aggressive and Recovering; InternalOnStateChanged maps each of
            // them to an Animator trigger.
            StateMachine.AddState(BossStates.Attacking);
            StateMachine.AddState(BossStates.Aggressive);
            StateMachine.AddState(BossStates.Recovering);

            mCentralPosition = transform.position;
            // Only X and Z of the offset are kept, so the shadow stays at its own height while
            // _emptyFix moves up and down.
            mShadowOffset = (_shadow.transform.position - _emptyFix.position).RemoveY();
            // Starts _emptyFix at the configured flying height in local Y.
            _emptyFix.transform.localPosition = new Vector3(_emptyFix.transform.localPosition.x, Configuration.FlyingYPosition, _emptyFix.transform.localPosition.z);

            mOriginalEmptyScale = _emptyFix.localScale;

            // The barrel reports when it finishes shooting, which ends the orb animation, and each
            // orb it creates is set to ignore collisions with the boss collider.
            mBarrel = GetComponentInChildren<SkyfishBarrel>();
            mBarrel.FinishedShooting += OnBarrelFinishedShooting;
            mBarrel.ProjectileCreated += OnProjectileCreated;
            mBarrel.Configure(gameObject, ExplosiveOrbAttackConfiguration);

            _deathRay.Configure(DeathRayAttackConfiguration.RayVelocityScalePerSecond, DeathRayAttackConfiguration.HideAnimationTime, DeathRayAttackConfiguration.Damage);

            // Every configured attack chance becomes a sequence keyed by its attack;
            // SortNextAttack casts the drawn key back to SkyfishBossAttackType.
            mTankSequenceManager = new TankSequenceManager(false);
            foreach (var key in Configuration.AttackChances.Keys)
            {
                var value = Configuration.AttackChances[key];
                mTankSequenceManager.AddSequence(key, value);
            }

            // Moves the shadow back under the boss root once the second presentation ends;
            // SetInitialState had parented it to the Animator transform.
            FinishedSecondPresentation += OnFinishedSecondPresentationInvoked;

            mManualSortingScript = GetComponent<ManualSorting>();
        }
        protected override void Start()
        {
            base.Start();

            // Makes the player's fishing-rod slasher ignore this boss's scene collider.
            FishingRod rod = MainCharacter.Instance.FishingRod;
            rod.Slasher.AddIgnoredSceneCollider(SceneColliderContainer.Collider);
        }
        protected override void SetInitialState()
        {
            base.SetInitialState();

            // Parents the shadow to the Animator transform and places it at once, before the first
            // Update.
            _shadow.transform.parent = Animator.transform;
            UpdateShadowPosition();
        }
        /// <summary>
        /// Turns state changes into Animator triggers; Attacking needs CurrentAttack set because
        /// its trigger depends on the attack. Dead uses Play from time 0 instead of a trigger, so
        /// the final animation starts at once.
        /// </summary>
        protected override void InternalOnStateChanged(StateMachineManager stateMachine)
        {
            var currentState = stateMachine.CurrentState.ToString();

            switch (currentState)
            {
                case BossStates.Idle:
                case BossStates.Aggressive:
                    Animator.SetTrigger(Animations.Idle.ToString());
                    break;

                case BossStates.Attacking:
                    switch (CurrentAttack.Value)
                    {
                        case SkyfishBossAttackType.ExplosiveOrbs:
                            Animator.SetTrigger(Animations.GuidedShotConjurationStart.ToString());
                            break;

                        case SkyfishBossAttackType.TrapManagement:
                            Animator.SetTrigger(Animations.ModifyArena.ToString());
                            break;

                        case SkyfishBossAttackType.DeathRay:
                            Animator.SetTrigger(Animations.SuperRayAttacking.ToString());
                            break;

                        case SkyfishBossAttackType.PingPong:
                            Animator.SetTrigger(Animations.PingPongStart.ToString());
                            break;
                    }
                    break;

                case BossStates.Recovering:
                    Animator.SetTrigger(Animations.SuperRayEnd.ToString());
                    break;

                case BossStates.Dead:
                    Animator.Play(Animations.Final.ToString(), 0, 0f);
                    break;
            }
        }
        protected override void InternalUpdate()
        {
            // While pursuing, the charge starts as soon as the player's X is within the configured
            // distance of the boss, whatever the Z. Example: boss X 2, player X 3.5 and a
            // threshold of 2 give a difference of 1.5, so charging begins.
            if (mCurrentDeathRayPhase != null && mCurrentDeathRayPhase == DeathRayAttackPhase.Pursuing)
            {
                var actualPosition = MainCharacter.Instance.Position;
                var xDifference = Mathf.Abs(actualPosition.x - Position.x);

                if (xDifference <= DeathRayAttackConfiguration.XMaximumDifferenceToBeginAttack)
                    StartDeathRayCharge();
            }

            UpdateShadowPosition();
        }
        protected override void InternalFixedUpdate()
        {
            // In every death-ray phase except Recovering the boss steers toward the player here;
            // during recovery MoveToPosition moves it.
            if (mCurrentDeathRayPhase.HasValue
                && mCurrentDeathRayPhase != DeathRayAttackPhase.Recovering)
            {
                Vector3 actualPosition = Position;
                Vector3 mcPosition = MainCharacter.Instance.Position;
                Vector3 mcDifference = GetDifferenceVectorToMainCharacter();
                float zDifference = actualPosition.z - mcPosition.z;
                float xVelocity = 0f;

                switch (mCurrentDeathRayPhase)
                {
                    case DeathRayAttackPhase.Pursuing:
                        xVelocity = DeathRayAttackConfiguration.XInitialPursueVelocity;
                        break;

                    case DeathRayAttackPhase.Charging:
                        xVelocity = DeathRayAttackConfiguration.XChargingPursueVelocity;
                        break;

                    case DeathRayAttackPhase.Attacking:
                        xVelocity = DeathRayAttackConfiguration.XAttackingPursueVelocity;
                        break;
                }

                // X moves toward the player at the phase's speed but is clamped so it never passes
                // the player's X. Example: boss X 0, player X 2, speed 4 and a step of 0.02 give a
                // displacement of 0.08, and Min(0.08, 2) keeps 0.08.
                float xDirection = Mathf.Sign(mcDifference.x);
                float xDisplacement = xVelocity * xDirection * Time.fixedDeltaTime;
                float zDisplacement = DeathRayAttackConfiguration.ZEscapeVelocity * Time.fixedDeltaTime;

                float xCoordinate = Position.x;
                float zCoordinate = Position.z;

                float minimumZDistance = DeathRayAttackConfiguration.MinimumZDistance;
                float maximumZDistance = DeathRayAttackConfiguration.MaximumZDistance;

                // Z only changes when the boss is outside the band from MinimumZDistance to
                // MaximumZDistance ahead of the player; it then moves back toward the band at
                // ZEscapeVelocity without passing its edge. Example: player Z 0, boss Z 1, minimum
                // 3 and a step of 0.5 give Min(1.5, 3) = 1.5.
                if (zDifference < minimumZDistance)
                    zCoordinate = Mathf.Min(Position.z + zDisplacement, mcPosition.z + minimumZDistance);
                else if (zDifference > maximumZDistance)
                    zCoordinate = Mathf.Max(Position.z - zDisplacement, mcPosition.z + maximumZDistance);

                if (xDirection >= 0f)
                    xCoordinate = Mathf.Min(Position.x + xDisplacement, mcPosition.x);
                else
                    xCoordinate = Mathf.Max(Position.x + xDisplacement, mcPosition.x);

                Position = new Vector3(xCoordinate, Position.y, zCoordinate);
            }

            // Flight height driven by a curve: the curve maps normalized time to progress, which
            // scales the signed span added to the initial value. Example: from 5 down to 0 with
            // progress 0.5 gives 5 + 5 * -1 * 0.5 = 2.5.
            if (mIsMakingYAnimation)
            {
                float difference = mYAnimationDestinationValue - mYAnimationInitialValue;
                float sign = Mathf.Sign(difference);

                float scaledDifference = Mathf.Abs(difference);
                float normalizedTime = Mathf.Clamp01(mCurrentYAnimationTime / mTotalYAnimationTime);
                float curveProgress = mCurrentYAnimationCurve.GetSpace(normalizedTime);
                float resultValue = mYAnimationInitialValue + scaledDifference * sign * curveProgress;

                _emptyFix.transform.localPosition = new Vector3(_emptyFix.transform.localPosition.x, resultValue, _emptyFix.transform.localPosition.z);

                // Time is checked before it is advanced, so the animation ends on the first step
                // whose time has reached the total, with normalized time clamped to 1 on that
                // step.
                if (mCurrentYAnimationTime >= mTotalYAnimationTime)
                {
                    mIsMakingYAnimation = false;

                    if (mYAnimationEndCallback != null)
                        mYAnimationEndCallback();

                    // A negative sign means a landing, which adds the strong shake and the sorting
                    // change. A zero span counts as rising, since Mathf.Sign(0) returns 1.
                    if (sign == -1)
                    {
                        PlayStrongCameraShake();
                        mManualSortingScript.ChangeInitialValue(-20000);
                    }
                }
                mCurrentYAnimationTime += Time.fixedDeltaTime;
            }

            // Same scheme as the Y animation but on local Z, with no extra effects at the end.
            if (mIsMakingZAnimation)
            {
                float difference = mZAnimationDestinationValue - mZAnimationInitialValue;
                float sign = Mathf.Sign(difference);

                float scaledDifference = Mathf.Abs(difference);
                float normalizedTime = Mathf.Clamp01(mCurrentZAnimationTime / mTotalZAnimationTime);
                float curveProgress = mCurrentZAnimationCurve.GetSpace(normalizedTime);
                float resultValue = mZAnimationInitialValue + scaledDifference * sign * curveProgress;

                _emptyFix.transform.localPosition = new Vector3(_emptyFix.transform.localPosition.x, _emptyFix.transform.localPosition.y, resultValue);

                if (mCurrentZAnimationTime >= mTotalZAnimationTime)
                {
                    mIsMakingZAnimation = false;

                    if (mZAnimationEndCallback != null)
                        mZAnimationEndCallback();
                }
                mCurrentZAnimationTime += Time.fixedDeltaTime;
            }
        }
        /// <summary>
        /// The first attack is drawn straight away, with no post-attack delay.
        /// </summary>
        protected override void StartFightInternally()
        {
            Animator.Play(Animations.Idle.ToString());
            EvaluateNextAttack();
        }
        /// <summary>
        /// Copies the pause flag to every stored schedule and code animation so delays and scaling
        /// freeze with the game; fields that are still null are skipped.
        /// </summary>
        protected override void OnPauseStateChanged(PausableBehaviour pausableBehaviour)
        {
            base.OnPauseStateChanged(pausableBehaviour);

            if (mPreDelaySchedulePayload != null)
                mPreDelaySchedulePayload.Paused = pausableBehaviour.IsPaused;
            if (mPosDelaySchedulePayload != null)
                mPosDelaySchedulePayload.Paused = pausableBehaviour.IsPaused;
            if (mChargingDeathRayEndSchedulePayload != null)
                mChargingDeathRayEndSchedulePayload.Paused = pausableBehaviour.IsPaused;
            if (mAttackDeathRayEndSchedulePayload != null)
                mAttackDeathRayEndSchedulePayload.Paused = pausableBehaviour.IsPaused;

            if (mDeathRayOrbScaleAnimation != null)
            {
                if (pausableBehaviour.IsPaused)
                    CodeAnimationManager.Instance.PauseAnimation(mDeathRayOrbScaleAnimation);
                else
                    CodeAnimationManager.Instance.ResumeAnimation(mDeathRayOrbScaleAnimation);
            }
            if (mScaleDownAnimation != null)
            {
                if (pausableBehaviour.IsPaused)
                    CodeAnimationManager.Instance.PauseAnimation(mScaleDownAnimation);
                else
                    CodeAnimationManager.Instance.ResumeAnimation(mScaleDownAnimation);
            }
            if (mScaleUpAnimation != null)
            {
                if (pausableBehaviour.IsPaused)
                    CodeAnimationManager.Instance.PauseAnimation(mScaleUpAnimation);
                else
                    CodeAnimationManager.Instance.ResumeAnimation(mScaleUpAnimation);
            }
        }
        protected override void OnDestroy()
        {
            base.OnDestroy();
            StopSchedulesAndAnimations();
        }
        protected override void OnDeath()
        {
            // Pending schedules and code animations are stopped so no attack step runs after
            // death.
            base.OnDeath();
            StopSchedulesAndAnimations();
            CanUpdateInternally = true;
            SoundManager.SkyDeath();
        }
        #endregion

        #region Events
        /// <summary>
        /// No code in this class calls the handlers in this region; they are the hooks through
        /// which each attack's steps arrive from outside, and several of them end in OnAttackEnded.
        /// </summary>
        void OnIntroActivateCentralTrapGroup()
        {
            ActivateTrapGroup(CenterTrapGroupIndex);
            SoundManager.PlayBossBGM();
        }
        void OnIntroRoar()
        {
            PlayRoarCameraShake();
        }

        void OnExplosiveOrbsConjuration()
        {
            mBarrel.StartConjuration();
        }
        void OnExplosiveOrbsAttackEnd()
        {
            OnAttackEnded();
        }

        /// <summary>
        /// Does nothing when no group was queued, as on the first trap attack or after the
        /// ping-pong recovery.
        /// </summary>
        void OnDeactivateTrapGroup()
        {
            if (mTrapGroupToDeactivateIndex != null)
            {
                DeactivateTrapGroup(mTrapGroupToDeactivateIndex.Value);
                mTrapGroupToDeactivateIndex = null;
            }
        }
        /// <summary>
        /// Expects mTrapGroupToActivateIndex to have been set by SetTrapManagementAttack or
        /// OnPingPongRiseEnd, and clears it after use.
        /// </summary>
        void OnActivateTrapGroup()
        {
            ActivateTrapGroup(mTrapGroupToActivateIndex.Value);
            mTrapGroupToActivateIndex = null;
        }
        void OnTrapManagementEnd()
        {
            OnAttackEnded();
        }

        /// <summary>
        /// Creates the projectile at _pingPongExit with the configured fail and reflect distances,
        /// and parents it there so it follows the boss until OnPingPongAttackEnd launches it.
        /// </summary>
        void OnPingPongProjectileCast()
        {
            Area currentArea = AreaManager.Instance.CurrentArea;
            MainCharacter player = MainCharacter.Instance;
            Vector3 origin = _pingPongExit.position.GetMaskedZPosition(player.SceneColliderContainer.Collider.bounds.center.y);

            mPingPongProjectile = SkyfishBossPingPongProjectile.Create(origin, currentArea, gameObject, PingPongAttackConfiguration.MaximumDistanceToFail, PingPongAttackConfiguration.MaximumDistanceToReflect);

            if (!mHasPlayerAlreadyHitAPingPong)
            {
                mPingPongProjectile.gameObject.AddComponent<TinyFishHighlightable_PingPongOrb>();
                MainCharacter.Instance.OnEnergyTurretSummonedOrb(mPingPongProjectile);
            }


            mPingPongProjectile.Removed += OnPingPongProjectileRemoved;
            mPingPongProjectile.RemovedFromArea += OnPingPongProjectileRemovedFromArea;
            mPingPongProjectile.DamageCaused += OnPingPongProjectileDamageCaused;
            mPingPongProjectile.SlashReceived += OnPingPongProjectileSlashReceived;
            mPingPongProjectile.ArrivedOnFailPosition += OnPingPongProjectileArrivedOnFailPosition;
            mPingPongProjectile.ArrivedOnLaunchPosition += OnPingPongProjectileArrivedOnLaunchPosition;

            // Keeps the projectile from colliding with the boss that cast it.
            Physics.IgnoreCollision(mPingPongProjectile.SceneCollider, SceneColliderContainer.Collider);

            mOriginalPingPongProjectileParent = mPingPongProjectile.transform.parent;

            mPingPongProjectile.transform.parent = _pingPongExit;
            mPingPongProjectile.PlayScaleAnimation(1f);
        }
        /// <summary>
        /// Restores the original parent first, then launches toward the player's current position
        /// in the horizontal plane, passing the compensated exit position and the current position.
        /// </summary>
        void OnPingPongAttackEnd()
        {
            Vector3 difference = GetNormalizedDifferenceFromPingPongToMainCharacter(mPingPongProjectile);

            mPingPongProjectile.transform.parent = mOriginalPingPongProjectileParent;
            mPingPongProjectile.Launch(PingPongAttackConfiguration.ProjectileVelocity, difference, PingPongAttackConfiguration.Damage, GetCompensatedPingPongExitPosition(mPingPongProjectile), mPingPongProjectile.transform.position);
        }
        /// <summary>
        /// Sends the projectile back toward the player after a successful beat roll.
        /// </summary>
        void OnPingPongPing()
        {
            Vector3 difference = GetNormalizedDifferenceFromPingPongToMainCharacter(mPingPongProjectile);
            mPingPongProjectile.Reflect(difference);
        }
        void OnPingPongSuccessEnd()
        {
            OnAttackEnded();
        }
        /// <summary>
        /// Start of the failure sequence: every trap group is switched off and _emptyFix moves in
        /// local Z from 0 to HitZOffset over the whole fail clip; OnPingPongRiseStart later moves
        /// it back.
        /// </summary>
        void OnPingPongFailStart()
        {
            DeactivateAllTrapGroups();
            PlayWingsAnimation(WingAnimations.WingPingPongFail);
            SoundManager.SkyPongDamageEnergy();

            float time = Animator.GetClip(PING_PONG_FAIL_ANIMATION).length;

            DoZAnimation(time, 0f, Configuration.HitZOffset, _zTravelCurve, delegate ()
            {
            });
        }
        /// <summary>
        /// Shrinks _emptyFix in X and Z and lowers it to ground height over a share of the fall
        /// clip. Example: a 2 s clip and a share of 0.5 give 1 s; a factor of 0.8 on scale (1,1,1)
        /// targets (0.8,1,0.8). The fall particle plays on landing, and the end step in FixedUpdate
        /// adds the shake and the sorting change.
        /// </summary>
        void OnPingPongFallStart()
        {
            PlayWingsAnimation(WingAnimations.WingPingPongFall);

            float fullTime = Animator.GetClip(PING_PONG_FALL_ANIMATION).length;
            float time = fullTime * PingPongAttackConfiguration.PercentageTimeToFall;
            float scale = PingPongAttackConfiguration.ScaleDownFactor;

            Vector3 lowerScale = new Vector3(mOriginalEmptyScale.x * scale, mOriginalEmptyScale.y, mOriginalEmptyScale.z * scale);
            mScaleDownAnimation = new GameobjectAbsoluteScaleAnimation(new float[] { time }, new ValueType[] { lowerScale }, mOriginalEmptyScale);
            CodeAnimationManager.Instance.ActivateAnimation(mScaleDownAnimation, new object[] { _emptyFix.gameObject }, false, 1f);

            DoYAnimation(time, Configuration.FlyingYPosition, Configuration.GroundYPosition, _fallCurve, delegate ()
            {
                ParticleSystem particle = ParticleRetriever.GetParticle(ParticleAlias.SkyfishBossFall);
                particle.transform.position = _fallParticleExit.position;
                particle.Restart();
            });
        }
        void OnPingPongStunnedStart()
        {

        }
        /// <summary>
        /// Reverses the fall: scale returns from its current value to mOriginalEmptyScale, and Y
        /// and Z return to flying height and 0, all over the same share of the rising clip, while
        /// the rise particle plays at once.
        /// </summary>
        void OnPingPongRiseStart()
        {
            PlayWingsAnimation(WingAnimations.WingPingPongRising);

            float fullTime = Animator.GetClip(PING_PONG_RISING_ANIMATION).length;
            float time = fullTime * PingPongAttackConfiguration.PercentageTimeToRise;

            mScaleUpAnimation = new GameobjectAbsoluteScaleAnimation(new float[] { time }, new ValueType[] { mOriginalEmptyScale }, _emptyFix.transform.localScale);
            CodeAnimationManager.Instance.ActivateAnimation(mScaleUpAnimation, new object[] { _emptyFix.gameObject }, false, 1f);

            ParticleSystem particle = ParticleRetriever.GetParticle(ParticleAlias.SkyfishBossRise);
            particle.transform.position = _riseParticleExit.position;
            particle.Restart();

            DoYAnimation(time, Configuration.GroundYPosition, Configuration.FlyingYPosition, _riseCurve, delegate ()
            {
            });
            DoZAnimation(time, Configuration.HitZOffset, 0f, _zTravelCurve, delegate ()
            {
            });
        }
        /// <summary>
        /// A trap attack follows directly after the recovery and queues only the center group to be
        /// switched on, since the fail sequence switched every group off; this path skips
        /// OnAttackEnded and the post-attack delay.
        /// </summary>
        void OnPingPongRiseEnd()
        {
            _shadow.PlayAnimation(SkyfishShadow.Animations.Idle);

            mTrapGroupToDeactivateIndex = null;
            mTrapGroupToActivateIndex = CenterTrapGroupIndex;

            RunPreAttackAndPlayAttackAnimation(SkyfishBossAttackType.TrapManagement);
        }

        /// <summary>
        /// Shows the charging orb at unit scale, grows it from the initial to the final configured
        /// scale over OrbScaleTime, and schedules StartDeathRayAttack after ChargingTime.
        /// </summary>
        void OnSuperRayStartupEnd()
        {
            _deathRayOrbSprite.gameObject.SetActive(true);
            _deathRayOrbSprite.transform.localScale = Vector3.one;

            Vector3 originalScale = new Vector3(DeathRayAttackConfiguration.InitialOrbScale, DeathRayAttackConfiguration.InitialOrbScale, 1f);
            Vector3 finalScale = new Vector3(DeathRayAttackConfiguration.FinalOrbScale, DeathRayAttackConfiguration.FinalOrbScale, 1f);

            mDeathRayOrbScaleAnimation = new GameobjectRelativeScaleAnimation(new float[] { DeathRayAttackConfiguration.OrbScaleTime }, new ValueType[] { finalScale }, originalScale);
            CodeAnimationManager.Instance.ActivateAnimation(mDeathRayOrbScaleAnimation, new object[] { _deathRayOrbSprite.gameObject }, false, 1f);

            mChargingDeathRayEndSchedulePayload = GameTimeScheduler.Schedule(GameTimeScheduler.ScheduleType.Normal, StartDeathRayAttack, 1, DeathRayAttackConfiguration.ChargingTime);

            PlayRayChargingCameraShake();
        }
        /// <summary>
        /// One of the two conditions for ending the death ray; EvaluateDeathRayAttackEnd checks
        /// both.
        /// </summary>
        void OnSuperRayRecoveryEnd()
        {
            mDeathRayRecoveryAnimationEnded = true;
            EvaluateDeathRayAttackEnd();
        }

        /// <summary>
        /// Death sequence: the body rises back to flying height over the wing rising clip's length,
        /// then MoveToPosition carries it to the configured final Z in FinalAnimationExitTime, and
        /// on arrival OnBossLeave calls OnEndDying.
        /// </summary>
        void OnDeathRiseStart()
        {
            float time = _wingsAnimator.GetClip(WING_PING_PONG_RISING_ANIMATION).length;

            mScaleUpAnimation = new GameobjectAbsoluteScaleAnimation(new float[] { time }, new ValueType[] { mOriginalEmptyScale }, _emptyFix.transform.localScale);
            CodeAnimationManager.Instance.ActivateAnimation(mScaleUpAnimation, new object[] { _emptyFix.gameObject }, false, 1f);

            PlayWingsAnimation(WingAnimations.WingPingPongRising);
            DoYAnimation(time, Configuration.GroundYPosition, Configuration.FlyingYPosition, _riseCurve, delegate ()
            {
                Vector3 finalPosition = new Vector3(Position.x, Position.y, Configuration.FinalAnimationFinalZPosition);
                MoveToPosition(new FixedTimeProvider(Configuration.FinalAnimationExitTime, Position, finalPosition), OnBossLeave);
            });
        }
        void OnBossLeave()
        {
            OnEndDying();
        }
        void OnFinishedSecondPresentationInvoked(BaseBoss boss)
        {
            _shadow.transform.parent = transform;
        }

        /// <summary>
        /// Ends the orb conjuration animation once the barrel reports it has finished shooting.
        /// </summary>
        void OnBarrelFinishedShooting(SkyfishBarrel barrel)
        {
            Animator.SetTrigger(Animations.GuidedShotConjurationEnd.ToString());
        }
        void OnProjectileCreated(SkyfishBossExplosiveProjectile projectile)
        {
            Physics.IgnoreCollision(projectile.SceneCollider, SceneColliderContainer.Collider);
        }
        #endregion

        #region Animation Audio Events
        /// <summary>
        /// No code in this class calls these handlers; each forwards to one SoundManager call, and
        /// only OnWingFlap passes a position.
        /// </summary>
        void OnIntro01()
        {
            SoundManager.SkyIntro01();
        }
        void OnWingFlap()
        {
            SoundManager.SkyWingFlap(transform.position);
        }
        void OnSkyPongCast()
        {
            SoundManager.SkyPongCast();
        }
        void OnSkyPongBallHit()
        {
            SoundManager.SkyPongBallHit();
        }
        void OnSkyPongReflected()
        {
            SoundManager.SkyPongReflected();
        }
        void OnSkyPongDmgPlayerLaugh()
        {
            SoundManager.SkyPongDamagePlayerLaugh();
        }
        void OnSkyPongBossDmgTaken()
        {
            SoundManager.SkyPongDmgTaken();
        }
        void OnSkyPongBossFall()
        {
            SoundManager.SkyPongBossFall();
        }
        void OnSkyPongStunned()
        {
            SoundManager.SkyPongBossStunned();
        }
        void OnSkyPongRise()
        {
            SoundManager.SkyPongRise();
        }
        void OnSkySpikeChange()
        {
            SoundManager.SkySpikeChange();
        }
        void OnSkyRayCharge()
        {
            SoundManager.SkyRayCharge();
        }
        void OnSkyRayFire()
        {
            SoundManager.SkyRayFire();
        }
        void OnSkyIdle()
        {
            SoundManager.SkyIdle();
        }
        void OnSkyShotCast()
        {
            SoundManager.SkyShotCast();
        }
        void OnSkyShotFire()
        {
            SoundManager.SkyShotFire();
        }
        void OnSkyShotImpact()
        {
            SoundManager.SkyShotImpact();
        }
        #endregion

        #region Bossfight Events
        /// <summary>
        /// Direction from the projectile to the player, normalized with Y ignored so the projectile
        /// is aimed only in the horizontal plane.
        /// </summary>
        Vector3 GetNormalizedDifferenceFromPingPongToMainCharacter(SkyfishBossPingPongProjectile projectile)
        {
            Vector3 origin = projectile.transform.position;
            Vector3 destination = MainCharacter.Instance.Position;

            Vector3 difference = destination - origin;
            Vector3 normalizedDifference = difference.NormalizedIgnoringY();

            return normalizedDifference;
        }
        /// <summary>
        /// Hitting the player makes the attack a success; OnPingPongSuccessEnd then ends it.
        /// </summary>
        void OnPingPongProjectileDamageCaused(BaseEnemyProjectile baseEnemyProjectile, Character character)
        {
            Animator.SetTrigger(SkyfishBoss.Animations.PingPongSuccess.ToString());
        }
        /// <summary>
        /// Arrival at the fail position only matters after a failed reflect roll; otherwise nothing
        /// happens here.
        /// </summary>
        void OnPingPongProjectileArrivedOnFailPosition(SkyfishBossPingPongProjectile projectile)
        {
            if (mWillFailPingPongAttack)
            {
                mPingPongProjectile.Remove();

                ApplyHitEffect();

                PlayMediumCameraShake();

                Animator.SetTrigger(Animations.PingPongFail.ToString());
            }
        }
        /// <summary>
        /// Each return of the projectile rolls against the reflect chance. Example: start 0.9,
        /// decay 0.2 and minimum 0.3 give chances of 0.9, 0.7, 0.5, 0.3, 0.3 on successive beats. A
        /// failed roll sets no trigger, so no reflect follows, and it marks the attack as failing.
        /// </summary>
        void OnPingPongProjectileArrivedOnLaunchPosition(SkyfishBossPingPongProjectile projectile)
        {
            if (!mWillFailPingPongAttack)
            {
                float probability = UnityEngine.Random.Range(0f, 1f);

                if (probability <= mCurrentPingPongReflectChance)
                {
                    mCurrentPingPongReflectChance = Mathf.Max(mCurrentPingPongReflectChance - PingPongAttackConfiguration.DecayChanceToReflect, PingPongAttackConfiguration.MinimumChanceToReflect);
                    Animator.SetTrigger(Animations.PingPongBeat.ToString());
                }
                else
                    mWillFailPingPongAttack = true;
            }
        }
        /// <summary>
        /// A slash sends the projectile back toward the boss's compensated exit point in the
        /// horizontal plane and records that the player has hit one.
        /// </summary>
        void OnPingPongProjectileSlashReceived(SkyfishBossPingPongProjectile projectile, Collider collider)
        {
            Vector3 rawDirection = GetCompensatedPingPongExitPosition(projectile) - projectile.transform.position;
            Vector3 direction = rawDirection.NormalizedIgnoringY();

            projectile.Reflect(direction, collider, true);
            mHasPlayerAlreadyHitAPingPong = true;
        }
        /// <summary>
        /// Shifts the exit point along world Z by its height above the projectile. Example: an exit
        /// at (0,4,10) and a projectile at Y 1 give deltaY 3 and (0,4,13).
        /// </summary>
        Vector3 GetCompensatedPingPongExitPosition(SkyfishBossPingPongProjectile projectile)
        {
            float deltaY;
            deltaY = _pingPongExit.position.y - projectile.transform.position.y;
            return _pingPongExit.position + Vector3.forward * deltaY;
        }
        /// <summary>
        /// Unhooks the handlers added in OnPingPongProjectileCast, clears the stored projectile and
        /// drops its highlight component.
        /// </summary>
        void OnPingPongProjectileRemoved(BaseProjectile projectile)
        {
            projectile.Removed -= OnPingPongProjectileRemoved;
            projectile.RemovedFromArea -= OnPingPongProjectileRemovedFromArea;

            SkyfishBossPingPongProjectile pingPongProjectile = (SkyfishBossPingPongProjectile)projectile;
            pingPongProjectile.DamageCaused -= OnPingPongProjectileDamageCaused;
            pingPongProjectile.SlashReceived -= OnPingPongProjectileSlashReceived;
            mPingPongProjectile.ArrivedOnFailPosition -= OnPingPongProjectileArrivedOnFailPosition;
            pingPongProjectile.ArrivedOnLaunchPosition -= OnPingPongProjectileArrivedOnLaunchPosition;

            mPingPongProjectile = null;
            TryRemoveOrbsHighlightable(pingPongProjectile);
        }
        /// <summary>
        /// The projectile leaving the area ends the ping-pong attack and removes the highlight.
        /// </summary>
        void OnPingPongProjectileRemovedFromArea(BaseProjectile projectile)
        {
            OnAttackEnded();
            TryRemoveOrbsHighlightable(projectile as SkyfishBossPingPongProjectile);
        }
        /// <summary>
        /// Removes the highlight component if present; orbs created after the player's first hit
        /// never got one.
        /// </summary>
        void TryRemoveOrbsHighlightable(SkyfishBossPingPongProjectile orb)
        {
            if (orb.GetComponent<TinyFishHighlightable_PingPongOrb>() != null)
                Destroy(orb.GetComponent<TinyFishHighlightable_PingPongOrb>());
        }
        /// <summary>
        /// Plays the wing state by enum name and, for fall and rising, switches the shadow to the
        /// matching animation; other values leave the shadow as it is.
        /// </summary>
        void PlayWingsAnimation(WingAnimations wingAnimation)
        {
            _wingsAnimator.Play(wingAnimation.ToString());

            switch (wingAnimation)
            {
                case WingAnimations.WingPingPongFall:
                    _shadow.PlayAnimation(SkyfishShadow.Animations.Fall);
                    break;

                case WingAnimations.WingPingPongRising:
                    _shadow.PlayAnimation(SkyfishShadow.Animations.Rising);
                    break;
            }
        }
        /// <summary>
        /// Places the shadow at _emptyFix's world X and Z plus the stored offset, keeping the
        /// shadow's own Y.
        /// </summary>
        void UpdateShadowPosition()
        {
            _shadow.transform.position = new Vector3(_emptyFix.position.x + mShadowOffset.x, _shadow.transform.position.y, _emptyFix.position.z + mShadowOffset.z);
        }
        /// <summary>
        /// Arms the Y curve animation that InternalFixedUpdate advances; a new call restarts from
        /// time 0 and replaces the previous callback. A rising animation changes the sorting value
        /// at once.
        /// </summary>
        void DoYAnimation(float totalTime, float initialYValue, float destinationYValue, CustomCurve curveToUse, Action endCallback = null)
        {
            mTotalYAnimationTime = totalTime;
            mCurrentYAnimationTime = 0f;
            mYAnimationInitialValue = initialYValue;
            mYAnimationDestinationValue = destinationYValue;
            mCurrentYAnimationCurve = curveToUse;
            mYAnimationEndCallback = endCallback;

            mIsMakingYAnimation = true;

            if (destinationYValue > initialYValue)
                mManualSortingScript.ChangeInitialValue(32000);
        }
        /// <summary>
        /// Arms the Z curve animation the same way, with no sorting change.
        /// </summary>
        void DoZAnimation(float totalTime, float initialZValue, float destinationZValue, CustomCurve curveToUse, Action endCallback = null)
        {
            mTotalZAnimationTime = totalTime;
            mCurrentZAnimationTime = 0f;
            mZAnimationInitialValue = initialZValue;
            mZAnimationDestinationValue = destinationZValue;
            mCurrentZAnimationCurve = curveToUse;
            mZAnimationEndCallback = endCallback;

            mIsMakingZAnimation = true;
        }
        SkyfishBossAttackType SortNextAttack()
        {
            return (SkyfishBossAttackType)mTankSequenceManager.SortSequence();
        }
        /// <summary>
        /// Switches every group off, the center one included.
        /// </summary>
        void DeactivateAllTrapGroups()
        {
            foreach (var item in _trapGroups)
                item.SetActivated(false, 2.25f);
        }
        void DeactivateTrapGroup(int index)
        {
            SkyfishTrapGroup trapGroup = _trapGroups[index];
            trapGroup.SetActivated(false, 1f);
        }
        void ActivateTrapGroup(int index)
        {
            SkyfishTrapGroup trapGroup = _trapGroups[index];
            trapGroup.SetActivated(true, 1f);
        }
        /// <summary>
        /// Draws uniformly among outer groups, excluding the center group and the group drawn last
        /// time. Example: three outer groups plus the center with a last pick of 1 leaves 0 and 2.
        /// At least one candidate must remain, so with a single outer group only the first draw has
        /// one.
        /// </summary>
        int SortTrapGroupToActivate()
        {
            List<SkyfishTrapGroup> availableSortingTrapGroups = new List<SkyfishTrapGroup>();

            for (int x = 0; x < _trapGroups.Count; x++)
                if (x != CenterTrapGroupIndex)
                    if (mLastSortedTrapGroupIndex == null || x != mLastSortedTrapGroupIndex.Value)
                        availableSortingTrapGroups.Add(_trapGroups[x]);

            int randomIndex = UnityEngine.Random.Range(0, availableSortingTrapGroups.Count);

            SkyfishTrapGroup sortedGroup = availableSortingTrapGroups[randomIndex];
            int sortedGroupIndex = _trapGroups.IndexOf(sortedGroup);

            mLastSortedTrapGroupIndex = sortedGroupIndex;

            return sortedGroupIndex;
        }
        /// <summary>
        /// Called from InternalUpdate; the SuperRayStart animation later leads to
        /// OnSuperRayStartupEnd.
        /// </summary>
        void StartDeathRayCharge()
        {
            mCurrentDeathRayPhase = DeathRayAttackPhase.Charging;
            Animator.SetTrigger(Animations.SuperRayStart.ToString());
        }
        /// <summary>
        /// Runs from the charging schedule; the Attacking state shows SuperRayAttacking because
        /// CurrentAttack is DeathRay, and recovery follows after AttackingTime.
        /// </summary>
        void StartDeathRayAttack()
        {
            _deathRayOrbSprite.gameObject.SetActive(false);
            _deathRay.Begin();

            mCurrentDeathRayPhase = DeathRayAttackPhase.Attacking;
            StateMachine.SetState(BossStates.Attacking);

            mAttackDeathRayEndSchedulePayload = GameTimeScheduler.Schedule(GameTimeScheduler.ScheduleType.Normal, StartDeathRayRecovery, 1, DeathRayAttackConfiguration.AttackingTime);

            PlayRayShootingCameraShake();
        }
        /// <summary>
        /// Entering Recovering plays SuperRayEnd while the boss returns to mCentralPosition's X and
        /// Z at ReturnVelocity, keeping its Y; the recovery animation and the arrival each set one
        /// of the flags EvaluateDeathRayAttackEnd waits for.
        /// </summary>
        void StartDeathRayRecovery()
        {
            _deathRay.End();

            mCurrentDeathRayPhase = DeathRayAttackPhase.Recovering;
            StateMachine.SetState(BossStates.Recovering);

            Vector3 recoveringPosition = new Vector3(mCentralPosition.x, Position.y, mCentralPosition.z);

            {
                FixedFollowerVelocityProvider provider = new FixedFollowerVelocityProvider(DeathRayAttackConfiguration.ReturnVelocity, Position, recoveringPosition);
                MoveToPosition(provider, OnDeathRayRecoveryArrive);
            }
        }
        void OnDeathRayRecoveryArrive()
        {
            mDeathRayRecoveryMoveToEnded = true;
            EvaluateDeathRayAttackEnd();
        }

        /// <summary>
        /// Runs after either recovery event; the attack ends on whichever finishes second, and
        /// clearing the phase stops the steering.
        /// </summary>
        void EvaluateDeathRayAttackEnd()
        {
            if (mDeathRayRecoveryAnimationEnded && mDeathRayRecoveryMoveToEnded)
            {
                mCurrentDeathRayPhase = null;
                OnAttackEnded();
            }
        }

        /// <summary>
        /// The damage sound plays even when the boss is already dead, the only case that returns
        /// false. A false result from ReceiveDamage is treated as death: the Dead state is set
        /// before OnDeath runs.
        /// </summary>
        bool OnHitTook(Vector3 normalizedDirection, int damage, float? distanceOverride, bool applyStun, Action<Character> afterKnockbackAction)
        {
            SoundManager.SkyDamageTaken();

            if (IsDead)
                return false;

            if (ReceiveDamage(damage))
            {
                if (afterKnockbackAction != null)
                    afterKnockbackAction(this);
            }
            else
            {
                StateMachine.SetState(BossStates.Dead);
                OnDeath();
            }

            return true;
        }

        /// <summary>
        /// Every attack passes through Idle first. A delay of about 0 runs the action at once;
        /// otherwise the action is scheduled and its handle kept for pause and stop.
        /// </summary>
        void RunPreActionAndSetState(float preDelay, Action afterPreDelayAction)
        {
            StateMachine.SetState(BossStates.Idle);

            if (!Mathf.Approximately(preDelay, 0f))
                mPreDelaySchedulePayload = GameTimeScheduler.Schedule(GameTimeScheduler.ScheduleType.Normal, afterPreDelayAction, 1, preDelay);
            else
                afterPreDelayAction();
        }
        /// <summary>
        /// Records the attack and enters Attacking after its configured pre-attack delay, which
        /// fires the attack's animation trigger.
        /// </summary>
        void RunPreAttackAndPlayAttackAnimation(SkyfishBossAttackType attackType)
        {
            CurrentAttack = attackType;

            AttackConfiguration attackConfiguration = GetAttackConfiguration(CurrentAttack.Value);
            Action afterPreDelay = delegate () { StateMachine.SetState(BossStates.Attacking); };

            RunPreActionAndSetState(attackConfiguration.PreAttackDelay, afterPreDelay);
        }
        /// <summary>
        /// Returns to Idle and draws the next attack after the current attack's post-attack delay;
        /// CurrentAttack must still hold the attack that is ending.
        /// </summary>
        void OnAttackEnded()
        {
            StateMachine.SetState(BossStates.Idle);

            AttackConfiguration attackConfiguration = GetAttackConfiguration(CurrentAttack.Value);
            if (!Mathf.Approximately(attackConfiguration.PosAttackDelay, 0f))
                mPosDelaySchedulePayload = GameTimeScheduler.Schedule(GameTimeScheduler.ScheduleType.Normal, EvaluateNextAttack, 1, attackConfiguration.PosAttackDelay);
            else
                EvaluateNextAttack();
        }

        void CallAttackMethod(SkyfishBossAttackType attackType)
        {
            switch (attackType)
            {
                case SkyfishBossAttackType.DeathRay:
                    SetDeathRayAttack();
                    break;

                case SkyfishBossAttackType.ExplosiveOrbs:
                    SetExplosiveOrbAttack();
                    break;

                case SkyfishBossAttackType.PingPong:
                    SetPingPongAttack();
                    break;

                case SkyfishBossAttackType.TrapManagement:
                    SetTrapManagementAttack();
                    break;
            }
        }
        void SetExplosiveOrbAttack()
        {
            RunPreAttackAndPlayAttackAnimation(SkyfishBossAttackType.ExplosiveOrbs);
        }
        /// <summary>
        /// Each ping-pong attack resets the reflect chance and the fail flag.
        /// </summary>
        void SetPingPongAttack()
        {
            mCurrentPingPongReflectChance = PingPongAttackConfiguration.StartingChanceToReflect;
            mWillFailPingPongAttack = false;
            RunPreAttackAndPlayAttackAnimation(SkyfishBossAttackType.PingPong);
        }
        /// <summary>
        /// The group drawn last time is queued to be switched off and a new outer group is drawn;
        /// on the first trap attack nothing is switched off.
        /// </summary>
        void SetTrapManagementAttack()
        {
            mTrapGroupToDeactivateIndex = mLastSortedTrapGroupIndex;
            mTrapGroupToActivateIndex = SortTrapGroupToActivate();

            RunPreAttackAndPlayAttackAnimation(SkyfishBossAttackType.TrapManagement);
        }
        /// <summary>
        /// Pursuit starts only after the pre-delay; Aggressive shows the idle animation while the
        /// boss steers toward the player.
        /// </summary>
        void SetDeathRayAttack()
        {
            mDeathRayRecoveryAnimationEnded = false;
            mDeathRayRecoveryMoveToEnded = false;

            Action afterPreDelay = delegate ()
            {
                CurrentAttack = SkyfishBossAttackType.DeathRay;
                mCurrentDeathRayPhase = DeathRayAttackPhase.Pursuing;
                StateMachine.SetState(BossStates.Aggressive);
            };

            RunPreActionAndSetState(DeathRayAttackConfiguration.PreAttackDelay, afterPreDelay);
        }

        void EvaluateNextAttack()
        {
            SkyfishBossAttackType attackType = SortNextAttack();
            CallAttackMethod(attackType);
        }

        /// <summary>
        /// Stops every stored schedule and code animation; used on death and on destroy.
        /// </summary>
        void StopSchedulesAndAnimations()
        {
            if (mPreDelaySchedulePayload != null)
                mPreDelaySchedulePayload.Stop();
            if (mPosDelaySchedulePayload != null)
                mPosDelaySchedulePayload.Stop();
            if (mChargingDeathRayEndSchedulePayload != null)
                mChargingDeathRayEndSchedulePayload.Stop();
            if (mAttackDeathRayEndSchedulePayload != null)
                mAttackDeathRayEndSchedulePayload.Stop();

            if (mDeathRayOrbScaleAnimation != null)
                CodeAnimationManager.Instance.StopAndRemoveAnimation(mDeathRayOrbScaleAnimation);
            if (mScaleDownAnimation != null)
                CodeAnimationManager.Instance.StopAndRemoveAnimation(mScaleDownAnimation);
            if (mScaleUpAnimation != null)
                CodeAnimationManager.Instance.StopAndRemoveAnimation(mScaleUpAnimation);
        }
        #endregion

        #region Events        
        /// <summary>
        /// Traps and hooks have no effect on this boss: both return false without changing any
        /// state.
        /// </summary>
        public override bool OnTrapHit(Trap trap, Collider referenceCollider)
        {
            return false;
        }
        public override bool OnHookAttach(Hook hook)
        {
            return false;
        }
        /// <summary>
        /// The hit direction points from the hitting transform to the boss, with Y ignored.
        /// </summary>
        public override bool OnCharacterHit(Transform referenceTransform, Collider referenceCollider, int damage, float? knockbackDistanceOverride, bool applyStun, Action<Character> afterKnockbackAction)
        {
            Vector3 difference = Position - referenceTransform.position;
            Vector3 direction = difference.NormalizedIgnoringY();

            return OnHitTook(direction, damage, knockbackDistanceOverride, applyStun, afterKnockbackAction);
        }
        /// <summary>
        /// The wings bridge is marked active when the first presentation plays and inactive when
        /// dying ends.
        /// </summary>
        public override void PlayFirstPresentation()
        {
            base.PlayFirstPresentation();
            GetComponentInChildren<WingsAnimationBridge>().IsBossActive = true;
        }
        protected override void OnEndDying()
        {
            base.OnEndDying();
            GetComponentInChildren<WingsAnimationBridge>().IsBossActive = false;
        }
        #endregion

        #region Camera
        /// <summary>
        /// Each shake passes fixed arguments to CameraShaker.Shake; the two ray shakes take their
        /// third argument from the configured charging and attacking times.
        /// </summary>
        void PlayMediumCameraShake()
        {
            GameCamera.Instance.CameraShaker.Shake(7f, 15f, 0.4f, 12, false);
        }
        void PlayRoarCameraShake()
        {
            GameCamera.Instance.CameraShaker.Shake(7f, 15f, 0.6f, 18, false);
        }
        void PlayStrongCameraShake()
        {
            GameCamera.Instance.CameraShaker.Shake(10f, 30f, 0.8f, 25, false);
        }
        void PlayRayChargingCameraShake()
        {
            GameCamera.Instance.CameraShaker.Shake(5f, 10f, DeathRayAttackConfiguration.ChargingTime, 50, false);
        }
        void PlayRayShootingCameraShake()
        {
            GameCamera.Instance.CameraShaker.Shake(5f, 10f, (DeathRayAttackConfiguration.AttackingTime - 1.15f), 130, true);
        }
        #endregion
    }
}
