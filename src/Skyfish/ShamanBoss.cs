/*
 * A stationary boss (infinite mass) that outside code drives by calling FireProjectiles,
 * MakeAreaAttack or StartMultiplication and then waiting for ActionEnded. Each action enters Idle,
 * waits an optional pre-delay on GameTimeScheduler, and then switches state;
 * InternalOnStateChanged turns that state into an Animator trigger. The private On... callbacks,
 * which nothing in the class calls directly, advance the running attack and finally run a
 * post-delay before ActionEnded fires. CurrentAttack selects which attack configuration supplies
 * those delays. Copies vanish on any hit instead of taking damage. Pending delays follow the pause
 * state and are stopped on death, destruction or disappearance.
 */
using System;
using System.Collections.Generic;
using peldador.Skyfish.AreaManagement;
using peldador.Skyfish.Configurations;
using peldador.Skyfish.GamingSocialNetwork;
using peldador.Skyfish.Particles;
using peldador.Skyfish.Projectiles;
using peldador.Skyfish.Traps;
using UnityEngine;
using peldador.Skyfish.Weapons;
using peldador.Utils;
using peldador.Utils.Pause;

namespace peldador.Skyfish
{
    namespace Characters
    {
        namespace Bosses
        {
            /// <summary>
            /// Shaman boss.
            /// </summary>
            public class ShamanBoss : BaseBoss
            {
                /// <summary>
                /// With infinite mass, collisions cannot push the rigidbody.
                /// </summary>
                private const float HEAVY_MASS = Mathf.Infinity;

                #region Nested types

                /// <summary>
                /// Member names double as Animator trigger and state names through ToString, so
                /// renaming a member changes the string the Animator receives.
                /// </summary>
                private enum Animations
                {
                    Idle,
                    Moving,
                    Damage,
                    RangedAttackBegin,
                    RangedAttackShoot,
                    RangedAttackEnd,
                    Multiply,
                    Disappear,
                    Conjuring,
                    Dying
                }

                public delegate void ShamanBossHandler(ShamanBoss shamanBoss);
                #endregion

                #region Events

                public event ShamanBossHandler ActionEnded;
                public event ShamanBossHandler MultiplicationStarted;
                public event ShamanBossHandler MultiplicationEnded;
                public event ShamanBossHandler DisappearanceStarted;
                public event ShamanBossHandler DisappearanceEnded;
                public event ShamanBossHandler HitTook;

                #endregion

                #region Fields

                /// <summary>
                /// Only this point's x and z carry into the spawn position. OnFireProjectile
                /// replaces its height.
                /// </summary>
                [SerializeField]
                private Transform _projectileExit = null;

                [SerializeField]
                private Transform _emptyFix = null; // this transform zeroes vertical distance from walking surface

                [SerializeField]
                private Transform _yShadow = null;

                [SerializeField]
                private SpriteRenderer _animationShadow = null;

                /// <summary>
                /// Handles to the pending pre-delay and post-delay, kept so they can be paused and
                /// stopped. Each new schedule overwrites the previous handle.
                /// </summary>
                private SchedulePayload mPreDelaySchedulePayload = null;

                private SchedulePayload mPosDelaySchedulePayload = null;

                /// <summary>
                /// The number of shots requested for the current ranged attack and the number fired
                /// so far. Both are reset in FireProjectiles and compared in OnEndFiringProjectile.
                /// </summary>
                private int mNumberOfProjectilesToShoot = 0;

                private int mNumberOfShotProjectiles = 0;

                private ShamanBossAreaAttack mAreaAttack = null;

                /// <summary>
                /// Null until the first attack starts. OnAttackAnimationEnded reads .Value, so an
                /// attack must have been started before its end callback runs.
                /// </summary>
                private ShamanBossAttackType? _mCurrentAttackType;

                private ShamanBossConfiguration _mConfiguration;

                private ShamanBossConfiguration.RangedAttackConfiguration _mRangedAttackConfiguration;

                private ShamanBossConfiguration.AreaRangedAttackConfiguration _mAreaRangedAttackConfiguration;

                /// <summary>
                /// The angle around CentralPosition that was last used to place the boss.
                /// </summary>
                private float _mCurrentClockAngleInRadians;
                #endregion

                #region Properties

                public ShamanBossConfiguration Configuration
                {
                    get
                    {
                        // The configuration is looked up on first access and cached, and the two
                        // attack configuration properties below follow the same pattern.
                        if (null == _mConfiguration)
                        {
                            _mConfiguration = CharactersConfigurations.GetBossConfiguration<ShamanBossConfiguration>(typeof(ShamanBoss));
                        }

                        return _mConfiguration;
                    }
                }

