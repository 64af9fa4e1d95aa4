/*
 * Runs a boss fight in which the boss chases the player and picks among melee, charge, area and
 * ranged attacks. Anchor events flip which side the player is on: on the island the boss only
 * shoots, and on the mainland it mixes melee, charges and random area jumps. While the state is
 * "Aggressive", FixedUpdate moves the boss toward a follow target and Update checks distances to
 * start an attack. An attack sets "Idle", then after an optional pre-delay sets "Attacking", which
 * fires the animation trigger. Animation events then apply the attack's effects and call
 * OnAttackEnded, which after an optional post-delay picks the next attack.
 */
using UnityEngine;
using UnityEngine.Assertions;
using System;
using System.Collections.Generic;
using System.Collections;
using peldador.Utils;
using peldador.Utils.Pause;
using peldador.Skyfish.Projectiles;
using peldador.Skyfish.Weapons;
using peldador.Skyfish.Objects;
using peldador.Skyfish.CameraManagement;
using peldador.Skyfish.Traps;
using peldador.Skyfish.Configurations;
using peldador.Skyfish.Particles;
using peldador.Skyfish.AreaManagement;
using peldador.Skyfish.VelocityProviders;
using peldador.Skyfish.GamingSocialNetwork;

namespace peldador.Skyfish.Characters.Bosses
{
    public class BlowfishBoss : BaseBoss
    {
        #region Constants
        /// <summary>
        /// Local rotation and offset given to the footprints particle once Awake parents it to the
        /// boss.
        /// </summary>
        private static readonly Vector3 FOOTPRINTS_ROTATION = new Vector3(275.0f, 0.0f, 0.0f);
        private static readonly Vector3 FOOTPRINTS_POSITION = new Vector3(0.0f, 4.0f, 0.3f);
        
        private const float HEAVY_MASS = float.PositiveInfinity;

        /// <summary>
        /// Which side the player stands on, changed only by anchor events. Island forces ranged
        /// mode, and MainLand allows melee, charge and area attacks.
        /// </summary>
        private enum PlayerLocation { MainLand, Island }
        /// <summary>
        /// These names are used as Animator state names (Idle is played directly) and as trigger
        /// names. GetAnimationTriggers returns every one of them.
        /// </summary>
        private enum Animations { Idle, Walk, MeleeAttack, AreaAttackBegin, AreaAttackHit, ChargeAttackBegin, ChargeAttackHit, ProjectilesShoot, Dying }
        /// <summary>
        /// Chooses which distance test InternalUpdate runs while chasing. As an enum field it
        /// starts as MeleeOrCharged until a mode setter changes it.
        /// </summary>
        private enum DistanceCheckType { MeleeOrCharged, Projectile }
        #endregion

        #region Properties
        /// <summary>
        /// Called on every fixed step while "Aggressive" to get the point to walk toward.
        /// FollowPosition replaces it whenever a new attack mode starts.
        /// </summary>
        private System.Func<Vector3> mFollowPositionRetriever;
        /// <summary>
        /// Handles to the pending delayed calls. Each new schedule overwrites the handle, and pause
        /// changes and death or destroy act on whatever the handles hold.
        /// </summary>
        private SchedulePayload mPreDelaySchedulePayload;
        private SchedulePayload mPosDelaySchedulePayload;
        private DistanceCheckType mCurrentDistanceCheckType;

        private BlowfishBossConfiguration mConfiguration;
        /// <summary>
        /// Looked up once by this object's runtime type and cached. The four per-attack properties
        /// below follow the same pattern, each keyed by its attack type.
        /// </summary>
        private BlowfishBossConfiguration Configuration
        {
            get
            {
                if (mConfiguration == null)
                {
                    mConfiguration = CharactersConfigurations.GetBossConfiguration<BlowfishBossConfiguration>(GetType());
                }
                return mConfiguration;
            }
        }

        private BlowfishBossConfiguration.MeleeAttackConfiguration mMeleeAttackConfiguration;
        private BlowfishBossConfiguration.MeleeAttackConfiguration MeleeAttackConfiguration
        {
            get
            {
                if (mMeleeAttackConfiguration == null)
                {
                    mMeleeAttackConfiguration = GetAttackConfiguration<BlowfishBossConfiguration.MeleeAttackConfiguration>(BlowfishBossAttackType.Melee);
                }
                return mMeleeAttackConfiguration;
            }
        }

        private BlowfishBossConfiguration.AreaAttackConfiguration mAreaAttackConfiguration;
        private BlowfishBossConfiguration.AreaAttackConfiguration AreaAttackConfiguration
        {
            get
            {
                if (mAreaAttackConfiguration == null)
                {
                    mAreaAttackConfiguration = GetAttackConfiguration<BlowfishBossConfiguration.AreaAttackConfiguration>(BlowfishBossAttackType.Area);
                }
                return mAreaAttackConfiguration;
            }
        }

        private BlowfishBossConfiguration.ChargedAttackConfiguration mChargedAttackConfiguration;
        private BlowfishBossConfiguration.ChargedAttackConfiguration ChargedAttackConfiguration
        {
            get
            {
                if (mChargedAttackConfiguration == null)
                {
                    mChargedAttackConfiguration = GetAttackConfiguration<BlowfishBossConfiguration.ChargedAttackConfiguration>(BlowfishBossAttackType.Charge);
                }
                return mChargedAttackConfiguration;
            }
        }

        private BlowfishBossConfiguration.RangedAttackConfiguration mRangedAttackConfiguration;
        private BlowfishBossConfiguration.RangedAttackConfiguration RangedAttackConfiguration
        {
            get
            {
                if (mRangedAttackConfiguration == null)
                {
                    mRangedAttackConfiguration = GetAttackConfiguration<BlowfishBossConfiguration.RangedAttackConfiguration>(BlowfishBossAttackType.Ranged);
                }
                return mRangedAttackConfiguration;
            }
        }

        /// <summary>
        /// Found under the area attack target in Awake and hidden there. It is shown on the area
        /// hit, and its HitMainCharacter event deals the area damage.
        /// </summary>
        private BlowfishBossShockwave mShockwave;

