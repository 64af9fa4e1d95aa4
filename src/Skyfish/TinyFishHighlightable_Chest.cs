/*
 * Completes the objective when the child chest opens and then destroys every linked secret-area
 * object. If the chest is already unlocked, the same objects, this component and the trigger
 * object are removed without raising completion.
 */
using UnityEngine;
using peldador.Utils;
using peldador.Skyfish.Characters;
using peldador.Skyfish.Characters.Enemies;
using peldador.Skyfish.Controllers;
using peldador.Skyfish.Objects;

namespace peldador.Skyfish
{
    public class TinyFishHighlightable_Chest : AbstractTinyFishHighlightable {
        [SerializeField]
        private GameObject[] _secretAreaTriggerObj;
		
        protected override void OnDidAwake() {
            GetComponentInChildren<Chest>().ChestOpened += HandleChestOpened;
        }

        private void HandleChestOpened(Chest chest) {
            OnHighlightableObjectiveCompleted();
            for (int i = 0; i < _secretAreaTriggerObj.Length; i++) {
                Destroy(_secretAreaTriggerObj[i]);
            }
        }

        public void OnChestIsAlreadyUnlocked() {
            for (int i = 0; i < _secretAreaTriggerObj.Length; i++) {
                Destroy(_secretAreaTriggerObj[i]);
            }
            // Destroy is deferred to the end of the frame, so the trigger object is still removed
            // by the next line.
            Destroy(this);
            DestroyHighlightableTriggerObject();
        }
		
		protected override Vector3 GetFishPositioningOffset()
		{
			return new Vector3 (0, 230, -10);
		}
		
		protected override TinyFlyingFish.eBalloonIconTypes GetBalloonIconType()
		{
			return TinyFlyingFish.eBalloonIconTypes.Sword;
		}
    }
}
