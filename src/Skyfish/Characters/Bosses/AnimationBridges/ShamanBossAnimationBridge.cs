/*
 * Relays the shaman boss's multiplying, disappearing, conjuring, firing, movement and intro cues
 * to the ShamanBoss found in its parent hierarchy. Each method sends a same-named message through
 * SendMessage, so the boss handles the cues by name, and every MonoBehaviour on that GameObject
 * with a matching method is invoked. The typed reference is cached in Awake, after the base class
 * caches the BaseBoss.
 */
using UnityEngine;

namespace peldador.Skyfish.Characters.Bosses.AnimationBridges
{
	public class ShamanBossAnimationBridge : BaseBossAnimationBridge 
	{
		private ShamanBoss mShamanBoss;

		protected override void Awake() 
		{
			base.Awake();

			// This lookup is separate from the base class's private BaseBoss field, which this
			// subclass cannot reach.
			mShamanBoss = GetComponentInParent<ShamanBoss>();
		}

		public void OnEndMultiplying()
		{
			mShamanBoss.SendMessage("OnEndMultiplying");
		}

		public void OnEndDisappearing()
		{
			mShamanBoss.SendMessage("OnEndDisappearing");
		}

		public void OnStartConjuring()
		{
			mShamanBoss.SendMessage("OnStartConjuring");
		}

		public void OnConjurationEffect()
		{
			mShamanBoss.SendMessage("OnConjurationEffect");
		}

		public void OnEndConjuring()
		{
			mShamanBoss.SendMessage("OnEndConjuring");
		}

		public void OnFireProjectile()
		{
			mShamanBoss.SendMessage("OnFireProjectile");
		}

		public void OnEndFiringProjectile()
		{
			mShamanBoss.SendMessage("OnEndFiringProjectile");
		} 

		public void OnEndFiringAllProjectiles()
		{
			mShamanBoss.SendMessage("OnEndFiringAllProjectiles");
		}

		public void OnIntroEnd()
		{
		}

		public void OnIntroBegin()
		{
			mShamanBoss.SendMessage("OnIntroBegin");
		}

		public void OnConjurationBegin()
		{
			mShamanBoss.SendMessage("OnConjurationBegin");
		}

		public void OnMoveStart()
		{
			mShamanBoss.SendMessage("OnMoveStart");
		}

		public void OnMoveEnd()
		{
			mShamanBoss.SendMessage("OnMoveEnd");
		}

		public void OnIdle()
		{
			mShamanBoss.SendMessage("OnIdle");
		}

		/// <summary>
		/// The three ranged relays stay separate, so the receiver learns which ranged step fired
		/// from the message name alone.
		/// </summary>
		public void OnRanged1()
		{
			mShamanBoss.SendMessage("OnRanged1");
		}

		public void OnRanged2()
		{
			mShamanBoss.SendMessage("OnRanged2");
		}

		public void OnRanged3()
		{
			mShamanBoss.SendMessage("OnRanged3");
		}

		public void OnMultiply()
		{
			mShamanBoss.SendMessage("OnMultiply");
		}

		public void OnDisapear()
		{
			mShamanBoss.SendMessage("OnDisapear");
		}

		public void OnDying()
		{
			mShamanBoss.SendMessage("OnDying");
		}
	}
}