        /// <summary>
        /// Used events on these anchors set CurrentPlayerLocation to Island. The mainland array
        /// sets it back. Start skips an array that is null.
        /// </summary>
        [SerializeField] private Anchor[] _islandsAnchors;
        [SerializeField] private Anchor[] _mainLandAnchors;
        [SerializeField] private Transform _projectileExit;
        [SerializeField] private Transform _areaAttackTarget;
        /// <summary>
        /// Resized in Awake and moved every Update to sit on the weapon line. It is only enabled
        /// between the melee enable and disable animation events.
        /// </summary>
        [SerializeField] private BoxCollider _weaponCollider;
        /// <summary>
        /// Enabled only while a charge dash runs, in place of the scene collider.
        /// </summary>
        [SerializeField]
        private BoxCollider _chargeCollider;
        [SerializeField]
        private Transform _startPointWeapon;
        [SerializeField]
        private Transform _centerPointWeapon;
        [SerializeField]
        private Transform _endPointWeapon;
        /// <summary>
        /// The four limit transforms bound the arena in x and z. ClampFinalPosition keeps the boss
        /// inside them, inset by half its collider size.
        /// </summary>
        [SerializeField]
        private Transform _xLeftLimit;
        [SerializeField]
        private Transform _xRightLimit;
        [SerializeField]
        private Transform _zLowerLimit;
        [SerializeField]
        private Transform _zUpperLimit;
        /// <summary>
        /// Shapes the dash velocity over time in OnEndChargePreparation.
        /// </summary>
        [SerializeField]
        private CustomCurve _chargeCurve;
        [SerializeField]
        private Transform _morningStarHitParticleExit;
        [SerializeField]
        private Transform _piecesExplodingParticleExit;
        /// <summary>
        /// Indexed 0 to 5 by OnPreExplosion1 to OnPreExplosion6, so it needs at least six entries.
        /// </summary>
        [SerializeField]
        private Transform[] _preExplosionParticleExits;

        /// <summary>
        /// Bounds size of the scene collider, captured once in Awake. Half of it insets the arena
        /// limits so the whole body stays inside, not just the center.
        /// </summary>
        private Vector3 mSceneColliderSize;
        private ParticleSystem mWalkingEffect;
        private ParticleSystem mRunningEffect;
        private ParticleSystem mFootstepsEffect;
        /// <summary>
        /// Counts melee attacks in a row. A charge resets it, and ranged or area attacks clear both
        /// counters.
        /// </summary>
        private int mCurrentNumberOfConsecutiveMeleeAttacks;
        private int mCurrentNumberOfConsecutiveChargeAttacks;
        /// <summary>
        /// True from charge preparation until the dash reaches its key time. InternalLateUpdate
        /// uses it to drive the running dust and the footprints.
        /// </summary>
        private bool mCanShowChargeSmoke;
        /// <summary>
        /// Written by OnSetChargeTargetPosition and read by OnEndChargePreparation, so those two
        /// animation events must fire in that order.
        /// </summary>
        private Vector3 mClampedChargeFinalPosition;

        /// <summary>
        /// Null until the first attack starts. EvaluateNextAttack checks HasValue so an area attack
        /// is never the first choice, and OnAttackEnded reads .Value, which only works after an
        /// attack has been set.
        /// </summary>
        private BlowfishBossAttackType? _mCurrentAttackType;

        private PlayerLocation CurrentPlayerLocation { get; set; }
        
        private BlowfishBossAttackType? CurrentAttack
        {
            get { return _mCurrentAttackType; }
            set { _mCurrentAttackType = value; }
        }
        #endregion

        // -------------------------------------------
        // Achievements Properties
        // -------------------------------------------
        protected override GamingSocialNetwork.Achievements BeatAchievement
        {
            get { return GamingSocialNetwork.Achievements.Achievement01; }
        }
        protected override GamingSocialNetwork.Achievements BeatPrimaryEquipmentAchievement
        {
            get { return GamingSocialNetwork.Achievements.Achievement04; }
        }

        public Transform AreaAttackTarget
        {
            get { return _areaAttackTarget; }
        }

        public Transform XLeftLimit
		{
			get { return _xLeftLimit; }
		}

		public Transform XRightLimit
		{
			get { return _xRightLimit; }
		}

		public Transform ZLowerLimit
		{
			get { return _zLowerLimit; }
		}

		public Transform ZUpperLimit
		{
			get { return _zUpperLimit; }
		}

		/// <summary>
		/// With a maximum of 3, this turns true after the third melee in a row, and InternalUpdate
		/// then forces a charge.
		/// </summary>
		public bool UsedAllConsecutiveMeleeAttacks
		{
			get { return mCurrentNumberOfConsecutiveMeleeAttacks >= Configuration.MaximumNumberOfConsecutiveMeleeAttacks; }
		}

		/// <summary>
		/// True once the charge limit is reached. The follow logic then aims at the melee spot, and
		/// InternalUpdate stops choosing charges unless melee is also used up.
		/// </summary>
		public bool UsedAllConsecutiveChargeAttacks
		{
			get { return mCurrentNumberOfConsecutiveChargeAttacks >= Configuration.MaximumNumberOfConsecutiveChargeAttacks; }
		}

        /// <summary>
        /// Order matters here: the base Awake runs first, and the scene collider size must be read
        /// before any position is clamped.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            
            Rigidbody.mass = HEAVY_MASS;
            CurrentPlayerLocation = PlayerLocation.MainLand;

            // Add states to the state machine
            StateMachine.AddState("Aggressive");
            StateMachine.AddState("Attacking");

            // The z center is shifted by the configured offset and the z size is replaced
            // outright. For example, center z 0.5 with offset 1 becomes 1.5.
            _weaponCollider.center = new Vector3(_weaponCollider.center.x, _weaponCollider.center.y, _weaponCollider.center.z + Configuration.WeaponColliderZCenterOffset);
            _weaponCollider.size = new Vector3(_weaponCollider.size.x, _weaponCollider.size.y, Configuration.WeaponColliderZFullSize);
            
            // Expects a shockwave component under the area attack target. The event is hooked
            // before Hide so later hits are reported.
            mShockwave = AreaAttackTarget.GetComponentInChildren<BlowfishBossShockwave>();
            mShockwave.HitMainCharacter += OnShockwaveHitMainCharacter;
            mShockwave.Hide();

            mSceneColliderSize = SceneColliderContainer.Collider.bounds.size;
            // Both attack colliders start disabled, so contact damage can only come from an active
            // attack window.
            _chargeCollider.enabled = false;
            SetMeleeCollision(false);

