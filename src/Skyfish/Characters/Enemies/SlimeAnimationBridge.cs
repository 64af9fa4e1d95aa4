/*
 * Forwards the slime's pre-attack end, attack end and walk animation events, under the same names,
 * to the SlimeEnemy found in a parent at Awake.
 */
using UnityEngine;

namespace peldador.Skyfish.Characters.Enemies
{
    public class SlimeAnimationBridge : BaseCharacterAnimationBridge
    {
        private SlimeEnemy mSlimeEnemy;

		public SlimeAnimationBridge() {}

		protected override void Awake() {
			base.Awake();
			mSlimeEnemy = GetComponentInParent<SlimeEnemy>();
		}

		public void OnPreAttackEnd() {
			mSlimeEnemy.SendMessage("OnPreAttackEnd", SendMessageOptions.RequireReceiver);
		}

		public void OnAttackEnd() {
			mSlimeEnemy.SendMessage("OnAttackEnd", SendMessageOptions.RequireReceiver);
		}
		public void OnWalk() {
			mSlimeEnemy.SendMessage("OnWalk", SendMessageOptions.RequireReceiver);
		}
	}
}
