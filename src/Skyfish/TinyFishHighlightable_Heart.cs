/*
 * Completes the objective the first time the child collectable heart is pulled, and shows a hook
 * balloon above it.
 */
using System;
using peldador.Skyfish.Characters;
using peldador.Skyfish.Controllers;
using peldador.Skyfish.Objects;
using peldador.Skyfish.HookPullable;
using peldador.Utils;
using UnityEngine;

namespace peldador.Skyfish {
    public class TinyFishHighlightable_Heart : AbstractTinyFishHighlightable{
        protected override void OnDidAwake() {
            GetComponentInChildren<CollectableHeart>().HeartPulled += HandleHeartPulled;
        }

        private void HandleHeartPulled(object sender, EventArgs e) {
            // Unsubscribing makes completion one-shot; this must find the same CollectableHeart
            // that OnDidAwake subscribed to.
            GetComponentInChildren<CollectableHeart>().HeartPulled -= HandleHeartPulled;
            OnHighlightableObjectiveCompleted();
        }

        protected override Vector3 GetFishPositioningOffset() {
            return new Vector3(0, 185, 0);
        }

        protected override TinyFlyingFish.eBalloonIconTypes GetBalloonIconType() {
            return TinyFlyingFish.eBalloonIconTypes.Hook;
        }
    }
}
