/*
 * Extends the pufferfish bridge with a spike-firing event sent to the SpikerPufferfishEnemy in a
 * parent; the inherited events still go to whatever PufferfishEnemy the base Awake found.
 */
using UnityEngine;

namespace peldador.Skyfish.Characters.Enemies
{
    public class SpikerPufferfishAnimationBridge : PufferfishAnimationBridge
    {
        private SpikerPufferfishEnemy mSpikerPufferfishEnemy;

        public SpikerPufferfishAnimationBridge() { }

        protected override void Awake() {
            base.Awake();
            mSpikerPufferfishEnemy = GetComponentInParent<SpikerPufferfishEnemy>();
        }

        public void OnFireSpikes() {
            mSpikerPufferfishEnemy.SendMessage("OnFireSpikes", SendMessageOptions.RequireReceiver);
        }
    }
}
