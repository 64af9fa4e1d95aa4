/*
 * Runs a melee swing of the rod in two phases. Attack puts the rod in a wound-up pose and
 * schedules MakeSlash after a short pre-attack delay. MakeSlash enables the hit colliders, may
 * launch a shockwave SlashEffect, and lets Update sweep the rod along a curve until the swing time
 * is over. Finish ends the swing, disables the colliders and raises Finished: normally when time
 * runs out, or as canceled on the first solid collision. Hits from the rod and from the shockwave
 * share one set of struck objects per attack, and Configure must be called first.
 */
using UnityEngine;
using System.Collections.Generic;
using peldador.Skyfish.Characters;
using System;
using peldador.Skyfish.Inventory.Skins.FishingRod;
using peldador.Skyfish.CameraManagement;
using peldador.Skyfish.Particles;
using peldador.Skyfish.Configurations.FishingRod;
using peldador.Skyfish.Characters.Bosses;
using peldador.Skyfish.Inventory;
using peldador.Utils;
using peldador.Skyfish.Configurations;
using peldador.Utils.Pause;

namespace peldador.Skyfish.Weapons
{
	[RequireComponent(typeof(PausableBehaviour))]
	public class FishingRodSlasher : FishingRodPart
	{
		private enum AttackPhase
		{
			PreAttack,
			Attack
		}

		public delegate void FishingRodSlasherPreAttackBeganHandler(FishingRodSlasher slasher, float preAttackDuration);

		/// <summary>
		/// Raised when Attack begins, with the wind-up duration, so listeners can react before the
		/// hit colliders turn on.
		/// </summary>
		public event FishingRodSlasherPreAttackBeganHandler PreAttackBegan;

		private static readonly Vector3 ELIPTIC_PATH_INSIDE_PLAYER = new Vector3(20.0f, 0.0f, 25.0f);
		/// <summary>
		/// 120 degrees of sweep, centred on the aim angle.
		/// </summary>
		private const float TRAVEL_ANGLE_IN_RADIANS = 2.0943952f;
		private const float SLASH_ANIMATION_TIME_IN_SECONDS = 0.3f;
		private const float PRE_ATTACK_TIME_IN_SECONDS = 0.1f;
		/// <summary>
		/// 30 degrees further back on the wind-up side, held during the pre-attack pose.
		/// </summary>
		private const float PRE_ATTACK_ANGLE_OFFSET_IN_RADIANS = 0.5235988f;

		private SpriteRenderer mSpriteRenderer;
        private PausableBehaviour mPausableBehaviour;
		
		private float mStartingAngleInRadians;
		private float mDestinationAngleInRadians;
		private float mCurrentTime;
		private int mSlashingDirection;
		
		/// <summary>
		/// The pending pending MakeSlash call. It is stopped on a new Attack or on destroy, and
		/// paused with this object.
		/// </summary>
		private SchedulePayload mPreAttackSchedule;
		private bool mIsStopped;
		
		private Character mOwner;
		private CameraShaker mCameraShaker;
		private AttackPhase mCurrentPhase;
		private ColliderProjector mColliderProjector;

		/// <summary>
		/// Cleared on each Attack. The first contact with a game object, whether from the rod or
		/// the shockwave, is the only one processed.
		/// </summary>
		private HashSet<GameObject> mGameObjectsHit = new HashSet<GameObject>();
		/// <summary>
		/// Characters that trigger hits skip. The set is cleared on each Attack, so entries must be
		/// added after Attack is called.
		/// </summary>
		private HashSet<Character> mCharactersExceptions = new HashSet<Character>();

		/// <summary>
		/// Applied with Physics.IgnoreCollision at each MakeSlash.
		/// </summary>
		private HashSet<Collider> mIgnoredSceneColliders = new HashSet<Collider>();

		private FishingRodSkinReceiver mSkinReceiver;

		private IFishingRodOwnerConfiguration mFishingRodOwnerConfiguration;

		[SerializeField]
		private CustomCurve _slashingCurve;

		[SerializeField]
		private BoxCollider _sceneCollider;
		
		[SerializeField]
		private Transform _slashExitPoint;

		[SerializeField]
		private Transform _slashTrailExitPoint;

		private int FishingRodDamage
		{
			get
			{
				return FishingRodConfiguration.Damage;
			}
		}