                public ShamanBossConfiguration.RangedAttackConfiguration RangedAttackConfiguration
                {
                    get
                    {
                        if (null == _mRangedAttackConfiguration)
                        {
                            _mRangedAttackConfiguration =
                                Configuration.GetAttackConfiguration<ShamanBossConfiguration.RangedAttackConfiguration>
                                    (ShamanBossAttackType.Ranged);
                        }

                        return _mRangedAttackConfiguration;
                    }
                }

                public ShamanBossConfiguration.AreaRangedAttackConfiguration AreaRangedAttackConfiguration
                {
                    get
                    {
                        if (null == _mAreaRangedAttackConfiguration)
                        {
                            _mAreaRangedAttackConfiguration =
                                Configuration.GetAttackConfiguration<ShamanBossConfiguration.AreaRangedAttackConfiguration>
                                    (ShamanBossAttackType.AreaRanged);
                        }

                        return _mAreaRangedAttackConfiguration;
                    }
                }

                private ShamanBossAttackType? CurrentAttack
                {
                    get { return _mCurrentAttackType; }
                    set { _mCurrentAttackType = value; }
                }

                protected override Achievements BeatAchievement
                {
                    get { return Achievements.Achievement02; }
                }

                protected override Achievements BeatPrimaryEquipmentAchievement
                {
                    get { return Achievements.Achievement05; }
                }

                /// <summary>
                /// Switches between the separate shadow object and the animated shadow sprite, so
                /// exactly one of them shows. The getter reads the shadow object's own active flag.
                /// </summary>
                public bool UseMultiplicationShadow
                {
                    get { return _yShadow.gameObject.activeSelf; }
                    set
                    {
                        _yShadow.gameObject.SetActive(value);
                        _animationShadow.enabled = !value;
                    }
                }

                public bool IsCopy { get; set; }

                public Vector3 CentralPosition { get; set; }

                /// <summary>
                /// Local Y of the visible body.
                /// </summary>
                public float YLocalPosition
                {
                    get { return _emptyFix.transform.localPosition.y; }
                    // Only y changes; x and z of the body's local position are kept.
                    set { _emptyFix.transform.localPosition = new Vector3(_emptyFix.transform.localPosition.x, value, _emptyFix.transform.localPosition.z); }
                }

                public float CurrentClockAngleInRadians
                {
                    get { return _mCurrentClockAngleInRadians; }
                    set
                    {
                        _mCurrentClockAngleInRadians = value;

                        Vector3 direction = value.Build3DDirection();
                        // The boss is placed on a circle of Configuration.Radius around
                        // CentralPosition. CentralPosition must be set before the angle, and
                        // changing it later does not move the boss until the angle is assigned
                        // again.
                        Position = CentralPosition + direction * Configuration.Radius;
                    }
                }
                #endregion

                #region MonoBehaviour

                protected override void Awake()
                {
                    base.Awake();

                    Rigidbody.mass = HEAVY_MASS;

                    // These three states are added here; InternalOnStateChanged and the actions
                    // also switch to Idle, Damaged and Dead.
                    StateMachine.AddState("WalkingAround");
                    StateMachine.AddState("Multiplying");
                    StateMachine.AddState("Attacking");
                }

                protected override void Start()
                {
                    base.Start();

                    FishingRod fishingRod = MainCharacter.Instance.FishingRod;
                    // Keeps the main character's slasher from colliding with this boss's scene
                    // collider. MainCharacter.Instance must already exist when Start runs.
                    fishingRod.Slasher.AddIgnoredSceneCollider(SceneColliderContainer.Collider);
                }
                #endregion

                #region Init and Prepare

                protected override void OnAnimatorSet()
                {
                }

                protected override IEnumerable<string> GetAnimationTriggers()
                {
                    // Produces the ten enum names, "Idle" through "Dying", as the trigger list.
                    return Enum.GetValues(typeof(Animations)).Cast<Animations>().Select(animation => animation.ToString());
                }
                #endregion

                #region Life Cycle

