/*
 * Relays the blowfish boss's attack, charge, area-attack and dying-sequence cues to the
 * BlowfishBoss above it in the hierarchy. Each public method takes no arguments and calls
 * SendMessage with a fixed name, so the boss reacts by method name alone. The order of these
 * signals is set by whatever calls the methods. The typed boss reference is cached once in Awake,
 * after the base class caches its own BaseBoss.
 */
using UnityEngine;

namespace peldador.Skyfish.Characters.Bosses.AnimationBridges
{
	public class BlowfishBossAnimationBridge : BaseBossAnimationBridge 
	{
		private BlowfishBoss mBlowfishBoss;

		protected override void Awake() 
		{
			base.Awake();

			mBlowfishBoss = GetComponentInParent<BlowfishBoss>();
		}

		public void OnShootProjectile()
		{
			// SendMessage reaches every MonoBehaviour on the boss's GameObject, so any component
			// there with a method of this name runs too; with no receiver Unity logs an error.
			mBlowfishBoss.SendMessage ("OnShootProjectile");
		}

		public void OnEndShooting()
		{
			mBlowfishBoss.SendMessage("OnEndShooting");
		}

        /// <summary>
        /// Called when the swim melee animation is playing and should start hit other players.
        /// </summary>
        public void OnMeleeAttackEnableCollision()
        {
            mBlowfishBoss.SendMessage ("OnMeleeAttackEnableCollision");
        }

        /// <summary>
        /// Called when the swim melee animation is playing and should stop hit other players.
        /// </summary>
        public void OnMeleeAttackDisableCollision()
        {
            mBlowfishBoss.SendMessage("OnMeleeAttackDisableCollision");
        }

        public void OnMeleeAttackHitsGround()
		{
			mBlowfishBoss.SendMessage("OnMeleeAttackHitsGround");
		}

		public void OnIntroductionAttackHitsGround(){
			mBlowfishBoss.SendMessage("OnIntroductionAttackHitsGround");
		}

		public void OnEndMeleeAttack()
		{
			mBlowfishBoss.SendMessage("OnEndMeleeAttack");
		}

		public void OnBeginChargePreparation()
		{
			mBlowfishBoss.SendMessage("OnBeginChargePreparation");
		}

		public void OnEndChargePreparation()
		{
			mBlowfishBoss.SendMessage("OnEndChargePreparation");
		}

		public void OnEndChargeAttack()
		{
			mBlowfishBoss.SendMessage("OnEndChargeAttack");
		}

		public void OnBeginAreaAttackJump()
		{
			mBlowfishBoss.SendMessage("OnBeginAreaAttackJump");
		}

		public void OnAreaAttackHit()
		{
			mBlowfishBoss.SendMessage("OnAreaAttackHit");
		}

		public void OnEndAreaAtack()
		{
			// The string must match the receiver's method name character for character, because
			// SendMessage resolves it only at run time.
			mBlowfishBoss.SendMessage("OnEndAreaAtack");
		}

		public void OnSetChargeTargetPosition() 
		{
			mBlowfishBoss.SendMessage("OnSetChargeTargetPosition");
		}

		public void OnDyingExplosion()
		{
			mBlowfishBoss.SendMessage("OnDyingExplosion");
		}

		public void OnHeadFell()
		{
			mBlowfishBoss.SendMessage("OnHeadFell");
		}

		public void OnPiecesExploded() 
		{
			mBlowfishBoss.SendMessage("OnPiecesExploded");
		}

		public void OnPieceMicroExplosion() 
		{
			mBlowfishBoss.SendMessage("OnPieceMicroExplosion");
		}

		/// <summary>
		/// Each numbered pre-explosion relay sends its own message, so the receiver can tell the
		/// six steps apart without a parameter.
		/// </summary>
		public void OnPreExplosion1() 
		{
			mBlowfishBoss.SendMessage("OnPreExplosion1");
		}

		public void OnPreExplosion2() 
		{
			mBlowfishBoss.SendMessage("OnPreExplosion2");
		}

		public void OnPreExplosion3() 
		{
			mBlowfishBoss.SendMessage("OnPreExplosion3");
		}

		public void OnPreExplosion4() 
		{
			mBlowfishBoss.SendMessage("OnPreExplosion4");
		}

		public void OnPreExplosion5() 
		{
			mBlowfishBoss.SendMessage("OnPreExplosion5");
		}

		public void OnPreExplosion6() 
		{
			mBlowfishBoss.SendMessage("OnPreExplosion6");
		}
	}
}