		private float PointingAngleInRadians
		{
			get
			{
				return _mPointingAngleInRadians;
			}
			set
			{
				_mPointingAngleInRadians = value;

				float angleInRadians = value.NormalizeAngleInRadians();

			    Vector3 direction = value.Build3DDirection();

			    transform.localPosition = new Vector3(direction.x * ELIPTIC_PATH_INSIDE_PLAYER.x, direction.z * ELIPTIC_PATH_INSIDE_PLAYER.z, transform.localPosition.z);
			    transform.localEulerAngles = new Vector3(transform.localEulerAngles.x, transform.localEulerAngles.y, -90.0f + value.CompensateOrtographicAngle() * Mathf.Rad2Deg);
			}
		}
		private float _mPointingAngleInRadians;

		private BoxCollider SceneCollider
		{
			get
			{
				return _sceneCollider;
			}
		}

		public bool IsSlashing
		{
			get
			{
				return _mIsSlashing;
			}
		}
		private bool _mIsSlashing;

		/// <summary>
		/// Valid only after Configure has set the owner configuration.
		/// </summary>
		public FishingRodConfiguration FishingRodConfiguration
		{
			get
			{
				return mFishingRodOwnerConfiguration.FishingRodConfiguration;
			}
		}

		private void Awake()
		{
			mSpriteRenderer = GetComponentInChildren<SpriteRenderer>();
            mPausableBehaviour = GetComponent<PausableBehaviour>();

            mPausableBehaviour.PauseStateChanged += OnPauseStateChanged;

			mCameraShaker = FindObjectOfType<CameraShaker>();

			mColliderProjector = GetComponent<ColliderProjector>();
        }

        /// <summary>
        /// Keeps the pre-attack delay from running out while the game is paused.
        /// </summary>
        private void OnPauseStateChanged(PausableBehaviour pausableBehaviour)
        {
            if (mPreAttackSchedule != null)
            {
                mPreAttackSchedule.Paused = pausableBehaviour.IsPaused;
            }
        }

		private void SetCollision(bool enabled)
		{
			BoxCollider boxCollider = mColliderProjector.CreatedCollider;

			// Switches both the projector's generated collider and the scene collider together.
			boxCollider.enabled = SceneCollider.enabled = enabled;
		}

		private void Update()
		{
			// Sweeps only in the Attack phase; during the wind-up the rod holds still.
			if (!mPausableBehaviour.IsPaused && _mIsSlashing && mCurrentPhase == AttackPhase.Attack)
			{
				float normalizedAnimationTime = mCurrentTime / SLASH_ANIMATION_TIME_IN_SECONDS;
				float slashAnimationTimeSpace = _slashingCurve.GetSpace(normalizedAnimationTime);

				float angleInRadians = TRAVEL_ANGLE_IN_RADIANS * slashAnimationTimeSpace;

				// Example: aim 0 with direction 1 starts at 60 degrees and moves down by the
				// curve's fraction of 120 degrees.
				PointingAngleInRadians = mStartingAngleInRadians - angleInRadians * mSlashingDirection;

				mCurrentTime += Time.deltaTime;

				if (mCurrentTime >= SLASH_ANIMATION_TIME_IN_SECONDS)
				{
					// Ends without cancel when the swing time runs out.
					Finish(false);
				}
			}
		}

		private void OnCollisionEnter(Collision collision)
		{
			// A solid collision on the rod itself stops the swing at once as canceled, then the
			// struck object is damaged.
			if (mGameObjectsHit.Add(collision.gameObject))
			{
				Finish(true);

				EvaluateSlashReceiverOnCollisionEnter(collision);
			}
		}

		/// <summary>
		/// Shockwave collisions damage but do not end the swing.
		/// </summary>
		private void OnCollisionEnterSlash(Collision collision, SlashEffect slashEffect)
		{
			if (mGameObjectsHit.Add(collision.gameObject))
			{
				EvaluateSlashReceiverOnCollisionEnter(collision);
			}
		}

		private void EvaluateSlashReceiverOnCollisionEnter(Collision collision)
		{
			// Looks in children first, then in parents.
			SlashReceiver slashReceiver = collision.gameObject.GetComponentInChildren<SlashReceiver>();
			if (slashReceiver == null)
			{
				slashReceiver = collision.gameObject.GetComponentInParent<SlashReceiver>();
			}
			
			if (slashReceiver != null)
			{
				slashReceiver.OnReceiveWithOnCollisionEnter(collision, FishingRodDamage);
			}
		}

