/*
 * Forwards the sea horse's attack events to the SeaHorseEnemy in a parent: OnAttack is sent as
 * OnAttackMoment, and OnEndAttack keeps its own name.
 */
using UnityEngine;

namespace peldador.Skyfish.Characters.Enemies
{
    public class SeaHorseAnimationBridge : BaseCharacterAnimationBridge
    {
        private SeaHorseEnemy mSeaHorseEnemy;

        public SeaHorseAnimationBridge() { }

        protected override void Awake() {
            base.Awake();
            mSeaHorseEnemy= GetComponentInParent<SeaHorseEnemy>();
        }

        public void OnAttack() {
            mSeaHorseEnemy.SendMessage("OnAttackMoment", SendMessageOptions.RequireReceiver);
        }

        public void OnEndAttack() {
            mSeaHorseEnemy.SendMessage("OnEndAttack", SendMessageOptions.RequireReceiver);
        }
    }
}