                protected override void InternalOnStateChanged(StateMachineManager stateMachine)
                {
                    // States are compared as strings, so every case label must exactly match a
                    // name passed to SetState.
                    string state = stateMachine.CurrentState.ToString();
                    switch (state)
                    {
                        case "Idle":
                            PlayIdleAnimation();
                            break;
                        case "WalkingAround":
                            PlayMovingAnimation();
                            break;
                        case "Attacking":
                            // If Attacking is entered with no attack chosen, no trigger is set.
                            if (null != CurrentAttack)
                            {
                                switch (CurrentAttack.Value)
                                {
                                    case ShamanBossAttackType.Ranged:
                                        Animator.SetTrigger(Animations.RangedAttackBegin.ToString());
                                        break;
                                    case ShamanBossAttackType.AreaRanged:
                                        Animator.SetTrigger(Animations.Conjuring.ToString());
                                        break;
                                }
                            }
                            break;
                        case "Damaged":
                            // Hiding starts here. Collisions go off so the vanished boss can't be
                            // hit, and DisappearanceStarted is raised without a null check, so it
                            // needs a subscriber.
                            Animator.SetTrigger(Animations.Disappear.ToString());
                            SetCollisions(false);
                            DisappearanceStarted(this);
                            break;
                        case "Dead":
                            Animator.SetTrigger(Animations.Dying.ToString());
                            break;
                    }
                }

                protected override void InternalUpdate()
                {
                    // The facing direction stays frozen while multiplying. In every other state
                    // the boss turns toward the main character each update.
                    if (!StateMachine.CurrentState.Equals("Multiplying"))
                    {
                        Vector3 differenceVectorToMainCharacter = GetDifferenceVectorToMainCharacter();
                        CurrentLookingDirection = differenceVectorToMainCharacter.GetDirectionFromOffset();
                    }
                    // Only the original boss moves the shared move-sound position, so copies
                    // cannot drag it elsewhere.
                    if (!IsCopy)
                    {
                        SoundManager.ShmUpdateMovePosition(Position);
                    }
                }

                protected override void OnPauseStateChanged(PausableBehaviour pausableBehaviour)
                {
                    base.OnPauseStateChanged(pausableBehaviour);

                    // Pending delays take the boss's pause state, so a delay does not run out
                    // while the game is paused.
                    if (null != mPreDelaySchedulePayload)
                    {
                        mPreDelaySchedulePayload.Paused = pausableBehaviour.IsPaused;
                    }

                    if (null != mPosDelaySchedulePayload)
                    {
                        mPosDelaySchedulePayload.Paused = pausableBehaviour.IsPaused;
                    }
                }

                protected override void OnDeath()
                {
                    base.OnDeath();

                    // Stops the pending delays so that no scheduled action or ActionEnded runs
                    // after death.
                    StopSchedules();
                }

                protected override void OnDestroy()
                {
                    base.OnDestroy();
                    
                    StopSchedules();
                }
                #endregion

                #region Fight

                protected override void StartFightInternally()
                {
                    // Play applies the idle pose at once, unlike the trigger-based
                    // PlayIdleAnimation.
                    ForcePlayIdleAnimation();
                }

                /// <summary>
                /// The dying has ended.
                /// </summary>
                protected override void OnEndDying()
                {
                    ParticleSystem deathExplosion = ParticleRetriever.GetParticle(ParticleAlias.ShamanBossDeathExplosion);
                    // The death explosion is placed at the boss and restarted before the base
                    // handling runs, and the boss object is deactivated last.
                    deathExplosion.transform.position = transform.position;
                    deathExplosion.Restart();

                    base.OnEndDying();

                    gameObject.SetActive(false);
                }

                public override bool OnHookAttach(Hook hook)
                {
                    // Hooks and traps have no effect on this boss. Returning false reports that
                    // the hit was not taken.
                    return false;
                }

                public override bool OnTrapHit(Trap trap, Collider referenceCollider)
                {
                    return false;
                }

                public override bool OnCharacterHit(Transform referenceTransform, Collider referenceCollider, int damage,
                                           float? knockbackDistanceOverride, bool applyStun, Action<Character> afterKnockbackAction)
                {
                    // calculates the normalized direction to this character
                    Vector3 difference = Position - referenceTransform.position;
                    // The direction runs from the attacker to the boss, flattened so that height
                    // differences do not tilt it.
                    Vector3 normalizedDirection = difference.NormalizedIgnoringY();
                    return OnHitTook(normalizedDirection, damage, knockbackDistanceOverride, applyStun, afterKnockbackAction);
                }

