/*
 * Drives a pufferfish enemy that inflates when the main character comes within one configured
 * range and empties again beyond a second range, swapping its normal colliders for larger fat ones
 * while inflated. InternalUpdate chooses the change. ChangeDimensions starts it by recording the
 * pending mode, entering the Inflating or Emptying state and setting CanUpdateInternally to false.
 * OnChangePoint, OnEndInflatying and OnStartInflatying later flip vulnerability and inflation,
 * clear the mode and set CanUpdateInternally back to true. While not vulnerable, hits, traps and
 * hooks are deflected with sparks and sound instead of dealing damage, and its attack is a contact
 * hit that knocks the pufferfish back once it lands.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using peldador.Skyfish.Configurations;
using peldador.Skyfish.GamingSocialNetwork;
using peldador.Skyfish.Particles;
using peldador.Skyfish.Projectiles;
using peldador.Skyfish.Snapshots;
using peldador.Skyfish.Traps;
using peldador.Skyfish.Weapons;
using peldador.Utils;

namespace peldador.Skyfish.Characters.Enemies
{
	public class PufferfishEnemy : BaseEnemy 
	{
		/// <summary>
		/// Every name here is also returned as an animation trigger by GetAnimationTriggers, so the
		/// names must match the animator's trigger names.
		/// </summary>
		private enum Animations
		{
			Idle,
			Walk,
			Damage,
			Dying,
			Stunned
		}
		
		protected enum DimensionChangeMode
		{
			Inflating,
			Emptying
		}
		
		private const string FAT_SCENE_COLLIDER_CONTAINER = "SceneColliderFat";
		private const string FAT_COMBAT_COLLIDER_CONTAINER = "CombatColliderFat";
		
		private const string INFLATER_SPEED_MULTIPLIER_PARAMETER = "mInflaterSpeedMultiplier";
		private const string IS_INFLATED_PARAMETER = "mIsInflated";
		private const string IS_VULNERABLE_PARAMETER = "mIsVulnerable";
		
		private ColliderContainer mFatCombatColliderContainer;
		private ColliderContainer mFatSceneColliderContainer;
		
		/// <summary>
		/// Null when no inflate or empty change is in progress; the change hooks act only when it
		/// holds the mode they complete.
		/// </summary>
		private DimensionChangeMode? _mCurrentDimensionChangeMode;
		
		private bool _mIsVulnerable = true;
		
		protected PufferfishEnemyConfiguration Configuration
		{
			get { return CharactersConfigurations.GetCharacterConfiguration<PufferfishEnemyConfiguration>(GetType()); }
		}
		
		protected override float AggressiveSpeedMovement 
		{
			// Only the inflated speed passes through LimitToPoisonedVelocity; when not inflated
			// the base speed is used unchanged.
			get { return IsInflated ? LimitToPoisonedVelocity(this.Configuration.InflatedSpeedMovement) : base.AggressiveSpeedMovement; }
		}
		
		protected DimensionChangeMode? CurrentDimensionChangeMode
		{
			get { return this._mCurrentDimensionChangeMode; }
		}
		
		protected virtual int AchievementCampaignId
		{
			get { return 1; }
		}
		
		private bool IsInflated
		{
			// The inflated flag lives in the animator parameter itself, so animator and code
			// always read the same value.
			get { return Animator.GetBool(IS_INFLATED_PARAMETER); }
			set { Animator.SetBool(IS_INFLATED_PARAMETER, value); }
		}
		
		private bool IsVulnerable
		{
			get { return this._mIsVulnerable; }
			// Vulnerable means normal size: true enables the normal combat and scene colliders and
			// disables the fat ones, and false does the reverse, so exactly one pair is active.
			set 
			{
				this._mIsVulnerable = value;
				Animator.SetBool(IS_VULNERABLE_PARAMETER, value);
				CombatColliderContainer.gameObject.SetActive(value);
				SceneColliderContainer.gameObject.SetActive(value);
				this.mFatCombatColliderContainer.gameObject.SetActive(!value);
				this.mFatSceneColliderContainer.gameObject.SetActive(!value);
			}
		}
		
		/// <summary>
		/// Called on the frame a change is chosen; InternalUpdate skips the base update on that
		/// frame.
		/// </summary>
		private void ChangeDimensions(bool inflate)
		{	
			this._mCurrentDimensionChangeMode = inflate ? DimensionChangeMode.Inflating : DimensionChangeMode.Emptying;
			StateMachine.SetState(inflate ? "Inflating" : "Emptying", false);
			CanUpdateInternally = false;
			
			SoundManager.PlayBlowfishDimensionChange(this.transform.position, inflate);
		}
		
		protected override Snapshot InternalAwake()
		{
			// The fat containers are looked up before base.InternalAwake and before the
			// IsVulnerable setter can run, since that setter toggles them.
			this.mFatSceneColliderContainer = transform.FindChild(FAT_SCENE_COLLIDER_CONTAINER, true).GetComponent<ColliderContainer>();
			this.mFatCombatColliderContainer = transform.FindChild(FAT_COMBAT_COLLIDER_CONTAINER, true).GetComponent<ColliderContainer>();
			
			StateMachine.AddState("Inflating");
			StateMachine.AddState("Emptying");
			
			var lSnapshot = base.InternalAwake();
			
			// The cache modules are given the current inflated and vulnerable values with setters
			// that write them back, and the action module clears any pending dimension change.
			lSnapshot.AddModules
			(
				new PlayAnimationSnapshot(Animator, Animations.Idle.ToString()),
				new CacheModule<bool>(IsInflated, lIsInflated => IsInflated = lIsInflated),
				new CacheModule<bool>(IsVulnerable, lIsVulnerable => IsVulnerable = lIsVulnerable),
				new ActionModule(() => this._mCurrentDimensionChangeMode = null)
			);

			{
				var lHookEvaluator = GetComponent<HookEvaluator>();
				// Hooks are accepted only while the pufferfish is vulnerable, that is, at normal
				// size.
				lHookEvaluator.AcceptsHookEvaluator = () => IsVulnerable;
			}

			return lSnapshot;
		}
		
		protected override void OnHookCreated(Hook hook)
		{
			base.OnHookCreated(hook);
			
			// Stops the new hook's scene collider from physically colliding with the fat scene
			// collider.
			Physics.IgnoreCollision(hook.SceneCollider, mFatSceneColliderContainer.Collider);
		}
		
		protected override void OnDeath()
		{
			base.OnDeath();
			
			PlayDeathParticles();
			
			EnemiesKillsAccounter.Account(AchievementCampaignId, 2);
			
			SoundManager.PlayBlowfishDeath(this.transform.position);
		}
		
		protected virtual void PlayDeathParticles()
		{
			var lBunch = ParticleRetriever.GetParticle(ParticleAlias.DeathBlowFish);
			
			lBunch.transform.position = transform.position;
			lBunch.Restart();
		}
		
		private void PlaySparkParticles(Collider referenceCollider)
		{
			// The spark is placed where the reference collider meets the fat combat collider and
			// points outward from that collider's centre, flattened to the horizontal plane.
			var lSparkSpot = this.mFatCombatColliderContainer.Collider.GetCollisionPoint(referenceCollider);
			var lSparkDirection = (lSparkSpot - this.mFatCombatColliderContainer.Collider.bounds.center).NormalizedIgnoringY();
			
			PropParticleEffectMaker.Emit(PropEffectType.Stone, lSparkSpot, lSparkDirection);
			
			var lLayerValue = referenceCollider.gameObject.layer;

			// Sparks are always emitted, but the stone hit sound plays only for colliders on these
			// layers.
			if (lLayerValue == 10 || lLayerValue == 13 || lLayerValue == 20 || lLayerValue == 24)
			{
				SoundManager.PlayStoneHit(this.transform.position);
			}
		}
		
#region Internal Updates
		
		/// <summary>
		/// Although named for inflating, this completes an emptying change: it clears the mode,
		/// resumes internal updates and marks the pufferfish as not inflated.
		/// </summary>
		private void OnStartInflatying()
		{
			if (_mCurrentDimensionChangeMode != null && _mCurrentDimensionChangeMode == DimensionChangeMode.Emptying)
			{
				this._mCurrentDimensionChangeMode = null;
				CanUpdateInternally = true;
				IsInflated = false;
			}
		}
		
		/// <summary>
		/// Marks the moment in a change when the size swaps: inflating makes the pufferfish
		/// invulnerable with fat colliders, and emptying restores normal colliders and
		/// vulnerability.
		/// </summary>
		private void OnChangePoint()
		{
			if (_mCurrentDimensionChangeMode != null && _mCurrentDimensionChangeMode == DimensionChangeMode.Inflating)
			{
				IsVulnerable = false;
			}
			else if (_mCurrentDimensionChangeMode != null && _mCurrentDimensionChangeMode == DimensionChangeMode.Emptying)
			{
				IsVulnerable = true;
			}
		}
		
		/// <summary>
		/// Completes an inflating change; in any other mode it does nothing.
		/// </summary>
		private void OnEndInflatying()
		{
			if (_mCurrentDimensionChangeMode != null && _mCurrentDimensionChangeMode == DimensionChangeMode.Inflating)
			{
				this._mCurrentDimensionChangeMode = null;
				CanUpdateInternally = true;
				IsInflated = true;
			}
		}
		
		private bool OnHitTook(Vector3 normalizedDirection, Collider referenceCollider, int damage, float? distanceOverride, bool applyStun, Action<Character> afterKnockbackAction)
		{
			// Runs before the death check, so even a hit on a dead pufferfish frees another
			// attack.
			OnFreeAnotherAttack();
			
			// Prevent the puffer to be killed twice
			if (IsDead)
			{
				return false;
			}
			
			// An inflated hit deals no damage: it pushes the pufferfish back without stun and
			// returns false, so the caller sees the hit as not landed.
			if (!IsVulnerable)
			{
				CancelMoveToPosition();
				
				PlaySparkParticles(referenceCollider);
				
				ReceiveKnockback(normalizedDirection, distanceOverride, applyStun: false);
				
				SoundManager.PlayBlowfishDeflect(this.transform.position);
				
				return false;
			}
			
			CancelMoveToPosition();
			
			// A true result from ReceiveDamage leads to Damaged with a knockback that ends in Idle
			// and then runs the caller's callback; false leads to Dead.
			if (ReceiveDamage(damage))
			{
				StateMachine.SetState("Damaged", true);
				
				ReceiveKnockback(normalizedDirection, distanceOverride, applyStun, () => 
				{
					StateMachine.SetState("Idle");
					
					if (afterKnockbackAction != null)
					{
						afterKnockbackAction(this);
					}
				});
			}
			else
			{
				StateMachine.SetState("Dead");
				OnDeath();
			}
			
			return true;
		}
		
		/// <summary>Get the other animations of the concrete enemy not included in the BaseEnemyAnimations enumeration.</summary>
		/// <returns>A sequence of string representing indepependent animations triggers.</returns>
		protected override IEnumerable<string> GetAnimationTriggers()
		{
			return Enum.GetValues(typeof(Animations)).Cast<Animations>().Select(lAnimation => lAnimation.ToString());
		}
		
		protected override void InternalOnStateChanged(StateMachineManager stateMachine)
		{
			switch (stateMachine.CurrentState.ToString())
			{
				case "Idle":
					Animator.SetTrigger(Animations.Idle.ToString());
					break;
				case "Patrolling":
				case "Aggressive":
					Animator.SetTrigger(Animations.Walk.ToString());
					break;
				case "Stunned":
					Animator.SetTrigger(Animations.Stunned.ToString());
					break;
				case "Inflating":
					// Inflate and Empty are played directly from time zero on layer 0, so a new
					// change always restarts its clip.
					Animator.Play("Inflate", 0, 0f);
					break;
				case "Emptying":
					Animator.Play("Empty", 0, 0f);
					break;
				case "Damaged":
					SoundManager.PlayBlowfishDamageTaken(this.transform.position);
					Animator.SetTrigger(Animations.Damage.ToString());
					break;
				case "Dead":
					Animator.Play(Animations.Dying.ToString());
					break;
			}
		}

		protected override void InternalUpdate()
		{
			// After the main character dies, an inflated pufferfish empties first and the base
			// behaviour resumes only once it is no longer inflated.
			if (MainCharacter.Instance.IsDead)
			{
				if (IsInflated)
				{
					ChangeDimensions(inflate: false);
					return;
				}
				
				base.InternalUpdate();
				return;
			}
			
			// Get squared distance from main character:
			var lSquaredDistance = GetSquaredDistanceFromMainCharacter();
			var lSquaredInflatingRange = Configuration.SquaredInflatingRange;
			var lSquaredEmptyingRange = Configuration.SquaredEmptyingRange;
			
			// Check if should change dimensions:
			if (!IsInflated && lSquaredDistance <= lSquaredInflatingRange)
			{
				ChangeDimensions(inflate: true);
			}
			else if (IsInflated && lSquaredDistance > lSquaredEmptyingRange)
			{
				ChangeDimensions(inflate: false);
			}
			else
			{
				base.InternalUpdate();
			}
		}
		
		protected override bool OnAfterPreAttackDelay(Action hangUpAction)
		{
			return false;
		}
		
		protected override bool OnBeforePosAttackDelay(Action hangUpAction)
		{
			return false;
		}
		
		protected override void OnAfterPosAttackDelay()
		{
			
		}
		
		protected override bool OnAttack(Action hangUpAction)
		{
			var lDifferenceVector = GetDifferenceVectorFromMainCharacter();
			
			var lSquaredDistance = lDifferenceVector.sqrMagnitude;
			
			var lSquaredAttackRange = Configuration.SquaredAttackRange;

			// A null squared attack range means the contact attack never reaches the main
			// character.
			if (lSquaredAttackRange != null && lSquaredDistance <= lSquaredAttackRange)
			{
				if (MainCharacter.Instance.OnCharacterHit(this.transform, this.mFatCombatColliderContainer.Collider, Configuration.Damage))
				{
					// The difference vector is reflected and normalised in the horizontal plane to
					// give the pufferfish's own knockback direction after a landed hit.
					var lReflectedDistance = lDifferenceVector.ReflectIgnoringY();
					var lNormalizedReflectedDistance = lReflectedDistance.NormalizedIgnoringY();
				
					ReceiveKnockback(lNormalizedReflectedDistance, null, false);
				}
			}
			
			// Returns false whether or not the hit lands.
			return false;
		}
		
		public override bool OnCharacterHit(Transform referenceTransform, Collider referenceCollider, int damage, float? knockbackDistanceOverride, bool applyStun, Action<Character> afterKnockbackAction)
		{
			// The knockback direction points from the attacker to the pufferfish, flattened to the
			// horizontal plane.
			var lDifferenceVector = Position - referenceTransform.position;
			var lNormalizedDifferenceVector = lDifferenceVector.NormalizedIgnoringY();
			
			return OnHitTook(lNormalizedDifferenceVector, referenceCollider, damage, knockbackDistanceOverride, applyStun, afterKnockbackAction);
		}
		
		public override bool OnTrapHit(Trap trap, Collider referenceCollider)
		{
			var lDifferenceVector = Position - trap.AnchorPoint;
			var lNormalizedDifferenceVector = lDifferenceVector.NormalizedIgnoringY();
			
			// Trap hits always request stun, with no distance override and no after-knockback
			// callback.
			return OnHitTook(lNormalizedDifferenceVector, referenceCollider, trap.Damage, null, true, null);
		}
		
		/// <summary>
		/// Returns the base result only when vulnerable; otherwise the hook is deflected with
		/// sparks at its scene collider and false is returned.
		/// </summary>
		public override bool OnHookAttach(Hook hook)
		{
			if (IsVulnerable)
			{
				SoundManager.PlayBlowfishPull(this.transform.position);
				
				return base.OnHookAttach(hook);
			}
			else
			{
				SoundManager.PlayBlowfishDeflect(this.transform.position);
				
				PlaySparkParticles(hook.SceneCollider);
				
				return false;
			}
		}
		
		protected override void OnAggroStateChanged(bool value)
		{
			// Only gaining aggro plays a sound; losing it is silent.
			if (value)
			{
				SoundManager.PlayBlowfishAggroOn(this.transform.position);
			}
		}
		
#endregion
	}
}