		private void _OnTriggerEnter(Collider other, Collider slashingColliderToUse)
		{
			// Hits through the rod and the shockwave are deduplicated together.
			if (mGameObjectsHit.Add(other.gameObject))
			{
				ColliderContainer colliderContainer = other.GetComponent<ColliderContainer>();
				if (colliderContainer != null)
				{
					Character character = colliderContainer.Owner;

					Action<Character> customKnockBackAction = null;

					// Bosses never get the stun or poison effects.
					bool isBoss = character is BaseBoss;

					if (!isBoss)
					{
						StunEffectConfiguration stunEffect = FishingRodConfiguration.GetEffectConfiguration<StunEffectConfiguration>();
						if (stunEffect != null)
						{
							// Stun replaces the normal knockback: the character goes to Stunned
							// and is set back to Idle when the stun ends.
							customKnockBackAction = (knockedBackCharacter) =>
							{
								knockedBackCharacter.StateMachine.SetState("Stunned", false);
								knockedBackCharacter.Stun(stunEffect.Duration, (stunnedCharacter) =>
								{
									stunnedCharacter.StateMachine.SetState("Idle", false);
								});
							};
						}
					}

					// Normal knockback applies only when no stun action was built.
					bool enableKnockBack = customKnockBackAction == null;

					if (!mCharactersExceptions.Contains(character))
					{
						// Feedback and poison apply only if the character reports that the hit
						// landed.
						if (character.OnCharacterHit(mOwner.transform, slashingColliderToUse, FishingRodDamage, null, enableKnockBack, customKnockBackAction))
						{
							mCameraShaker.Shake(4.0f, 6.0f, SLASH_ANIMATION_TIME_IN_SECONDS, 10, false);
							SoundManager.PlayAttackHit();

							// A CancelCombatHitParticle component on the character suppresses the
							// hit marker.
							if (character.GetComponent<CancelCombatHitParticle>() == null)
							{
								Vector3 collisionPoint = character.SceneColliderContainer.Collider.GetCollisionPoint(slashingColliderToUse);
								CombatHitMaker.Create(collisionPoint);
							}

							if (!isBoss)
							{
								PoisonEffectConfiguration poisonEffect = FishingRodConfiguration.GetEffectConfiguration<PoisonEffectConfiguration>();
								if (poisonEffect != null)
								{
									character.ApplyTemporaryPoisonEffect(poisonEffect.Duration, SingleChannelForceComponent.B, null);
								}
							}
						}
					}
				}
				else
				{
					// Objects without a ColliderContainer are handled as slash receivers.
					EvaluateSlashReceiverOnTriggerEnter(other);
				}
			}
		}

		private void OnTriggerEnter(Collider other)
		{
			_OnTriggerEnter(other, SceneCollider);
		}

		private void OnTriggerEnterSlash(Collider other, SlashEffect slashEffect)
		{
			_OnTriggerEnter(other, slashEffect.SceneCollider);
		}

		private void EvaluateSlashReceiverOnTriggerEnter(Collider other)
		{
			SlashReceiver slashReceiver = other.gameObject.GetComponentInChildren<SlashReceiver>();
			if (slashReceiver == null)
			{
				slashReceiver = other.gameObject.GetComponentInParent<SlashReceiver>();
			}

			if (slashReceiver != null)
			{
				slashReceiver.OnReceiveWithOnTriggerEnter(other, FishingRodDamage);
			}
		}

		/// <summary>
		/// Clears the slashing state and colliders before raising the event, so handlers see the
		/// swing already ended.
		/// </summary>
		protected override void Finish(bool canceled)
		{
			_mIsSlashing = false;
			SetCollision(false);
			
			base.Finish(canceled);
		}
		
		public void AddIgnoredSceneCollider(Collider collider)
		{
			mIgnoredSceneColliders.Add(collider);
		}

		/// <summary>
		/// Removal only stops later slashes from applying it; ignores already set by
		/// Physics.IgnoreCollision are not undone here.
		/// </summary>
		public void RemoveIgnoredSceneCollider(Collider collider)
		{
			mIgnoredSceneColliders.Remove(collider);
		}

		public void AddException(Character character)
		{
			mCharactersExceptions.Add(character);
		}