                /// <summary>
                /// Fires the projectiles.
                /// </summary>
                /// <param name="numberOfProjectiles">Number of projectiles.</param>
                public void FireProjectiles(int numberOfProjectiles)
                {
                    // The counters are reset before the pre-delay starts. For example, a request
                    // for 3 sets the target to 3 and the shot count to 0.
                    mNumberOfProjectilesToShoot = numberOfProjectiles;
                    mNumberOfShotProjectiles = 0;

                    RunPreAttackAndPlayAttackAnimation(ShamanBossAttackType.Ranged);
                }

                /// <summary>
                /// Makes an area attack.
                /// </summary>
                public void MakeAreaAttack()
                {
                    RunPreAttackAndPlayAttackAnimation(ShamanBossAttackType.AreaRanged);
                }

                /// <summary>
                /// Starts the multiplication attack.
                /// </summary>
                public void StartMultiplication()
                {
                    // After the pre-delay the boss enters Multiplying and raises
                    // MultiplicationStarted without a null check, so a subscriber is required.
                    Action afterPreDelayAction = () =>
                        {
                            StateMachine.SetState("Multiplying");
                            MultiplicationStarted(this);
                        };
                    RunPreActionAndSetState(Configuration.MultiplicationPreDelay, afterPreDelayAction);
                }

                /// <summary>
                /// Forces the "Idle" animation.
                /// </summary>
                private void ForcePlayIdleAnimation()
                {
                    Animator.Play(Animations.Idle.ToString());
                }

                /// <summary>
                /// Plays the idle animation.
                /// </summary>
                public void PlayIdleAnimation()
                {
                    Animator.SetTrigger(Animations.Idle.ToString());
                }

                /// <summary>
                /// Plays the moving animation.
                /// </summary>
                public void PlayMovingAnimation()
                {
                    Animator.SetTrigger(Animations.Moving.ToString());
                }

                /// <summary>
                /// Plays the multiplication animation.
                /// </summary>
                public void PlayMultiplicationAnimation()
                {
                    Animator.SetTrigger(Animations.Multiply.ToString());
                }

                /// <summary>
                /// Unlike StartMultiplication, this enters Multiplying right away, with no
                /// pre-delay and no MultiplicationStarted event, and snaps to the idle pose first.
                /// </summary>
                public void SetMultiplicationState()
                {
                    ForcePlayIdleAnimation();

                    StateMachine.SetState("Multiplying");
                }

                /// <summary>
                /// Makes the multiplication delay.
                /// </summary>
                public void ApplyMultiplicationPosDelay()
                {
                    // Multiplication has no attack configuration, so its post-delay comes straight
                    // from Configuration before ActionEnded is raised.
                    RunPosActionAndInvokeAttackEndedEvent(Configuration.MultiplicationPosDelay);
                }

                /// <summary>
                /// Disappear.
                /// </summary>
                public void Disappear()
                {
                    // Also removes any active area attack and stops the pending delays, so a
                    // vanished boss leaves no chasing attack behind and starts no later one.
                    StateMachine.SetState("Damaged");

                    TryRemoveAreaAttack();

                    StopSchedules();
                }

                /// <summary>
                /// Multiplication has ended.
                /// </summary>
                private void OnEndMultiplying()
                {
                    // Raised without a null check, so a subscriber is required.
                    MultiplicationEnded(this);
                }

                /// <summary>
                /// Disappearance has ended.
                /// </summary>
                private void OnEndDisappearing()
                {
                    if (DisappearanceEnded != null)
                    {
                        DisappearanceEnded(this);
                    }
                }

                /// <summary>
                /// Conjuring has started.
                /// </summary>
                private void OnStartConjuring()
                {
                    // The area attack is created at conjuring start and pursues the main character
                    // at the configured velocity. Subscribing to Removed lets the field be cleared
                    // when the attack goes away.
                    mAreaAttack = ShamanBossAreaAttack.Create(MainCharacter.Instance, AreaRangedAttackConfiguration.PursuitVelocity,
                                                              AreaRangedAttackConfiguration.Damage);
                    mAreaAttack.Removed += OnAreaAttackRemoved;
                }

                /// <summary>
                /// Conjuration effect.
                /// </summary>
                private void OnConjurationEffect()
                {
                    // Depends on OnStartConjuring having set mAreaAttack earlier in the same
                    // conjuring.
                    mAreaAttack.Explode();
                }

                /// <summary>
                /// Conjuring has ended.
                /// </summary>
                private void OnEndConjuring()
                {
                    OnAttackAnimationEnded();
                }

