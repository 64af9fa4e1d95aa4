/*
 * Drives a ranged enemy that fires projectiles from its mouth and raises a stone shield when the
 * main character comes within one configured range, dropping it again beyond a second range.
 * ChangeShieldedState starts a change by recording the pending mode, entering the Shielding or
 * Unshielding state and setting CanUpdateInternally to false. OnChangePoint flips vulnerability at
 * the swap moment, and OnStartShielding and OnFinishShielding complete the change and set
 * CanUpdateInternally back to true. While shielded it takes no damage, rejects hooks, becomes
 * kinematic behind a rock collider and emits stone sparks when struck. Its base AI runs only while
 * it is unshielded and no change is pending.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using peldador.Skyfish.AreaManagement;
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
	public class RangedShieldedEnemy : BaseRangedEnemy	
	{
		private enum Animations
		{
			Idle,
			Walk,
			Attack,
			Damage,
			Stunned,
			Dying,
		}
		
		private enum ShieldChangeMode
		{
			Shielding,
			Unshielding
		}
		
#region Field
		
		private const string WALK_SPEED_PARAMETER_NAME = "mWalkSpeed";
		private const string ATTACK_SPEED_PARAMETER_NAME = "mAttackSpeed";
		
		private const float PATROL_TIME = 1.0f;
		private const float RUN_TIME = 0.7f;
		
		/// <summary>
		/// Never assigned anywhere in this class.
		/// </summary>
		private Action mHangUpAttackAction;
		
		private AreaManager mAreaManager;
		
		/// <summary>
		/// The mouth transform gives the projectile exit position.
		/// </summary>
		[SerializeField] private Transform _mouth;
		
		/// <summary>
		/// The rock collider replaces the normal colliders while the shield is up.
		/// </summary>
		[SerializeField] private BoxCollider _rockCollider;
		
		private bool _mIsVulnerable = true;
		
		/// <summary>
		/// Becomes true only when a shielding change completes and false when an unshielding change
		/// completes; vulnerability itself flips earlier, at the change point.
		/// </summary>
		private bool mIsShielded;
		
		/// <summary>
		/// Null when no shield change is pending; InternalUpdate runs the base AI only while it is
		/// null.
		/// </summary>
		private ShieldChangeMode? mCurrentShieldChangeMode;
		
#endregion

#region Properties
		
		private bool IsVulnerable
		{
			get { return this._mIsVulnerable; }
			// False means shielded: the rock collider is enabled, both normal collider containers
			// are deactivated and the rigidbody becomes kinematic; true reverses all of these.
			set 
			{ 
				this._mIsVulnerable = value;
				_rockCollider.enabled = !value;
				SceneColliderContainer.gameObject.SetActive(value);
				CombatColliderContainer.gameObject.SetActive(value);
				Rigidbody.isKinematic = !value;
			}
		}
		
		protected override Vector3 ProjectileExitPosition
		{ 
			get { return this._mouth.position; }
		}
		
		protected RangedShieldedConfiguration Configuration
		{
			get { return CharactersConfigurations.GetCharacterConfiguration<RangedShieldedConfiguration>(GetType()); }
		}
		
#endregion

#region Behaviours
		
		public override bool OnTrapHit(Trap trap, Collider referenceCollider)
		{
			var lDifferenceVector = Position - trap.AnchorPoint;
			var lNormalizedDifferenceVector = lDifferenceVector.NormalizedIgnoringY();
			
			return OnHitTook(lNormalizedDifferenceVector, trap.Damage, null, true, null);
		}		
		
		public override bool OnCharacterHit(Transform referenceTransform, Collider referenceCollider, int damage, float? knockbackDistanceOverride, bool applyStun, Action<Character> afterKnockbackAction)
		{
			var lDifferenceVector = Position - referenceTransform.position;
			var lNormalizedDifferenceVector = lDifferenceVector.NormalizedIgnoringY();
			
			return OnHitTook(lNormalizedDifferenceVector, damage, knockbackDistanceOverride, applyStun, afterKnockbackAction);
		}
		
		public override bool OnHookAttach(Hook hook)
		{
			// A shielded enemy rejects the hook silently, with no sound or sparks.
			if (IsVulnerable)
			{
				SoundManager.PlayRangedShieldSelfPull(this.transform.position);
				
				return base.OnHookAttach(hook);
			}
			
			return false;
		}
		
		protected override BaseEnemyProjectile CreateProjectile(Vector3 exitPosition, float velocity, int damage, Vector3 normalizedDirection, Area area, GameObject creator)
		{
			return RangedShieldedProjectile.Create(exitPosition, velocity, damage, normalizedDirection, area, creator);
		}
		
		protected override Snapshot InternalAwake()
		{
			var lSnapshot = base.InternalAwake();

			// The cache modules are given the current vulnerable and shielded values with setters
			// that write them back.
			lSnapshot.AddModules
			(
				new PlayAnimationSnapshot(Animator, Animations.Idle.ToString()),
				new CacheModule<bool>(IsVulnerable, lIsVulnerable => IsVulnerable = lIsVulnerable),
				new CacheModule<bool>(mIsShielded, lIsShielded => mIsShielded = lIsShielded)
			);
			
			StateMachine.AddState("Shielding");
			StateMachine.AddState("Unshielding");

			{
				var lHookEvaluator = GetComponent<HookEvaluator>();
				// Hooks are accepted only while the shield is down.
				lHookEvaluator.AcceptsHookEvaluator = () => IsVulnerable;
			}

			return lSnapshot;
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
		
		protected override IEnumerable<string> GetAnimationTriggers()
		{
			return Enum.GetValues(typeof(Animations)).Cast<Animations>().Select(animation => animation.ToString());
		}	
		
		protected override void InternalOnStateChanged(StateMachineManager stateMachine)
		{
			switch (stateMachine.CurrentState.ToString())
			{
				case "Idle":
					Animator.SetTrigger(Animations.Idle.ToString());
					break;
				case "Patrolling":
					// Patrol and aggressive movement share the Walk clip and differ only in the
					// value written to mWalkSpeed: 1.0 when patrolling and 0.7 when aggressive.
					Animator.SetTime(Animations.Walk.ToString(), WALK_SPEED_PARAMETER_NAME, PATROL_TIME);
					Animator.SetTrigger(Animations.Walk.ToString());
					break;
				case "Aggressive":
					Animator.SetTime(Animations.Walk.ToString(), WALK_SPEED_PARAMETER_NAME, RUN_TIME);
					Animator.SetTrigger(Animations.Walk.ToString());
					break;
				case "Attacking":
					// The attack clip is timed from the configured attack duration.
					Animator.SetTime(Animations.Attack.ToString(), ATTACK_SPEED_PARAMETER_NAME, Configuration.AttackDuration);
					Animator.SetTrigger(Animations.Attack.ToString());
					break;
				case "Stunned":
					Animator.SetTrigger(Animations.Stunned.ToString());
					break;
				case "Damaged":
					SoundManager.PlayRangedShieldDamageTaken(this.transform.position);
					Animator.SetTrigger(Animations.Damage.ToString());
					break;
				case "Dead":
					Animator.Play(Animations.Dying.ToString());
					break;
				case "Shielding":
					// Shield and Unshield are played directly from time zero on layer 0, so each
					// change restarts its clip.
					Animator.Play("Shield", 0, 0f);
					break;
				case "Unshielding":
					Animator.Play("Unshield", 0, 0f);
					break;
			}
		}

		protected override void InternalUpdate()
		{
			if (MainCharacter.Instance.IsDead)
			{
				// After the main character dies, a shielded enemy drops its shield and stops
				// checking distances.
				if (!IsVulnerable)
				{
					ChangeShieldedState(shield: false);
				}
			}
			else
			{
				// Get squared distance from main character:
				var lSquaredDistance = GetSquaredDistanceFromMainCharacter();
				var lSquaredShieldActivationRange = Configuration.SquaredShieldActivationRange;
				var lSquaredShieldDeactivationRange = Configuration.SquaredShieldDeactivationRange;
				
				// Check if should change the shield:
				if (IsVulnerable && lSquaredDistance <= lSquaredShieldActivationRange)
				{
					ChangeShieldedState(shield: true);
				}
				else if (!IsVulnerable && lSquaredDistance > lSquaredShieldDeactivationRange)
				{
					ChangeShieldedState(shield: false);
				}
			}
			
			// The base AI, including movement and attacks, runs only while unshielded and not changing.
			if (IsVulnerable && mCurrentShieldChangeMode == null)
			{
				base.InternalUpdate();
			}
		}
		
		protected override void OnDeath()
		{
			base.OnDeath();
			
			SoundManager.PlayRangedShieldDeath(this.transform.position);
			
			var lBunch = ParticleRetriever.GetParticle(ParticleAlias.DeathRangedShielded);
			
			lBunch.transform.position = transform.position;
			lBunch.Restart();
			
			// Each death is reported to the kill accounter with these fixed arguments.
			EnemiesKillsAccounter.Account(2, 1);
		}
		
		private void OnCollisionEnter(Collision collision)
		{
			// Sparks only while shielded and only when the other object has a PropParticleEmitter;
			// they use the first contact's point and normal.
			if (!_mIsVulnerable && collision.gameObject.GetComponent<PropParticleEmitter>() != null)
			{
				var lCollisionPoint = collision.contacts.First();
			
				PropParticleEffectMaker.Emit(PropEffectType.Stone, lCollisionPoint.point, lCollisionPoint.normal);
				
				var lLayerValue = collision.collider.gameObject.layer;

				// Sparks are always emitted in this branch, but the stone hit sound plays only for
				// these layers.
				if (lLayerValue == 10 || lLayerValue == 13 || lLayerValue == 20 || lLayerValue == 24)
				{
					SoundManager.PlayStoneHit(this.transform.position);
				}
			}
		}
		
		private bool OnHitTook(Vector3 normalizedDirection, int damage, float? knockbackDistanceOverride, bool applyStun, Action<Character> afterKnockbackAction)
		{
			if (IsDead)
			{
				return false;
			}
			
			// A shielded hit is ignored entirely, with no knockback, sound or freed attack, and
			// reports false.
			if (!IsVulnerable)
			{
				return false;
			}
			
			OnFreeAnotherAttack();
				
			// A true result from ReceiveDamage leads to Damaged with a knockback that ends in Idle
			// and then runs the callback; false leads to Dead.
			if (ReceiveDamage(damage))
			{
				StateMachine.SetState("Damaged", true);
					
				ReceiveKnockback(normalizedDirection, knockbackDistanceOverride, applyStun, () => 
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
		
#region Shield Functionality
		
		private void ChangeShieldedState(bool shield)
		{	
			if (shield)
			{
				SoundManager.PlayRangedShieldShieldOn(this.transform.position);
			}
			else
			{
				SoundManager.PlayRangedShieldShieldOff(this.transform.position);
			}
			
			// Any attack in progress is freed before the shield change takes over the state
			// machine.
			OnFreeAnotherAttack();
			
			mCurrentShieldChangeMode = shield ? ShieldChangeMode.Shielding : ShieldChangeMode.Unshielding;
			StateMachine.SetState(shield ? "Shielding" : "Unshielding", false);
			CanUpdateInternally = false;
		}
		
		/// <summary>
		/// Requires a pending change, since Value throws on a null mode; shielding makes the enemy
		/// invulnerable and unshielding restores it.
		/// </summary>
		private void OnChangePoint()
		{
			switch (mCurrentShieldChangeMode.Value)
			{
				case ShieldChangeMode.Shielding:
					IsVulnerable = false;
					break;
				case ShieldChangeMode.Unshielding:
					IsVulnerable = true;
					break;
			}
		}
		
		/// <summary>
		/// Although named for shielding, this completes an unshielding change and marks the shield
		/// as down.
		/// </summary>
		private void OnStartShielding()
		{
			if (mCurrentShieldChangeMode != null && mCurrentShieldChangeMode == ShieldChangeMode.Unshielding)
			{
				this.mCurrentShieldChangeMode = null;
				CanUpdateInternally = true;
				mIsShielded = false;
			}
		}
		
		/// <summary>
		/// Completes a shielding change; in any other mode it does nothing.
		/// </summary>
		private void OnFinishShielding()
		{
			if (mCurrentShieldChangeMode != null && mCurrentShieldChangeMode == ShieldChangeMode.Shielding)
			{
				this.mCurrentShieldChangeMode = null;
				CanUpdateInternally = true;
				mIsShielded = true;
			}
		}
		
		/// <summary>
		/// The shoot sound plays first and then FireProjectile launches from the mouth position.
		/// </summary>
		private void OnAttackMoment()
		{
			SoundManager.PlayRangedShieldShoot(this.transform.position);
			
			FireProjectile();
		}
		
		private void OnEndAttack()
		{
			FinishAttack();
		}
		
#endregion
		
		protected override void OnAggroStateChanged(bool value)
		{
			// Only gaining aggro plays a sound; losing it is silent.
			if (value)
			{
				SoundManager.PlayRangedShieldAggroOn(this.transform.position);
			}
		}
		
#endregion
	}
}
