/*
 * Translates sound cue calls into Blw-prefixed messages sent to the BlowfishBoss above this
 * object; for example, OnAtk02Pre becomes BlwAttack02Pre. Unlike the other bridges, it derives
 * directly from MonoBehaviour, so it gets no base Awake setup and caches the boss itself.
 */
using UnityEngine;

namespace peldador.Skyfish.Characters.Bosses.AnimationBridges
{
	public class SoundBlowfishBossAnimationBridge : MonoBehaviour
	{
		private BlowfishBoss mBlowfishBoss;

		private void Awake()
		{
			mBlowfishBoss = GetComponentInParent<BlowfishBoss>();
		}

		/// <summary>
		/// A same-named OnIdle on the boss does not run from here; only a BlwIdle method on the
		/// boss's GameObject receives this call.
		/// </summary>
		public void OnIdle()
		{
			mBlowfishBoss.SendMessage("BlwIdle");
		}

		public void OnDying()
		{
			mBlowfishBoss.SendMessage("BlwDying");
		}

		public void OnDamage()
		{
			mBlowfishBoss.SendMessage("BlwDamage");
		}
		
		public void OnAtk01()
		{
			mBlowfishBoss.SendMessage("BlwAttack01");
		}
		
		public void OnAtk02Pre()
		{
			mBlowfishBoss.SendMessage("BlwAttack02Pre");
		}
		
		public void OnAtk02Charge()
		{
			mBlowfishBoss.SendMessage("BlwAttack02Charge");
		}
		
		public void OnAtk02Jump()
		{
			mBlowfishBoss.SendMessage("BlwAttack02Jump");
		}
		
		public void OnAtk02Strike()
		{
			mBlowfishBoss.SendMessage("BlwAttack02Strike");
		}
		
		public void OnAtk03Charge()
		{
			mBlowfishBoss.SendMessage("BlwAttack03Charge");
		}
		
		public void OnAtk03Run()
		{
			mBlowfishBoss.SendMessage("BlwAttack03Run");
		}
		
		public void OnAtk03End()
		{
			mBlowfishBoss.SendMessage("BlwAttack03End");
		}
		
		public void OnAtk05()
		{
			mBlowfishBoss.SendMessage("BlwAttack05");
		}
		
		public void OnIntro01()
		{
			mBlowfishBoss.SendMessage("BlwIntro01");
		}
		
		public void OnIntro02()
		{
			mBlowfishBoss.SendMessage("BlwIntro02");
		}
		
		public void OnWalk()
		{
			mBlowfishBoss.SendMessage("BlwWalk");
		}


	}
}