		public void Configure(Character owner, FishingRodSkinReceiver skinReceiver)
		{
			mOwner = owner;

			// Looks up the configuration by the owner's runtime type; the explicit cast throws if
			// the result does not implement the owner interface.
			CharacterConfiguration characterConfiguration = CharactersConfigurations.GetCharacterConfiguration<CharacterConfiguration>(owner.GetType());

			mFishingRodOwnerConfiguration = (IFishingRodOwnerConfiguration)characterConfiguration;

			mSkinReceiver = skinReceiver;
		}

		/// <summary>
		/// Begins the wind-up. A new call restarts the attack and stops any pending slash.
		/// </summary>
		public void Attack(float pointingAngleInRadians)
		{
			SetCollision(false);

			_slashingCurve.Initialize();

			_mIsSlashing = true;
			
			mCurrentPhase = AttackPhase.PreAttack;

			float angleInRadians = pointingAngleInRadians.NormalizeAngleInRadians();

			// Left side is strictly between 90 and 270 degrees, as in the caster.
			if (angleInRadians > CustomMath.HALF_PI_IN_RADIANS && angleInRadians < CustomMath.THREE_HALF_PI_IN_RADIANS)
			{
				mSlashingDirection = -1;
			}
			else
			{
				mSlashingDirection = 1;
			}

			// Example: aim 0 with direction 1 gives a start of 60 degrees and a wind-up pose at 90
			// degrees.
			mStartingAngleInRadians = pointingAngleInRadians + TRAVEL_ANGLE_IN_RADIANS * 0.5f * mSlashingDirection;
			
			PointingAngleInRadians = mStartingAngleInRadians + PRE_ATTACK_ANGLE_OFFSET_IN_RADIANS * mSlashingDirection;
			
			mSpriteRenderer.sprite = mSlashingDirection == 1 ? mSkinReceiver.RightSprite : mSkinReceiver.LeftSprite;

			mCharactersExceptions.Clear();

			mGameObjectsHit.Clear();

			SoundManager.PlayAttackShout();

			if (mPreAttackSchedule != null)
			{
				mPreAttackSchedule.Stop();
			}

			// MakeSlash receives the original aim angle, not the wind-up angle.
			mPreAttackSchedule = GameTimeScheduler.Schedule(GameTimeScheduler.ScheduleType.Normal, () =>
			{
				MakeSlash(pointingAngleInRadians);
			}, 1, PRE_ATTACK_TIME_IN_SECONDS);

			if (PreAttackBegan != null)
			{
				PreAttackBegan(this, PRE_ATTACK_TIME_IN_SECONDS);
			}
		}

		/// <summary>
		/// Runs after the wind-up delay and switches to the Attack phase.
		/// </summary>
		private void MakeSlash(float pointingAngleInRadians)
		{
			SetCollision(true);

			foreach (Collider ignoredSceneCollider in mIgnoredSceneColliders)
			{
				Physics.IgnoreCollision(SceneCollider, ignoredSceneCollider);
			}

			mCurrentPhase = AttackPhase.Attack;

			ShockwaveEffectConfiguration slashEffectConfiguration = FishingRodConfiguration.GetEffectConfiguration<ShockwaveEffectConfiguration>();
			if (slashEffectConfiguration != null)
			{
				// The rod is moved to the aim angle for a moment so _slashExitPoint gives the
				// shockwave's spawn position.
				PointingAngleInRadians = pointingAngleInRadians;

				FishingRodSkins currentSkin = InventoryManager.Datasource.SelectedFishingRodSkin;

				SlashEffect slashEffect = SlashEffect.Create(
					_slashExitPoint.position,
					pointingAngleInRadians,
					SLASH_ANIMATION_TIME_IN_SECONDS,
					slashEffectConfiguration.SlashDistance,
					currentSkin,
					OnTriggerEnterSlash,
					OnCollisionEnterSlash);

				slashEffect.Run();
			}

			// The sweep starts from the start angle, not from the wind-up pose.
			PointingAngleInRadians = mStartingAngleInRadians;

			mCurrentTime = 0.0f;

			SoundManager.PlayAttackSwing();
		}

		/// <summary>
		/// Stops a pending slash so it never runs on a destroyed object.
		/// </summary>
		private void OnDestroy()
		{
			if (mPreAttackSchedule != null)
			{
				mPreAttackSchedule.Stop();
			}
		}
	}
}
