/*
 * Relays the skyfish boss's intro, trap-group, ping-pong, super-ray, sky-pong, shot and death cues
 * to the SkyfishBoss in its parent hierarchy. Each method calls SendMessage with a fixed name and
 * no argument, so the boss reacts by method name. Any other MonoBehaviour on that GameObject with
 * the same method name runs too. The typed reference is cached in Awake, after the base class
 * caches its BaseBoss.
 */
using UnityEngine;

namespace peldador.Skyfish.Characters.Bosses.AnimationBridges
{
	public class SkyfishBossAnimationBridge : BaseBossAnimationBridge 
	{
		private SkyfishBoss mSkyfishBoss;

		protected override void Awake() 
		{
			base.Awake();

			mSkyfishBoss = GetComponentInParent<SkyfishBoss>();
		}

		public void OnIntroActivateCentralTrapGroup() 
		{
			mSkyfishBoss.SendMessage ("OnIntroActivateCentralTrapGroup");
		}

		public void OnIntroRoar() 
		{
			mSkyfishBoss.SendMessage("OnIntroRoar");
		}

		public void OnExplosiveOrbsConjuration()
		{
			mSkyfishBoss.SendMessage("OnExplosiveOrbsConjuration");
		}

		public void OnExplosiveOrbsAttackEnd()
		{
			mSkyfishBoss.SendMessage("OnExplosiveOrbsAttackEnd");
		}

		public void OnDeactivateTrapGroup() 
		{
			mSkyfishBoss.SendMessage("OnDeactivateTrapGroup");
		}
		
		public void OnActivateTrapGroup() 
		{
			mSkyfishBoss.SendMessage("OnActivateTrapGroup");
		}
		
		public void OnTrapManagementEnd() 
		{
			mSkyfishBoss.SendMessage("OnTrapManagementEnd");
		}

		/// <summary>
		/// The ping-pong relays below send their own names unchanged, unlike the later Pong group,
		/// which adds a Sky prefix.
		/// </summary>
		public void OnPingPongProjectileCast() 
		{
			mSkyfishBoss.SendMessage("OnPingPongProjectileCast");
		}

		public void OnPingPongAttackEnd() 
		{
			mSkyfishBoss.SendMessage("OnPingPongAttackEnd");
		}

		public void OnPingPongPing()
		{
			mSkyfishBoss.SendMessage("OnPingPongPing");
		}

		public void OnPingPongSuccessEnd() 
		{
			mSkyfishBoss.SendMessage("OnPingPongSuccessEnd");
		}

		public void OnPingPongFailStart()
		{
			mSkyfishBoss.SendMessage("OnPingPongFailStart");
		}

		public void OnPingPongFallStart()
		{
			mSkyfishBoss.SendMessage("OnPingPongFallStart");
		}

		public void OnPingPongStunnedStart()
		{
			mSkyfishBoss.SendMessage("OnPingPongStunnedStart");
		}

		public void OnPingPongRiseStart()
		{
			mSkyfishBoss.SendMessage("OnPingPongRiseStart");
		}
		
		public void OnPingPongRiseEnd()
		{
			mSkyfishBoss.SendMessage("OnPingPongRiseEnd");
		}

		// Super ray
		public void OnSuperRayStartupEnd()
		{
			mSkyfishBoss.SendMessage("OnSuperRayStartupEnd");
		}
		
		public void OnSuperRayRecoveryEnd()
		{
			mSkyfishBoss.SendMessage("OnSuperRayRecoveryEnd");
		}

		public void OnIntro01() 
		{
			mSkyfishBoss.SendMessage("OnIntro01");
		}

		public void OnWingFlap() 
		{
			mSkyfishBoss.SendMessage("OnWingFlap");
		}

		/// <summary>
		/// From here on the sent name differs from the relay's own name, mostly by an added Sky
		/// prefix. Renaming a receiver means editing the string, not this method.
		/// </summary>
		public void OnPongCast() 
		{
			mSkyfishBoss.SendMessage("OnSkyPongCast");
		}

		public void OnPongBallHit() 
		{
			mSkyfishBoss.SendMessage("OnSkyPongBallHit");
		}

		public void OnPongReflected() 
		{
			mSkyfishBoss.SendMessage("OnSkyPongReflected");
		}

		public void OnPongBossSuccess() 
		{
			// This relay maps to a differently worded message, OnSkyPongDmgPlayerLaugh, so
			// searching for the relay's name will not find its receiver.
			mSkyfishBoss.SendMessage("OnSkyPongDmgPlayerLaugh");
		}

		public void OnPongBossDmgTaken() 
		{
			mSkyfishBoss.SendMessage("OnSkyPongBossDmgTaken");
		}

		public void OnPongBossFall() 
		{
			mSkyfishBoss.SendMessage("OnSkyPongBossFall");
		}

		public void OnPongStunned() 
		{
			mSkyfishBoss.SendMessage("OnSkyPongStunned");
		}

		public void OnPongRise() 
		{
			mSkyfishBoss.SendMessage("OnSkyPongRise");
		}

		public void OnSpikeChange() 
		{
			mSkyfishBoss.SendMessage("OnSkySpikeChange");
		}

		public void OnRayCharge() 
		{
			mSkyfishBoss.SendMessage("OnSkyRayCharge");
		}

		public void OnRayFire() 
		{
			mSkyfishBoss.SendMessage("OnSkyRayFire");
		}

		public void OnIdle() 
		{
			// Forwards as OnSkyIdle, so a method named OnIdle on the boss is not called by this
			// relay.
			mSkyfishBoss.SendMessage("OnSkyIdle");
		}

		public void OnShotCast() 
		{
			mSkyfishBoss.SendMessage("OnSkyShotCast");
		}

		public void OnShotFire() 
		{
			mSkyfishBoss.SendMessage("OnSkyShotFire");
		}

		public void OnShotImpact() 
		{
			mSkyfishBoss.SendMessage("OnSkyShotImpact");
		}

		/// <summary>
		/// Unlike the Sky group above, this last relay sends its own name unchanged.
		/// </summary>
		public void OnDeathRiseStart()
		{
			mSkyfishBoss.SendMessage("OnDeathRiseStart");
		}
	}
}
