/*
 * Keeps the statue's push timing but shows a hook balloon until the child box starts being pulled,
 * then switches to the push icon.
 */
using UnityEngine;
using peldador.Utils;
using peldador.Skyfish.Characters;
using peldador.Skyfish.Characters.Enemies;
using peldador.Skyfish.Controllers;
using peldador.Skyfish.Objects;
using peldador.Skyfish.HookPullable;
using System;

namespace peldador.Skyfish
{
    public class TinyFishHighlightable_Box : TinyFishHighlightable_Statue {
        private bool mAlreadyPulled;

        protected override void OnDidAwake() {
            // Keeps the statue's push subscriptions.
            base.OnDidAwake();

            GetComponentInChildren<PushableBox>().BeganPulling += HandleBeganPulling;
        }

        private void HandleBeganPulling(object sender, EventArgs e) {
            mAlreadyPulled = true;
            // Awake cached the icon while mAlreadyPulled was false, so this recompute and its
            // event are what move the icon from Hook to BoxPush.
            OnIconChanged();
        }

        protected override Vector3 GetFishPositioningOffset() {
            return new Vector3(0, 230, -10);
        }

        protected override TinyFlyingFish.eBalloonIconTypes GetBalloonIconType() {
            if (mAlreadyPulled) {
                return TinyFlyingFish.eBalloonIconTypes.BoxPush;
            }

            return TinyFlyingFish.eBalloonIconTypes.Hook;
        }
    }
}
