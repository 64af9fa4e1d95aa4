/*
 * Registers itself with the main character while that character is inside this trigger. It
 * unregisters on exit or when destroyed, so a destroyed trigger is also removed from the
 * character.
 */
using UnityEngine;
using peldador.Utils;
using peldador.Skyfish.Characters;


namespace peldador.Skyfish
{
	public class SecretAreaTrigger : MonoBehaviour
	{
		/// <summary>
		/// Only one character is tracked, and an exit by any other character is ignored.
		/// </summary>
		private MainCharacter mCurrentlyCollidingChar;
		
		#region MonoBehaviour
		
		private void OnTriggerEnter(Collider collider)
        {
            ColliderContainer vColliderContainer = collider.GetComponent<ColliderContainer>();
            if (vColliderContainer != null && vColliderContainer.Owner is MainCharacter)
            {
                mCurrentlyCollidingChar = vColliderContainer.Owner as MainCharacter;
                mCurrentlyCollidingChar.AddSecretAreaTrigger(this);
            }
        }
		
		private void OnTriggerExit(Collider collider)
		{
			ColliderContainer vColliderContainer = collider.GetComponent<ColliderContainer>();
            if (vColliderContainer != null && vColliderContainer.Owner is MainCharacter && (vColliderContainer.Owner as MainCharacter) == mCurrentlyCollidingChar) {
                mCurrentlyCollidingChar.RemoveSecretAreaTrigger(this);
                mCurrentlyCollidingChar = null;
            }
		}

        /// <summary>
        /// Unregisters when the trigger is destroyed while the character is still inside.
        /// </summary>
        private void OnDestroy() {
            if (mCurrentlyCollidingChar != null) {
                mCurrentlyCollidingChar.RemoveSecretAreaTrigger(this);
                mCurrentlyCollidingChar = null;
            }
        }
		
		#endregion
	}
}
