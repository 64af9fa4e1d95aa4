/*
 * Points the fish at a hatch anchor. When the fish calls for attention, the hook tutorial is
 * shown; the first time a character arrives at the anchor, the objective is completed and that
 * tutorial is hidden.
 */
using UnityEngine;
using peldador.Utils;
using peldador.Skyfish.Characters;
using peldador.Skyfish.Characters.Enemies;
using peldador.Skyfish.Controllers;
using peldador.Skyfish.Objects;
using peldador.Skyfish.Views;

namespace peldador.Skyfish {
    public class TinyFishHighlightable_Hatch : AbstractTinyFishHighlightable {
        protected override void OnDidAwake() {
            GetComponentInChildren<Anchor>().Arrived += HandlePlayerArrivedInHatch;
        }

        private void HandlePlayerArrivedInHatch(Anchor anchor, Character character) {
            // Unsubscribes first so later arrivals raise nothing. This relies on
            // GetComponentInChildren finding the same Anchor as in OnDidAwake.
            GetComponentInChildren<Anchor>().Arrived -= HandlePlayerArrivedInHatch;
            OnHighlightableObjectiveCompleted();

            OnScreenController.SetHookTutorialActivation(false);
        }

        protected override Vector3 GetFishPositioningOffset() {
            return new Vector3(0, 150, 0);
        }

        public override void OnTinyFishActivatedHeyListen() {
            OnScreenController.SetHookTutorialActivation(true);
        }

        protected override TinyFlyingFish.eBalloonIconTypes GetBalloonIconType() {
            return TinyFlyingFish.eBalloonIconTypes.Hook;
        }
    }
}