            mWalkingEffect = ParticleRetriever.GetParticle(ParticleAlias.WalkingDustBlowfishBoss);
            mRunningEffect = ParticleRetriever.GetParticle(ParticleAlias.RunningDustBlowfishBoss);
            mFootstepsEffect = ParticleRetriever.GetParticle(ParticleAlias.FootprintsBlowfishBoss);

            // A chained assignment parents all three particle systems to the boss so they follow
            // it. Their emission stays off until InternalLateUpdate turns it on.
            mWalkingEffect.transform.parent = mFootstepsEffect.transform.parent = mRunningEffect.transform.parent = transform;
            mWalkingEffect.transform.localPosition = Vector3.zero;
            mRunningEffect.transform.localPosition = Vector3.zero;
            mFootstepsEffect.transform.localPosition = FOOTPRINTS_POSITION;
            mFootstepsEffect.transform.localEulerAngles = FOOTPRINTS_ROTATION;
            mWalkingEffect.SetEmissionEnabled(false);
            mRunningEffect.SetEmissionEnabled(false);
            mFootstepsEffect.SetEmissionEnabled(false);
        }

        /// <summary>
        /// Runs after Awake and reads MainCharacter.Instance, so the player must exist by now. The
        /// boss's scene, charge and weapon colliders go on the rod slasher's ignored list.
        /// </summary>
        protected override void Start()
        {
            base.Start();
            
            FishingRod fishingRod = MainCharacter.Instance.FishingRod;
            fishingRod.Slasher.AddIgnoredSceneCollider(SceneColliderContainer.Collider);
            fishingRod.Slasher.AddIgnoredSceneCollider(_chargeCollider);
            fishingRod.Slasher.AddIgnoredSceneCollider(_weaponCollider);

            if (_islandsAnchors != null)
            {
                // Every anchor reports its use back to the boss, which is how the player's side is
                // tracked.
                _islandsAnchors.ForEach(anchor => anchor.Used += OnIslandAnchorUsed);
            }

            if (_mainLandAnchors != null)
            {
                _mainLandAnchors.ForEach(anchor => anchor.Used += OnMainLandAnchorUsed);
            }
        }

        protected override void OnAnimatorSet()
        {
        
        }

        /// <summary>
        /// Traps are reported as not hitting this boss.
        /// </summary>
        public override bool OnTrapHit(Trap trap, Collider referenceCollider)
        {
            return false;
        }

        /// <summary>
        /// The knock direction runs from the hitter to the boss with y flattened. The result is
        /// whatever OnHitTook returns.
        /// </summary>
        public override bool OnCharacterHit(Transform referenceTransform, Collider referenceCollider, int damage, float? knockbackDistanceOverride, bool applyStun, System.Action<Character> afterKnockbackAction)
        {
            Vector3 directionVector = this.Position - referenceTransform.position;
            Vector3 normalizedDirection = directionVector.NormalizedIgnoringY();
            return OnHitTook(normalizedDirection, damage, knockbackDistanceOverride, applyStun, afterKnockbackAction);
        }   

        /// <summary>
        /// Plays Idle directly rather than through a trigger. Because CurrentAttack is still null
        /// and the location starts as MainLand, the first choice is always charge-or-melee chasing.
        /// </summary>
        protected override void StartFightInternally()
        {
            Animator.Play(Animations.Idle.ToString());
            EvaluateNextAttack();
        }

        /// <summary>
        /// Lists the name of every Animations value as a trigger name.
        /// </summary>
        protected override IEnumerable<string> GetAnimationTriggers()
        {
            return Enum.GetValues(typeof(Animations))
                .Cast<Animations>()
                .Select(animation => animation.ToString());
        }
        
        /// <summary>
        /// Maps the new state to an animation trigger. For "Attacking" the trigger depends on the
        /// current attack type, so CurrentAttack must be set before that state is entered, as
        /// RunPreAttackAndPlayAttackAnimation does. States not listed here fire no trigger.
        /// </summary>
        protected override void InternalOnStateChanged(StateMachineManager stateMachine)
        {
            switch(stateMachine.CurrentState.ToString())
            {
                case "Idle":
                    Animator.SetTrigger(Animations.Idle.ToString());
                break;
                case "Attacking":
                    switch (_mCurrentAttackType)
                    {
                        case BlowfishBossAttackType.Melee:
                            Animator.SetTrigger(Animations.MeleeAttack.ToString());
                        break;
                        case BlowfishBossAttackType.Area:
                            Animator.SetTrigger(Animations.AreaAttackBegin.ToString());
                        break;
                        case BlowfishBossAttackType.Charge:
                            Animator.SetTrigger(Animations.ChargeAttackBegin.ToString());
                        break;
                        case BlowfishBossAttackType.Ranged:
                            Animator.SetTrigger(Animations.ProjectilesShoot.ToString());
                        break;
                    }
                break;
                case "Aggressive":
                    Animator.SetTrigger(Animations.Walk.ToString());
                break;
                case "Dead":
                    Animator.SetTrigger(Animations.Dying.ToString());
                break;
            }
        }

