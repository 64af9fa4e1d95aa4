/*
 * Hides the on-screen movement tutorial once the main character's collider enters this object's
 * trigger, and ignores any other collider.
 */
using peldador.Skyfish.Characters;
using peldador.Skyfish.Views;

using UnityEngine;

public class HideMovementTutorialTrigger : MonoBehaviour {
    private void OnTriggerEnter(Collider collider) {
        ColliderContainer vColliderContainer = collider.GetComponent<ColliderContainer>();
        if (vColliderContainer != null && vColliderContainer.Owner is MainCharacter) {
            OnScreenController.SetMovementTutorialActivation(false);
        }
    }
}
