/*
 * Forwards the pufferfish's inflation and point-change animation events, under the same names, to
 * the PufferfishEnemy found in a parent at Awake; a missing handler logs an error.
 */
using UnityEngine;

namespace peldador.Skyfish.Characters.Enemies
{
    public class PufferfishAnimationBridge : BaseCharacterAnimationBridge
    {
        private PufferfishEnemy mPufferfishEnemy;

        public PufferfishAnimationBridge() { }

        protected override void Awake() {
            base.Awake();
            mPufferfishEnemy = GetComponentInParent<PufferfishEnemy>();
        }

        public void OnStartInflatying() {
            mPufferfishEnemy.SendMessage("OnStartInflatying", SendMessageOptions.RequireReceiver);
        }

        public void OnChangePoint() {
            mPufferfishEnemy.SendMessage("OnChangePoint", SendMessageOptions.RequireReceiver);
        }

        public void OnEndInflatying() {
            mPufferfishEnemy.SendMessage("OnEndInflatying", SendMessageOptions.RequireReceiver);
        }
    }
}