        protected override void InternalUpdate()
        {
            // The cast to Vector2 drops z, so the angle is measured in the x-y plane. It is in
            // radians and converted to degrees plus 90. For example, an angle of 0 gives a z
            // rotation of 90.
            Vector2 weaponVector = (Vector2)(_endPointWeapon.position - _startPointWeapon.position);
            float weaponAngle = weaponVector.GetAngle();
            // Only x and y follow the weapon's center point. The collider keeps its own z
            // position.
            _weaponCollider.transform.position = new Vector3(_centerPointWeapon.position.x, _centerPointWeapon.position.y, _weaponCollider.transform.position.z);
            _weaponCollider.transform.eulerAngles = new Vector3(_weaponCollider.transform.eulerAngles.x, _weaponCollider.transform.eulerAngles.y, weaponAngle * Mathf.Rad2Deg + 90.0f);
            // An attack is only chosen while chasing. Starting one sets "Idle", so this test fails
            // on the next frame and the same attack is not started twice.
            if (StateMachine.CurrentState.Equals("Aggressive"))
            {
                if (mCurrentDistanceCheckType == DistanceCheckType.MeleeOrCharged)
                {
                    Vector3 mainCharacterDifferenceVector = GetDifferenceVectorToMainCharacter();
                    BlowfishBossConfiguration.MeleeAttackConfiguration meleeAttackConfiguration = MeleeAttackConfiguration;
                    float distanceX = Mathf.Abs(mainCharacterDifferenceVector.x);
                    float distanceZ = Mathf.Abs(mainCharacterDifferenceVector.z);
                    float distanceBetween = mainCharacterDifferenceVector.magnitude;
                    // Melee being used up forces a charge at any range. Otherwise a charge needs
                    // charges left, a distance within [MinRange, MaxRange], and a z gap at least
                    // as large as the x gap. For example, with a range of 4 to 10, dx 2 and dz 6
                    // give a distance of about 6.3, so the boss charges.
                    if (UsedAllConsecutiveMeleeAttacks || (!UsedAllConsecutiveChargeAttacks && distanceBetween >= ChargedAttackConfiguration.MinRange  && distanceBetween <= ChargedAttackConfiguration.MaxRange && distanceZ >= distanceX))
                    {
                        CurrentLookingDirection = DirectionExtensions.GetDirectionFromOffset(mainCharacterDifferenceVector);
                        RunPreAttackAndPlayAttackAnimation(BlowfishBossAttackType.Charge);
                    }
                    else if (!UsedAllConsecutiveMeleeAttacks && distanceX <= meleeAttackConfiguration.RangeX && distanceZ <= meleeAttackConfiguration.RangeZ)
                    {
                        CurrentLookingDirection = DirectionExtensions.GetDirectionFromOffset(mainCharacterDifferenceVector);
                        RunPreAttackAndPlayAttackAnimation(BlowfishBossAttackType.Melee);
                    }
                }
                else if (mCurrentDistanceCheckType == DistanceCheckType.Projectile)
                {
                    // Ranged mode shoots as soon as the player is within Range. Otherwise it keeps
                    // following.
                    float mainCharacterDistance = GetDistanceFromMainCharacter();
                    if (mainCharacterDistance <= RangedAttackConfiguration.Range)
                    {
                        RunPreAttackAndPlayAttackAnimation(BlowfishBossAttackType.Ranged);
                    }
                }
            }
        }

        protected override void InternalLateUpdate()
        {
            // Walking dust shows only while chasing, and running dust only during a charge.
            // Footprints show in either case.
            bool isNormalState = StateMachine.CurrentState.Equals("Aggressive");

            mWalkingEffect.SetEmissionEnabled(isNormalState);
            mRunningEffect.SetEmissionEnabled(mCanShowChargeSmoke);
            mFootstepsEffect.SetEmissionEnabled(isNormalState || mCanShowChargeSmoke);
        }

        /// <summary>
        /// Every position passed to the base move is clamped to the arena first, so no movement
        /// through this path can leave the x and z limits.
        /// </summary>
        protected override void MoveRigidbodyPosition(Vector3 newPosition)
        {
			Vector3 clampedVector = ClampFinalPosition(newPosition);
			base.MoveRigidbodyPosition(clampedVector);
        }

        protected override void InternalFixedUpdate()
        {
            if (StateMachine.CurrentState.Equals("Aggressive"))
            {
                // The follow target can be a point beside the player, not the player itself. The
                // step is flattened to a unit direction scaled by the distortion factor, the chase
                // speed and the fixed delta time.
                Vector3 directionOffset = mFollowPositionRetriever() - this.Position;
                Vector3 direction = directionOffset.NormalizedIgnoringY();
                Vector3 movementNormalVector = direction * direction.GetDistortionScale() * Configuration.AggressiveSpeedMovement * Time.fixedDeltaTime;
                Move(movementNormalVector);    

                // The boss faces the player even when it walks toward an offset point.
                Vector3 mainCharacterDifferenceVector = GetDifferenceVectorToMainCharacter();
                CurrentLookingDirection = DirectionExtensions.GetDirectionFromOffset(mainCharacterDifferenceVector);
            }
        }
        
