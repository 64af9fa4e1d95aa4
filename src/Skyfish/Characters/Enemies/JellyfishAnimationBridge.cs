/*
 * Receives the jellyfish's animation events. End-of-attack and summon events go to the
 * JellyfishEnemy in a parent as messages of the same name, and the summon also plays the attack
 * sound. The pre-attack, step and damage events only play sounds at this transform's position.
 */
using UnityEngine;

namespace peldador.Skyfish.Characters.Enemies
{
    public class JellyfishAnimationBridge : BaseCharacterAnimationBridge
    {
        private JellyfishEnemy mJellyfishEnemy;

        public JellyfishAnimationBridge() { }

        protected override void Awake() {
            base.Awake();
            mJellyfishEnemy = GetComponentInParent<JellyfishEnemy>();
        }

        public void OnEndAttack() {
            mJellyfishEnemy.SendMessage("OnEndAttack", SendMessageOptions.RequireReceiver);
        }

        public void OnSummonAttack() {
            mJellyfishEnemy.SendMessage("OnSummonAttack", SendMessageOptions.RequireReceiver);
            SoundManager.PlayJellyAttack(transform.position);
        }

        public void PreAttack(){
            SoundManager.PlayJellyPreAttack(transform.position);
        }
        public void OnStepTook() {
            SoundManager.PlayJellyWalk(transform.position);
        }
        private void OnDmgTaken() {
            SoundManager.PlayJellyDmgTakenShout(transform.position);
        }
    }
}