                /// <summary>
                /// Fires the projectile.
                /// </summary>
                private void OnFireProjectile()
                {
                    Vector3 differenceVectorToMainCharacter = GetDifferenceVectorToMainCharacter();
                    CurrentLookingDirection = differenceVectorToMainCharacter.GetDirectionFromOffset();
                    Vector3 exit = _projectileExit.position;

                    // The spawn point comes from GetMaskedZPosition, given the projectile exit and
                    // the height of the main character's collider centre.
                    Vector3 initialPosition = exit.GetMaskedZPosition(MainCharacter.Instance.SceneColliderContainer.Collider.bounds.center.y);
                    Vector3 difference = MainCharacter.Instance.Position - initialPosition;
                    // The aim direction is flattened, so the projectile travels toward the main
                    // character's current position without climbing or diving.
                    Vector3 normalizedDirection = difference.NormalizedIgnoringY();
                    Area area = AreaManager.Instance.CurrentArea;
                    ShamanBossProjectile.Create(initialPosition, RangedAttackConfiguration.ProjectileVelocity,
                                                RangedAttackConfiguration.Damage, normalizedDirection, area, gameObject);

                    ++mNumberOfShotProjectiles;
                }

                private void OnEndFiringProjectile()
                {
                    // With 3 shots requested, the first two ends trigger RangedAttackShoot again
                    // (1 < 3, 2 < 3). The third end (3 >= 3) triggers RangedAttackEnd, which leads
                    // to OnEndFiringAllProjectiles.
                    bool reachedMaxShotProjectiles = mNumberOfShotProjectiles >= mNumberOfProjectilesToShoot;
                    Animator.SetTrigger((reachedMaxShotProjectiles ? Animations.RangedAttackEnd : Animations.RangedAttackShoot).ToString());
                }

                private void OnEndFiringAllProjectiles()
                {
                    OnAttackAnimationEnded();
                }

                /// <summary>
                /// The intro also starts the looping sound that OnDying stops. Each sound callback
                /// passes Position so the sound plays where the boss is.
                /// </summary>
                private void OnIntroBegin()
                {
                    SoundManager.ShmIntro(Position);
                    SoundManager.ShmSfxLoopPlay(Position);
                }

                private void OnConjurationBegin()
                {
                    SoundManager.ShmConjuration(Position);
                }

                private void OnMoveStart()
                {
                    SoundManager.ShmMoveLoopPlay(Position);
                }

                private void OnMoveEnd()
                {
                    // The move loop is stopped before the one-shot end sound plays.
                    SoundManager.ShmMoveLoopStop();
                    SoundManager.ShmMoveEnd(Position);
                }

                private void OnIdle()
                {
                    SoundManager.ShmIdle(Position);
                }

                private void OnRanged1()
                {
                    SoundManager.ShmRanged1(Position);
                }

                private void OnRanged2()
                {
                    SoundManager.ShmRanged2(Position);
                }

                private void OnRanged3()
                {
                    SoundManager.ShmRanged3(Position);
                }

                private void OnMultiply()
                {
                    SoundManager.ShmMultiply(Position);
                }

                private void OnDisapear()
                {
                    SoundManager.ShmDisapear(Position);
                }

                private void OnDying()
                {
                    SoundManager.ShmSfxLoopStop();
                    SoundManager.ShmDying(Position);
                }
                #endregion

                #region Internal

                private bool OnHitTook(Vector3 normalizedDirection, int damage, float? distanceOverride, bool applyStun,
                                       Action<Character> afterKnockbackAction)
                {
                    SoundManager.ShmOnHitTook(Position);

                    // A copy plays the hit sound, vanishes and reports the hit as taken, but
                    // returns before HitTook and takes no damage.
                    if (IsCopy)
                    {
                        // copies disappear when the "shaman" gets hurt
                        Disappear();
                        return true;
                    }
                    else if (IsDead)
                    {
                        // A dead boss ignores further hits and raises no HitTook.
                        return false;
                    }
                    else
                    {
                        // The return value is read as "still alive". A survivor runs the knockback
                        // follow-up, if one was given; otherwise the boss dies.
                        bool characterOnLife = ReceiveDamage(damage);
                        if (characterOnLife)
                        {
                            if (null != afterKnockbackAction)
                            {
                                afterKnockbackAction(this);
                            }
                        }
                        else
                        {
                            // The Dead state sets the Dying trigger. The area attack is removed
                            // next, and then OnDeath stops the pending delays.
                            StateMachine.SetState("Dead");

                            TryRemoveAreaAttack();

                            OnDeath();
                        }
                    }

                    if (HitTook != null)
                    {
                        HitTook(this);
                    }

                    return true;
                }

