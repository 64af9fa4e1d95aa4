/*
 * Completes the objective when the child ping-pong projectile is either slashed or removed, and
 * shows a sword balloon. It has no entry trigger, so the highlight trigger object is never
 * subscribed to.
 */
using peldador.Utils;

using peldador.Skyfish.Characters;
using peldador.Skyfish.Characters.Enemies;
using peldador.Skyfish.Controllers;
using peldador.Skyfish.Objects;
using peldador.Skyfish.HookPullable;
using peldador.Skyfish.Projectiles;
using UnityEngine;

namespace peldador.Skyfish {
    public class TinyFishHighlightable_PingPongOrb : AbstractTinyFishHighlightable {
        protected override void OnDidAwake() {
            // Neither handler unsubscribes, so a slash followed by removal raises completion
            // twice.
            GetComponentInChildren<SkyfishBossPingPongProjectile>().Removed += HandlePingPongOrbRemoved;
            GetComponentInChildren<SkyfishBossPingPongProjectile>().SlashReceived += HandlePingPongOrbReceivedSlash;
        }

        private void HandlePingPongOrbReceivedSlash(SkyfishBossPingPongProjectile projectile, Collider collider) {
            OnHighlightableObjectiveCompleted();
        }

        private void HandlePingPongOrbRemoved(BaseProjectile projectile) {
            OnHighlightableObjectiveCompleted();
        }

        protected override Vector3 GetFishPositioningOffset() {
            return new Vector3(0, 120, 0);
        }

        protected override TinyFlyingFish.eBalloonIconTypes GetBalloonIconType() {
            return TinyFlyingFish.eBalloonIconTypes.Sword;
        }

        /// <summary>
        /// Returning false makes Awake skip the trigger lookup, so _highlightTriggerObject may stay
        /// unassigned.
        /// </summary>
        protected override bool GetNeedsATrigger() {
            return false;
        }
    }
}
