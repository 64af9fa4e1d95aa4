/*
 * Forwards presentation-finished calls to the BaseBoss found in its parent hierarchy, using
 * SendMessage with the same name so the boss's private handlers run; Awake caches the boss after
 * the base setup.
 */
using UnityEngine;
using peldador.Skyfish.Characters.Enemies;

namespace peldador.Skyfish.Characters.Bosses.AnimationBridges
{
	public abstract class BaseBossAnimationBridge : BaseCharacterAnimationBridge 
	{
		private BaseBoss mBaseBoss;

		protected override void Awake() 
		{
			base.Awake();

			mBaseBoss = GetComponentInParent<BaseBoss>();
		}

		public void OnFinishedFirstPresentation()
		{
			mBaseBoss.SendMessage("OnFinishedFirstPresentation");
		}

		public void OnFinishedSecondPresentation()
		{
			mBaseBoss.SendMessage("OnFinishedSecondPresentation");
		}
	}
}