        protected override void OnCollisionEnter(Collision collision)
        {
            base.OnCollisionEnter(collision);
            
            // Contact damage applies only during an attack and only against the main character.
            // Area damage comes from the shockwave event instead.
            if (StateMachine.CurrentState.Equals("Attacking"))
            {
                if (collision.gameObject.GetComponent<MainCharacter>() != null)
                {
                    ContactPoint[] contacts = collision.contacts;
                    foreach (ContactPoint contact in contacts)
                    {
                        Collider thisCollider = contact.thisCollider;
                        // Only the collider tied to the current attack deals damage. A melee or
                        // charge hit returns after the first matching contact.
                        switch (_mCurrentAttackType)
                        {
                            case BlowfishBossAttackType.Melee:
                                if (thisCollider.Equals(_weaponCollider))
                                {
                                    CauseDamageToMainPlayer(_weaponCollider, MeleeAttackConfiguration.Damage, null, null);
                                    return;
                                }
                                break;
                            case BlowfishBossAttackType.Charge:
                                if (thisCollider.Equals(_chargeCollider))
                                {
                                    CauseDamageToMainPlayer(_chargeCollider, ChargedAttackConfiguration.Damage, null, null);
                                    return;
                                }
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Pause is passed on to both delayed calls so a queued attack or re-evaluation waits while
        /// the game is paused.
        /// </summary>
        protected override void OnPauseStateChanged(PausableBehaviour pausableBehaviour)
        {
            base.OnPauseStateChanged(pausableBehaviour);

            if (mPreDelaySchedulePayload != null)
            {
                mPreDelaySchedulePayload.Paused = pausableBehaviour.IsPaused;
            }

            if (mPosDelaySchedulePayload != null)
            {
                mPosDelaySchedulePayload.Paused = pausableBehaviour.IsPaused;
            }
        }

        /// <summary>
        /// Stopping the schedules here keeps a queued delayed call from running after the object is
        /// gone.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();

            StopSchedules();
        }

        /// <summary>
        /// Stops queued delayed calls so a dead boss starts no further attack.
        /// </summary>
        protected override void OnDeath()
        {
            base.OnDeath();

            StopSchedules();
        }

		#region Sound Handlers
		/// <summary>
		/// Plays the idle sound at the boss position. Every other handler below first stops the
		/// idle sound before playing its own.
		/// </summary>
		public void BlwIdle()
		{
            SoundManager.BlwIdle(this.Position);
		}

		public void BlwDamage()
		{
            SoundManager.BlwIdleStop();
            SoundManager.BlwDamage(this.Position);
		}

		public void BlwDying()
		{
            SoundManager.BlwIdleStop();
            SoundManager.BlwDying(this.Position);
		}

		public void BlwAttack01()
		{
            SoundManager.BlwIdleStop();
            SoundManager.BlwAttack01(this.Position);
		}

		public void BlwAttack02Pre()
		{
            SoundManager.BlwIdleStop();
            SoundManager.BlwAttack02Pre(this.Position);
		}

		public void BlwAttack02Charge()
		{
            SoundManager.BlwIdleStop();
            SoundManager.BlwAttack02Charge(this.Position);
		}

		public void BlwAttack02Jump()
		{
            SoundManager.BlwIdleStop();
            SoundManager.BlwAttack02Jump(this.Position);
		}

		public void BlwAttack02Strike()
		{
            SoundManager.BlwIdleStop();
            SoundManager.BlwAttack02Strike(this.Position);
		}

		public void BlwAttack03Charge()
		{
            SoundManager.BlwIdleStop();
            SoundManager.BlwAttack03Charge(this.Position);
		}

		public void BlwAttack03Run()
		{
            SoundManager.BlwIdleStop();
            SoundManager.BlwAttack03Run(this.Position);
		}

		/// <summary>
		/// Also stops the charge run sound, which BlwAttack03Run started.
		/// </summary>
		public void BlwAttack03End()
		{
            SoundManager.BlwIdleStop();
            SoundManager.BlwAttack03RunStop();
            SoundManager.BlwAttack03End(this.Position);
		}

		public void BlwAttack05()
		{
            SoundManager.BlwIdleStop();
            SoundManager.BlwAttack05(this.Position);
		}

		public void BlwIntro01()
		{
            SoundManager.BlwIdleStop();
            SoundManager.BlwIntro01(this.Position);
		}

		public void BlwIntro02()
		{
            SoundManager.BlwIdleStop();
            SoundManager.BlwIntro02(this.Position);
		}

		public void BlwWalk()
		{
            SoundManager.BlwIdleStop();
            SoundManager.BlwWalk(this.Position);
		}
        #endregion

        // ------------------------------------------------------------------
        //		Animation Events
        // ------------------------------------------------------------------
        private void OnShootProjectile()
        {
            // The boss turns to face the player at the moment of firing, not when the attack
            // began.
            Vector3 directionVector = GetDifferenceVectorToMainCharacter();
            CurrentLookingDirection = DirectionExtensions.GetDirectionFromOffset(directionVector);

            Vector3 projectileExitPosition = _projectileExit.position;
            // The exit point's z is masked using the y of the player's scene collider bounds
            // center. The aim is flattened from that point to the player's position.
            Vector3 fixedRangedProjectileExitPosition = projectileExitPosition.GetMaskedZPosition(MainCharacter.Instance.SceneColliderContainer.Collider.bounds.center.y);
            Vector3 mainCharacterPlaneCenter = MainCharacter.Instance.Position;
            Vector3 mainCharacterDifferenceVector = mainCharacterPlaneCenter - fixedRangedProjectileExitPosition;
            Vector3 mainCharacterDirectionVector = mainCharacterDifferenceVector.NormalizedIgnoringY();
            var currentArea = AreaManager.Instance.CurrentArea;
            // The projectile is created in the area active at firing time, with the boss's game
            // object passed as the last argument.
            BlowfishBossProjectile.Create(fixedRangedProjectileExitPosition, RangedAttackConfiguration.ProjectileVelocity, RangedAttackConfiguration.Damage, mainCharacterDirectionVector, currentArea, gameObject);

            ParticleSystem smoke = ParticleRetriever.GetParticle(ParticleAlias.BlowfishBossSmoke);
            // Smoke appears at the unmasked exit position.
            smoke.transform.position = projectileExitPosition;
            smoke.Restart();
        }

        private void OnEndShooting()
        {
            OnAttackEnded();
        }

        /// <summary>
        /// The melee damage window runs from this event to OnMeleeAttackDisableCollision. Outside
        /// it the weapon collider is disabled.
        /// </summary>
        private void OnMeleeAttackEnableCollision()
        {
            SetMeleeCollision(true);            
        }

        private void OnMeleeAttackDisableCollision()
        {
            SetMeleeCollision(false);
        }

        /// <summary>
        /// The melee hit uses the melee shake values, while the introduction hit uses the stronger
        /// area shake values.
        /// </summary>
        private void OnMeleeAttackHitsGround()
        {
            DoMediumCameraShake();
            PlayMorningStarHitParticle();
        }

        private void OnIntroductionAttackHitsGround()
        {
            DoStrongCameraShake();
            PlayMorningStarHitParticle();
        }

        private void OnEndMeleeAttack()
        {
            OnAttackEnded();
        }

        /// <summary>
        /// Sets the flag that turns on the running dust. It is cleared when the dash reaches its
        /// key time.
        /// </summary>
        private void OnBeginChargePreparation()
        {
            mCanShowChargeSmoke = true;
        }

        /// <summary>
        /// Extends the line past the player in 10-unit steps until clamping moves a point, then
        /// backs off one step. For example, with the player 12 away and the arena edge 30 away, 22
        /// stays in and 32 is clamped, so the target is 22. If the first step is already clamped,
        /// the target is the player's position, clamped.
        /// </summary>
        private void OnSetChargeTargetPosition()
        {
            Vector3 vectorToPlayer = MainCharacter.Instance.Position - transform.position;
            Vector3 normalizedVectorToPlayer = vectorToPlayer.normalized;
			float magnitude = vectorToPlayer.magnitude;
            Vector3 newTargetPosition, clampedTargetPosition;

            // The loop steps along the full 3D direction, but EqualVectors compares only x and z.
            do {
                magnitude += 10.0f;
                newTargetPosition = transform.position + normalizedVectorToPlayer * magnitude;
				clampedTargetPosition = ClampFinalPosition(newTargetPosition);
            } while(EqualVectors(newTargetPosition, clampedTargetPosition));
            magnitude -= 10.0f;

            mClampedChargeFinalPosition = ClampFinalPosition(transform.position + normalizedVectorToPlayer * magnitude);
        }

        private void OnEndChargePreparation()
        {
            // The dash length ignores y. Its time is the time needed to cover that length at
            // ChargeSpeedMovement.
            Vector3 chargeDifferenceVector = (mClampedChargeFinalPosition - this.Position).RemoveY();
            Vector3 normalizedChargeVector = chargeDifferenceVector.NormalizedIgnoringY();
            float differenceVectorMagnitude = chargeDifferenceVector.magnitude;

            float time = SimulatedPhysicsHelper.CalculateUniformTime(differenceVectorMagnitude, ChargedAttackConfiguration.ChargeSpeedMovement);
            // Swaps the scene collider for the charge collider for the whole dash, so contact
            // damage comes from the charge collider.
            SetChargeModeCollision(true);
            CustomCurveTimeBasedVelocityProvider velocityProvider = new CustomCurveTimeBasedVelocityProvider(_chargeCurve, time, this.Position, mClampedChargeFinalPosition, ChargedAttackConfiguration.PercentualDistanceToPlayFinalAnimation);
            // The provider raises KeyTimeArrived along the curve. At the configured fraction,
            // OnKeyTimeArrived switches to the hit animation while the dash finishes.
            velocityProvider.KeyTimeArrived += OnKeyTimeArrived;
            MoveToPosition(velocityProvider, null, true);
        }

        private void OnEndChargeAttack()
        {
            // Restores the scene collider before the next attack is chosen.
            SetChargeModeCollision(false);
            OnAttackEnded();
        }

        private void OnBeginAreaAttackJump()
        {
            // The landing spot is the area target shifted by WeaponOffset back toward the boss,
            // then clamped to the arena.
            Vector3 attackPosition = LookToAreaAttackTargetAndReturnAttackPosition();
            Vector3 clampedAttackPosition = ClampFinalPosition(attackPosition);
            // Collision with the player is off for the whole jump. The completion callback
            // restores it and only then fires the hit animation, so the hit always follows the
            // landing.
            SetCollisionWithPlayer(false);
            MoveToPosition(new FixedTimeProvider(AreaAttackConfiguration.JumpTime, Position, clampedAttackPosition), () => 
            {
                SetCollisionWithPlayer(true);
                Animator.SetTrigger(Animations.AreaAttackHit.ToString());
            }, false);
        }

        /// <summary>
        /// The shockwave's own event deals the damage. This method only shows it and adds the
        /// particle and the strong shake.
        /// </summary>
        private void OnAreaAttackHit()
        {
            mShockwave.Show();
            PlayMorningStarHitParticle();
            DoStrongCameraShake();
        }

        private void OnEndAreaAtack()
        {
            OnAttackEnded();
        }

        private void OnDyingExplosion()
        {
            ParticleSystem explosion = ParticleRetriever.GetParticle(ParticleAlias.DeathBlowfishBoss);
            explosion.transform.position = transform.position;
            explosion.Restart();
        }

        private void OnHeadFell()
        {
            ParticleSystem explosion = ParticleRetriever.GetParticle(ParticleAlias.HeadFallBlowfishBoss);
            explosion.transform.position = transform.position;
            explosion.Restart();
        }

        private void OnPiecesExploded()
        {
            ParticleSystem explosion = ParticleRetriever.GetParticle(ParticleAlias.PiecesExplodingBlowfishBoss);
            // This particle, the pre-explosion particles and the morning star particle all sit one
            // unit lower in z than the boss, at the exit's x and y.
            explosion.transform.position = new Vector3(_piecesExplodingParticleExit.position.x, _piecesExplodingParticleExit.position.y, Position.z - 1.0f);
            explosion.Restart();
        }

        /// <summary>
        /// The index must be within _preExplosionParticleExits. The six wrappers below pass 0 to 5.
        /// </summary>
        private void OnPieceMicroExplosion(int index)
        {
            Transform particleExit = _preExplosionParticleExits[index];
            ParticleSystem particle = ParticleRetriever.GetParticle(ParticleAlias.PreExplosionBlowfishBoss);
            particle.transform.position = new Vector3(particleExit.position.x, particleExit.position.y, Position.z - 1.0f);
            particle.Restart();
        }

        private void OnPreExplosion1()
        {
            OnPieceMicroExplosion(0);
        }

        private void OnPreExplosion2()
        {
            OnPieceMicroExplosion(1);
        }

        private void OnPreExplosion3()
        {
            OnPieceMicroExplosion(2);
        }

        private void OnPreExplosion4()
        {
            OnPieceMicroExplosion(3);
        }

        private void OnPreExplosion5()
        {
            OnPieceMicroExplosion(4);
        }

        private void OnPreExplosion6()
        {
            OnPieceMicroExplosion(5);
        }

        // ------------------------------------------------------------------
        //		Logic
        // ------------------------------------------------------------------
        private void OnIslandAnchorUsed(Anchor anchor, Character character)
        {
            // Only a change of side counts, so repeated uses of island anchors do nothing.
            // Re-evaluation waits if an attack is running, and OnAttackEnded picks up the new
            // side.
            if (CurrentPlayerLocation == PlayerLocation.MainLand)
            {
                CurrentPlayerLocation = PlayerLocation.Island;
                TryEvaluateNextAttack();
            }
        }

        private void OnMainLandAnchorUsed(Anchor anchor, Character character)
        {
            // Mirrors the island handler. Returning to the mainland takes effect now unless an
            // attack is in progress.
            if (CurrentPlayerLocation == PlayerLocation.Island)
            {
                CurrentPlayerLocation = PlayerLocation.MainLand;
                TryEvaluateNextAttack();
            }
        }

		private void FollowMainPlayer()
		{
            // Chases the player's live position, read again on every fixed step.
            FollowPosition(() => MainCharacter.Instance.Position);
		}

        /// <summary>
        /// Entering "Aggressive" fires the Walk trigger through InternalOnStateChanged. From then
        /// on InternalFixedUpdate calls the new function each step.
        /// </summary>
        private void FollowPosition(System.Func<Vector3> followFunction)
        {
            StateMachine.SetState("Aggressive");
            mFollowPositionRetriever = followFunction;
        }

        private void DoMediumCameraShake()
        {
            // Uses the melee configuration's shake values.
            GameCamera.Instance.CameraShaker.Shake(MeleeAttackConfiguration.MinimumCameraShakeMovement, MeleeAttackConfiguration.MaximumCameraShakeMovement, MeleeAttackConfiguration.ShakeDuration, MeleeAttackConfiguration.NumberOfShakes, false);
        }

        private void DoStrongCameraShake()
        {
            // Uses the area configuration's shake values.
            GameCamera.Instance.CameraShaker.Shake(AreaAttackConfiguration.MinimumCameraShakeMovement, AreaAttackConfiguration.MaximumCameraShakeMovement, AreaAttackConfiguration.ShakeDuration, AreaAttackConfiguration.NumberOfShakes, false);
        }

        private void PlayMorningStarHitParticle()
        {
            ParticleSystem particle = ParticleRetriever.GetParticle(ParticleAlias.BlowfishBossMorningStarHit);
            // The particle takes the exit's x and y and sits one unit lower in z than the boss.
            particle.transform.position = new Vector3(_morningStarHitParticleExit.position.x, _morningStarHitParticleExit.position.y, Position.z - 1.0f);
            particle.Restart();
        }

        private bool EqualVectors(Vector3 a, Vector3 b)
        {
            // Only x and z are compared, each with a 0.01 tolerance, so points that differ only in
            // y count as equal.
            if (a.x.Compare(b.x, 0.01f) == 0 && a.z.Compare(b.z, 0.01f) == 0)
            {
                return true;
            }
            return false;
        }

        private void OnShockwaveHitMainCharacter(BlowfishBossShockwave shockwave)
        {
            // The player's own scene collider is passed as the reference collider, since the
            // shockwave has none.
            CauseDamageToMainPlayer(MainCharacter.Instance.SceneColliderContainer.Collider, AreaAttackConfiguration.Damage, null, null);
        }

        private void OnKeyTimeArrived(CustomCurveTimeBasedVelocityProvider provider, float normalizedKeyTime)
        {
            // Other key times on the curve are ignored. Only the one matching
            // PercentualDistanceToPlayFinalAnimation, within 0.001, triggers the hit animation and
            // ends the smoke.
            if (normalizedKeyTime.Aproximate(ChargedAttackConfiguration.PercentualDistanceToPlayFinalAnimation, 0.001f))
            {
                mCanShowChargeSmoke = false;
                Animator.SetTrigger(Animations.ChargeAttackHit.ToString());
            }
        }
        
        private void SetWalkingParticlesEmission(bool enabled)
        {
            mWalkingEffect.SetEmissionEnabled(enabled);
            mFootstepsEffect.SetEmissionEnabled(enabled);
        }

        private void SetCollisionWithPlayer(bool enabled)
        {
            // Toggles the combat collider container and the scene collider together, so the boss
            // can neither hit nor be hit while they are off.
            CombatColliderContainer.enabled = SceneColliderContainer.Collider.enabled = enabled;
        }

        private void SetChargeModeCollision(bool enabled)
        {
            // The scene collider and the charge collider are always set to opposite states.
            SceneColliderContainer.Collider.enabled = !enabled; 
            _chargeCollider.enabled = enabled;
        }

        private void SetMeleeCollision(bool enabled)
        {
            _weaponCollider.enabled = enabled;
        }

        private Vector3 ClampFinalPosition(Vector3 newPosition)
        {
			// The limits are inset by half the collider size. For example, with the left limit at
			// x -10 and a width of 4, the lowest allowed x is -8. The y value is left unchanged.
			newPosition.x = Mathf.Clamp(newPosition.x, XLeftLimit.position.x + mSceneColliderSize.x / 2.0f, XRightLimit.position.x - mSceneColliderSize.x / 2.0f);
			newPosition.z = Mathf.Clamp(newPosition.z, ZLowerLimit.position.z + mSceneColliderSize.z / 2.0f, ZUpperLimit.position.z - mSceneColliderSize.z / 2.0f);
            return newPosition;
        }

		private void EmptyAllConsecutiveCounters()
		{
			mCurrentNumberOfConsecutiveChargeAttacks = 0;
			mCurrentNumberOfConsecutiveMeleeAttacks = 0;
		}

		private Vector3 GetDifferenceToAreaAttackTarget()
		{
            // The y gap is zeroed so only the ground offset drives facing and the sign test.
            Vector3 differenceVector = _areaAttackTarget.position - transform.position;
            differenceVector.y = 0.0f;
            return differenceVector;
		}

		private Vector3 LookToAreaAttackTargetAndReturnAttackPosition()
		{
            Vector3 differenceVector = GetDifferenceToAreaAttackTarget();
            // Mathf.Sign gives +1 for zero, so a target straight above or below counts as being to
            // the right.
            float differenceVectorSignX = Mathf.Sign(differenceVector.x);
			Vector3 attackPosition = _areaAttackTarget.position;
			// For example, with the target at x 5, the boss at x 0 and WeaponOffset 2, the sign is
			// +1 and the landing x is 3, on the boss's side of the target. The landing height
			// stays at the boss's own y.
			attackPosition.x = attackPosition.x - AreaAttackConfiguration.WeaponOffset * differenceVectorSignX;
            attackPosition.y = Position.y;
            CurrentLookingDirection = DirectionExtensions.GetDirectionFromOffset(differenceVector);
            return attackPosition;
		}

        private void TryEvaluateNextAttack()
        {
            // Stops an anchor event from cutting into a running attack. The new side is handled
            // when that attack ends.
            if (!StateMachine.CurrentState.Equals("Attacking"))
            {
    			EvaluateNextAttack();
            }
        }

        private void RunPreAttackAndPlayAttackAnimation(BlowfishBossAttackType attackType)
        {
            // The attack type must be set before entering "Attacking", because
            // InternalOnStateChanged reads it to choose the trigger.
            CurrentAttack = attackType;
            switch (attackType)
            {
                case BlowfishBossAttackType.Charge:
                    // Melee and charge each count up and reset the other's count. Area and ranged
                    // clear both counts.
                    mCurrentNumberOfConsecutiveChargeAttacks++;
                    mCurrentNumberOfConsecutiveMeleeAttacks = 0;
                break;
                case BlowfishBossAttackType.Melee:
                    mCurrentNumberOfConsecutiveMeleeAttacks++;
                    mCurrentNumberOfConsecutiveChargeAttacks = 0;
                break;
                default:
                    EmptyAllConsecutiveCounters();
                break;
            }
            Action action = () =>
            {
                StateMachine.SetState("Attacking");
            };
            // "Idle" stops chasing and the distance checks during the pre-delay. With a zero
            // delay, "Attacking" follows at once.
            StateMachine.SetState("Idle");

            AttackConfiguration attackConfiguration = GetAttackConfiguration(CurrentAttack.Value);
            if (!Mathf.Approximately(attackConfiguration.PreAttackDelay, 0.0f))
            {
                // The handle is kept so pause can hold the delayed call and death or destroy can
                // stop it.
                mPreDelaySchedulePayload = GameTimeScheduler.Schedule(GameTimeScheduler.ScheduleType.Normal, action, 1, attackConfiguration.PreAttackDelay);
            } 
            else 
            {
                action();
            }
        }

		private void CauseDamageToMainPlayer(Collider referenceCollider, int damage, System.Action onHitAction, System.Action<Character> afterKnockbackAction)
		{
			// The player is knocked back by the configured distance with no stun. The hit callback
			// runs only if the player reports the hit as taken.
			if (MainCharacter.Instance.OnCharacterHit(transform, referenceCollider, damage, Configuration.KnockbackDistanceToOverride, false, afterKnockbackAction))
			{
                if (onHitAction != null)
                {
                    onHitAction();
                }
			}
		}

        private void OnAttackEnded()
        {
            // "Idle" holds the boss still during the post-attack delay.
            StateMachine.SetState("Idle");

            AttackConfiguration attackConfiguration = GetAttackConfiguration(CurrentAttack.Value);
            if (!Mathf.Approximately(attackConfiguration.PosAttackDelay, 0.0f))
            {
                // The re-evaluation is delayed by PosAttackDelay, and its handle is kept for
                // pausing and stopping.
                mPosDelaySchedulePayload = GameTimeScheduler.Schedule(GameTimeScheduler.ScheduleType.Normal, EvaluateNextAttack, 1, attackConfiguration.PosAttackDelay);
            } 
            else 
            {
                EvaluateNextAttack();
            }
        }

        /// <summary>
        /// Picks the next mode from the player's side and the attack just finished. Island always
        /// gives ranged.
        /// </summary>
        private void EvaluateNextAttack()
        {
            switch (CurrentPlayerLocation)
            {
                case PlayerLocation.Island:
                    SetRangedAttackMode();
                break;
                case PlayerLocation.MainLand:
                    // An area attack is only tried right after a melee or a charge, and then only
                    // if the random roll passes. The first evaluation and any evaluation after an
                    // area or ranged attack go straight to chasing.
                    if (CurrentAttack.HasValue && CurrentAttack != BlowfishBossAttackType.Area && CurrentAttack != BlowfishBossAttackType.Ranged && TestAreaAttackChance())
                    {
                        SetAreaAttackMode();
                    }
                    else
                    {
                        SetChargedOrMeleeAttackMode();
                    }
                break;
            }
        }

        private bool TestAreaAttackChance()
        {
            // A roll in [0, 1] compared with Chance. A Chance of 0.3 gives about a 30 percent
            // chance, and a Chance of 1 always passes.
            float randomValue = UnityEngine.Random.Range(0.0f, 1.0f);
            return randomValue <= AreaAttackConfiguration.Chance;
        }

        private void SetChargedOrMeleeAttackMode()
        {
			mCurrentDistanceCheckType = DistanceCheckType.MeleeOrCharged;
            // The target is re-evaluated on each fixed step, so it switches between the melee spot
            // and the player as distances change.
            FollowPosition(() =>
                {
                    Vector3 mainCharacterTargetPosition = MainCharacter.Instance.Position;
                    Vector3 mainCharacterDifferenceVector = GetDifferenceVectorToMainCharacter();
                    float distanceX = Mathf.Abs(mainCharacterDifferenceVector.x);
                    float distanceZ = Mathf.Abs(mainCharacterDifferenceVector.z);
                    float distanceBetween = mainCharacterDifferenceVector.magnitude;
                    // This mirrors InternalUpdate's choice. When melee is the likely next attack,
                    // the boss aims beside the player instead of at them.
                    if (UsedAllConsecutiveChargeAttacks || ((distanceBetween < ChargedAttackConfiguration.MinRange || distanceZ < distanceX) && !UsedAllConsecutiveMeleeAttacks))
                    {
                        float offsetSignX = Mathf.Sign(mainCharacterDifferenceVector.x);
                        Vector3 newTarget = mainCharacterTargetPosition;
                        // The offset is taken off along the sign of the x difference. With a
                        // difference x of 6 and an offset of 1.5, the target x is the player's x
                        // minus 1.5.
                        newTarget.x = mainCharacterTargetPosition.x - MeleeAttackConfiguration.MeleeTargetOffsetX * offsetSignX;
                        return newTarget;
                    }
                    return mainCharacterTargetPosition;
                });
        }

        /// <summary>
        /// The area attack starts without any chase. The boss faces the target, and the jump
        /// position is computed again when the jump animation event fires.
        /// </summary>
        private void SetAreaAttackMode()
        {
            EmptyAllConsecutiveCounters();
            LookToAreaAttackTargetAndReturnAttackPosition();
            RunPreAttackAndPlayAttackAnimation(BlowfishBossAttackType.Area);
        }

        /// <summary>
        /// Ranged mode chases the player directly, and InternalUpdate fires once the player is in
        /// Range.
        /// </summary>
        private void SetRangedAttackMode()
        {
			EmptyAllConsecutiveCounters();
			mCurrentDistanceCheckType = DistanceCheckType.Projectile;
			FollowMainPlayer();
        }

        private bool OnHitTook(Vector3 normalizedDirection, int damage, float? distanceOverride, bool applyStun, System.Action<Character> afterKnockbackAction)
        {
            // The damage sound plays even when the hit is then rejected because the boss is
            // already dead.
            SoundManager.BlwDamage(this.Position);

            if (IsDead)
            {
                return false;
            }
            else
            {
                // A false result from ReceiveDamage is treated as death. The "Dead" state maps to
                // the Dying trigger in InternalOnStateChanged, and OnDeath stops pending
                // schedules.
                if (ReceiveDamage(damage, true))
                {
                    if (afterKnockbackAction != null)
                    {
                        afterKnockbackAction(this);
                    }
                }
                else
                {
                    StateMachine.SetState("Dead");
                    OnDeath();
                }
                // Any hit on a living boss is reported as taken, including the killing hit.
                return true;
            }
        }

        private void StopSchedules()
        {
            // Either handle may be null if no delay of that kind was ever scheduled.
            if (mPreDelaySchedulePayload != null)
            {   
                mPreDelaySchedulePayload.Stop();
            }

            if (mPosDelaySchedulePayload != null)
            {   
                mPosDelaySchedulePayload.Stop();
            }
        }

        /// <summary>
        /// Hooks are refused, so the boss cannot be hooked.
        /// </summary>
        public override bool OnHookAttach(Hook hook)
        {
            return false;
        }
    }
}
