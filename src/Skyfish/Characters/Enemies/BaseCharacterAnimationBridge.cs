/*
 * Base for components that receive animation events and forward them to the Character found in a
 * parent at Awake. With RequireReceiver, Unity logs an error when nothing handles the message.
 */
using UnityEngine;

namespace peldador.Skyfish.Characters.Enemies
{
    public abstract class BaseCharacterAnimationBridge : MonoBehaviour
    {
        private Character mCharacter;

        protected BaseCharacterAnimationBridge() { }

        protected virtual void Awake() {
            mCharacter = GetComponentInParent<Character>();
        }

        public void OnEndDying() {
            mCharacter.SendMessage("OnEndDying", SendMessageOptions.RequireReceiver);
        }
    }
}
