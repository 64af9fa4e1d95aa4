/*
 * Forwards the shielded ranged enemy's animation events to the RangedShieldedEnemy found in a
 * parent at Awake. Each message keeps its event name except OnAttack, which arrives as
 * OnAttackMoment; end of attack, point change and the start and end of shielding pass through
 * unchanged.
 */
using UnityEngine;

namespace peldador.Skyfish.Characters.Enemies {
    public class RangedShieldedAnimationBridge : BaseCharacterAnimationBridge
    {
        private RangedShieldedEnemy mRangedShielded;

        public RangedShieldedAnimationBridge(){}

        protected override void Awake() {
			base.Awake();
            mRangedShielded = GetComponentInParent<RangedShieldedEnemy>();
        }

        public void OnAttack(){
            mRangedShielded.SendMessage("OnAttackMoment", SendMessageOptions.RequireReceiver);
        }

        public void OnEndAttack(){
            mRangedShielded.SendMessage("OnEndAttack", SendMessageOptions.RequireReceiver);
        }

        public void OnChangePoint(){
            mRangedShielded.SendMessage("OnChangePoint", SendMessageOptions.RequireReceiver);
        }

        public void OnStartShielding(){
            mRangedShielded.SendMessage("OnStartShielding", SendMessageOptions.RequireReceiver);
        }

        public void OnFinishShielding(){
            mRangedShielded.SendMessage("OnFinishShielding", SendMessageOptions.RequireReceiver);
        }
    }
}