                /// <summary>
                /// Tries the remove area attack and stops event listening.
                /// </summary>
                private void TryRemoveAreaAttack()
                {
                    if (null != mAreaAttack)
                    {
                        // The field is not cleared here; that happens in OnAreaAttackRemoved, when
                        // the attack reports its removal.
                        mAreaAttack.Remove();
                    }
                }

                /// <summary>
                /// Runs the pre action and sets state.
                /// </summary>
                /// <param name="preDelay">Pre delay.</param>
                /// <param name="afterPreDelayAction">After pre delay action.</param>
                private void RunPreActionAndSetState(float preDelay, Action afterPreDelayAction)
                {
                    // Idle is entered first, so the idle trigger plays while the delay runs.
                    StateMachine.SetState("Idle");

                    // A delay that is approximately zero runs the action in the same call instead
                    // of scheduling it.
                    if (!Mathf.Approximately(preDelay, 0.0F))
                    {
                        mPreDelaySchedulePayload =
                            GameTimeScheduler.Schedule(GameTimeScheduler.ScheduleType.Normal, afterPreDelayAction, 1, preDelay);
                    }
                    else
                    {
                        afterPreDelayAction();
                    }
                }

                /// <summary>
                /// Runs the PosAction and invokes the action ended event.
                /// </summary>
                /// <param name="posDelay">Post delay.</param>
                private void RunPosActionAndInvokeAttackEndedEvent(float posDelay)
                {
                    StateMachine.SetState("Idle");

                    // As with the pre-delay, an approximately zero post-delay raises ActionEnded
                    // in the same call.
                    if (!Mathf.Approximately(posDelay, 0.0F))
                    {
                        mPosDelaySchedulePayload = GameTimeScheduler.Schedule(GameTimeScheduler.ScheduleType.Normal,
                                                                              InvokeAttackEndedEvent, 1, posDelay);
                    }
                    else
                    {
                        InvokeAttackEndedEvent();
                    }
                }

                /// <summary>
                /// Runs the pre attack and play attack animation.
                /// </summary>
                /// <param name="attackType">Attack type.</param>
                private void RunPreAttackAndPlayAttackAnimation(ShamanBossAttackType attackType)
                {
                    CurrentAttack = attackType;
                    
                    // The attack type chooses which configuration supplies the pre-delay here and
                    // the post-delay in OnAttackAnimationEnded.
                    AttackConfiguration configuration = GetAttackConfiguration(CurrentAttack.Value);

                    Action beforeAttackAction = () =>
                        {
                            StateMachine.SetState("Attacking");
                        };
                    RunPreActionAndSetState(configuration.PreAttackDelay, beforeAttackAction);
                }

                /// <summary>
                /// The attack animation has ended.
                /// </summary>
                private void OnAttackAnimationEnded()
                {
                    // CurrentAttack still holds the attack set in
                    // RunPreAttackAndPlayAttackAnimation, so the post-delay matches the attack
                    // that just ended.
                    AttackConfiguration configuration = GetAttackConfiguration(CurrentAttack.Value);
                    RunPosActionAndInvokeAttackEndedEvent(configuration.PosAttackDelay);
                }

                /// <summary>
                /// Invokes the action ended event.
                /// </summary>
                private void InvokeAttackEndedEvent()
                {
                    // Raised without a null check, so the outside code must subscribe before any
                    // action finishes.
                    ActionEnded(this);
                }

                private void OnAreaAttackRemoved(ShamanBossAreaAttack shamanBossAreaAttack)
                {
                    shamanBossAreaAttack.Removed -= OnAreaAttackRemoved;
                    // Each removed attack is unsubscribed, but the field is cleared only when the
                    // removed attack is the current one, so a late removal of an older attack
                    // leaves a newer one in place.
                    if (shamanBossAreaAttack.Equals(mAreaAttack))
                    {
                        mAreaAttack = null;
                    }
                }

                /// <summary>
                /// Stops the schedules.
                /// </summary>
                private void StopSchedules()
                {
                    // The handles are stopped but kept, so later calls may stop an already stopped
                    // payload again.
                    if (null != mPreDelaySchedulePayload)
                    {
                        mPreDelaySchedulePayload.Stop();
                    }
                    if (null != mPosDelaySchedulePayload)
                    {
                        mPosDelaySchedulePayload.Stop();
                    }
                }
                #endregion
            }
        }
    }
}
