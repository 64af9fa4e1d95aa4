/*
 * Forwards the simple fish's attack, slashing and walk animation events, each under its own name,
 * to the SimpleFishEnemy found in a parent at Awake; here OnAttack is not renamed.
 */
using UnityEngine;

namespace peldador.Skyfish.Characters.Enemies
{
    public class SimpleFishAnimationBridge : BaseCharacterAnimationBridge
    {
        private SimpleFishEnemy mSimpleFishEnemy;

        public SimpleFishAnimationBridge() { }

        protected override void Awake() {
            base.Awake();
            mSimpleFishEnemy = GetComponentInParent<SimpleFishEnemy>();
        }

        public void OnAttack() {
            mSimpleFishEnemy.SendMessage("OnAttack", SendMessageOptions.RequireReceiver);
        }
        public void OnEndAttack() {
            mSimpleFishEnemy.SendMessage("OnEndAttack", SendMessageOptions.RequireReceiver);
        }

        public void OnStartSlashing() {
            mSimpleFishEnemy.SendMessage("OnStartSlashing", SendMessageOptions.RequireReceiver);
        }

        public void OnWalk() {
            mSimpleFishEnemy.SendMessage("OnWalk", SendMessageOptions.RequireReceiver);
        }
    }
}
